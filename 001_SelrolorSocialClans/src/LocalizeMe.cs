/*
 * Fills the sibling text component with the translation for the serialized key once in Start; the
 * text is not refreshed afterwards by this script.
 */
using Selrolor.Belvinia.Services;
using TMPro;
using UnityEngine;
using Zenject;

namespace Selrolor.Social.Clans
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class LocalizeMe : MonoBehaviour
    {
        [SerializeField]
        private LocKey locKey;

        [Inject]
        private ILocalizationService LocalizationService { get; set; }

        private void Start()
        {
            GetComponent<TextMeshProUGUI>().text = LocalizationService.GetTranslationByKey((int)locKey);
        }
    }
}
