namespace Selrolor.Social.Clans
{
    public interface ILocalizationService
    {
        string GetTranslationByKey(int _key);
        string GetTranslationByID(string _id);
    }
}
