using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Selrolor.UI
{
    // A message that fades in, stays a while and fades out.
    [RequireComponent(typeof(CanvasGroup))]
    public class PopupFadingAnimation : MonoBehaviour, IPopup
    {
        [SerializeField]
        TextMeshProUGUI message = null;
        [SerializeField]
        float fadeTime = 0.3f;
        [SerializeField]
        float showTime = 3f;

        public void Show(string _message)
        {
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.DOKill();
            gameObject.SetActive(true);
            message.text = _message;
            canvasGroup.alpha = 0f;
            canvasGroup.DOFade(1f, fadeTime).OnComplete(() =>
            {
                canvasGroup.DOFade(0f, fadeTime).SetDelay(showTime).OnComplete(() => gameObject.SetActive(false));
            });
        }

        public void ShowAndLogError(string _message)
        {
            Debug.LogError(_message);
            Show(_message);
        }
    }
}
