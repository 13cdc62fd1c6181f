/*
 * Writes the localized string into a Unity UI Text label assigned in the Inspector; with no label
 * assigned, updates are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TdF.Localization
{
    public class LocalizedText : LocalizedBase
    {
        [Header("Translating Object")]
        [SerializeField]
        protected Text label;

        protected override void ChangeText(string text)
        {
            if (label)
            {
                label.text = text;
            }
        }
    }
}
