/*
 * Shows the string that the LocalizationManager returns for stringKey, fetching it once at Start
 * and again on each OnLanguageChanged event received while the component is enabled. The base
 * ChangeText does nothing, so subclasses override it to place the text on a particular component.
 */
using UnityEngine;

namespace TdF.Localization
{
    public class LocalizedBase : MonoBehaviour
    {
        [Header("Localization")]
        [SerializeField]
        protected string stringKey = string.Empty;

        protected virtual void OnEnable()
        {
            Singleton<LocalizationManager>.Instance.OnLanguageChanged +=
                UpdateText;
        }

        protected virtual void Start()
        {
            UpdateText();
        }

        /// <summary>
        /// Removing the handler here balances the subscription made in OnEnable, so a disabled
        /// object stops receiving language updates; the manager instance is null-checked first.
        /// </summary>
        protected virtual void OnDisable()
        {
            if (Singleton<LocalizationManager>.Instance != null)
            {
                Singleton<LocalizationManager>.Instance.OnLanguageChanged -=
                    UpdateText;
            }
        }

        protected virtual void ChangeText(string text)
        {
        }

        protected virtual void UpdateText()
        {
            ChangeText(Singleton<LocalizationManager>
                .Instance.GetLocalizedString(stringKey));
        }
    }
}
