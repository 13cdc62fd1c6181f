/*
 * Static helpers that activate a CanvasGroup's object, set its alpha to a start value and return a
 * DOTween fade toward an end value; AutoFade also deactivates the object when a fade ending at
 * zero or below completes.
 */
using DG.Tweening;
using UnityEngine;

public class Fader : MonoBehaviour
{
    public static Tweener Fade(CanvasGroup canvasGroup, float startValue, float endValue, float time = 0.5f, float delay = 0)
    {
        canvasGroup.gameObject.SetActive(true);
        canvasGroup.alpha = startValue;

        return canvasGroup.DOFade(endValue, time).SetDelay(delay);
    }

    public static Tweener AutoFade(CanvasGroup canvasGroup, float startValue, float endValue, float time = 0.5f, float delay = 0)
    {
        canvasGroup.gameObject.SetActive(true);
        canvasGroup.alpha = startValue;

        return canvasGroup.DOFade(endValue, time).SetDelay(delay).OnComplete(() => {
            // The captured endValue decides this, so a fade from 1 to 0.2 leaves the object
            // active, while a fade to 0 hides it.
            if (endValue <= 0)
            {
                canvasGroup.gameObject.SetActive(false);
            }
        });
    }
}
