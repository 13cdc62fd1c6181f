/*
 * Shows one stat as a bar plus text label, with a second bar that previews a change by sliding in
 * from the left through DOTween. Setting the main bar first finishes running tweens on both bars
 * so they never fight over the same RectTransform.
 */
using DG.Tweening;
using Selrolor.Belvinia.Entities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatsTrainingView : MonoBehaviour
{

    public TextMeshProUGUI statsLabel;
    public TextMeshProUGUI valueLabel;
    public TextMeshProUGUI plus;
    public GameObject plusContainer;
    public RectTransform fill;
    public RectTransform tempFill;
    public RectTransform fillArea;

    private float maxWidth;
    private int paramValue;
    private bool shouldUpdate;

    void Awake()
    {
        maxWidth = fill.rect.width;
    }

    public void UpdateStats (float paramValue, float maxValue, float normalValue, float delay = 0) 
    {
        UpdateBar (normalValue, delay);
        // The label shows the raw values, such as 12/20, while the bar uses the separate
        // normalised value.
        valueLabel.text = string.Format ("{0}/{1}", paramValue, maxValue);
    }

    public void UpdateBar (float value, float delay = 0)
    {
        tempFill.DOKill (true);
        fill.DOKill (true);
        // anchorMax.x acts as the filled fraction, so with anchorMin.x at 0 a value of 0.4 fills
        // 40% of the parent.
        fill.anchorMax = new Vector2 (value, fill.anchorMax.y);
    }

    public void UpdateTempBar (float normalValue, float delay = 0)
    {
        tempFill.DOKill (true);
        tempFill.anchorMax = new Vector2 (normalValue, tempFill.anchorMax.y);

        // This zero-duration tween snaps the preview 350 units left, so the next tween slides it
        // back into place after the delay.
        tempFill.DOAnchorPos (new Vector2 (-350, 0), 0, false);
        tempFill.DOAnchorPos (new Vector2 (0, 0), 0.3f, false).SetDelay (delay);

        plus.gameObject.SetActive (false);
        plusContainer.SetActive (false);
    }

    public void ResetTempBar (float delay = 0)
    {
        plus.gameObject.SetActive (false);
        // Passing false stops the slide where it is instead of completing it, so the 0.6 s retreat
        // starts from the current position.
        tempFill.DOKill (false);
        tempFill.anchorMax = new Vector2 (0, tempFill.anchorMax.y);

        tempFill.DOAnchorPos (new Vector2 (-350, 0f), 0.6f, false).SetDelay (delay);
    }

    internal void SetValue (float value)
    {
        // This rounds down, so 7.9 shows "7" and -0.5 shows "-1".
        this.valueLabel.text = Mathf.FloorToInt (value).ToString ();
    }

    internal void SetValue (string value)
    {
        this.valueLabel.text = value;
    }
}
