/*
 * Writes the localized string into a TextMeshProUGUI label, skipping the update when no label is
 * assigned.
 */
using UnityEngine;
using TMPro;

namespace TdF.Localization
{
    public class LocalizedTextMesh : LocalizedBase
    {
        [Header("Translating Object")]
        [SerializeField]
        protected TextMeshProUGUI label;

        protected override void ChangeText(string text)
        {
            if (label != null)
            {
                label.text = text;

                // Each update lowers anchorMax.x by 0.0001; for example, starting from 1, two
                // updates leave it at 0.9998.
                label.rectTransform.anchorMax -= new Vector2(0.0001f, 0);
            }
        }
    }
}
