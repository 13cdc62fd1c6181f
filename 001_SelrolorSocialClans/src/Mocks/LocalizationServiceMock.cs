using UnityEngine;

namespace Selrolor.Social.Clans
{
    // Texts without a translation: the key's name.
    public class LocalizationServiceMock : MonoBehaviour, ILocalizationService
    {
        public string GetTranslationByKey(int _key)
        {
            return ((LocKey)_key).ToString();
        }

        public string GetTranslationByID(string _id)
        {
            return _id;
        }
    }
}
