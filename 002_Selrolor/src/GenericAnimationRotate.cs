/*
 * Spins a RectTransform about Z each frame, either by RotationSpeed degrees per unscaled second or
 * by a fixed per-frame step. At the default of -120 that step is about -1.99 degrees, so its rate
 * then follows the frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericAnimationRotate : MonoBehaviour
{
    public RectTransform RectTransformReference;
    public bool UseDeltaTime = true;
    public float RotationSpeed = -120f;

    void Update()
    {
        if (RectTransformReference != null)
        {
            if (UseDeltaTime)
            {
                RectTransformReference.localEulerAngles += new Vector3(0, 0, RotationSpeed * Time.unscaledDeltaTime);
            }
            else
            {
                // 60 FPS
                RectTransformReference.localEulerAngles += new Vector3(0, 0, RotationSpeed * 0.0166f);
            }
        }
    }
}
