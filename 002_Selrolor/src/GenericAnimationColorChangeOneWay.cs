/*
 * Eases a label's color toward TargetColor each frame by closing a fraction Time.deltaTime *
 * AnimationSpeed of the remaining gap, so the change slows near the target. At speed 1 and 60 fps
 * each frame closes about 1.7% of the gap, and a product of 1 lands it exactly.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GenericAnimationColorChangeOneWay : MonoBehaviour
{
    public TextMeshProUGUI LabelReference;
    public Color TargetColor;
    public float AnimationSpeed = 1.0f;

    void Update()
    {
        if (LabelReference != null)
        {
            float percent = Time.deltaTime * AnimationSpeed;

            LabelReference.color = new Color(
                    LabelReference.color.r - (LabelReference.color.r - TargetColor.r) * percent,
                    LabelReference.color.g - (LabelReference.color.g - TargetColor.g) * percent,
                    LabelReference.color.b - (LabelReference.color.b - TargetColor.b) * percent,
                    LabelReference.color.a - (LabelReference.color.a - TargetColor.a) * percent);
        }
    }
}
