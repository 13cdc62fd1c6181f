/*
 * Each frame, activates the target object only while the image's alpha is above 0.99, and
 * deactivates it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;


public class GenericAnimationAppearAfterFade : MonoBehaviour
{
    public Image FadingImage;
    public GameObject ObjectToEnable;

    void Update()
    {
        if (ObjectToEnable != null && FadingImage != null)
        {
            ObjectToEnable.SetActive(FadingImage.color.a > 0.99f);
        }
    }
}
