namespace Selrolor.Social.Clans
{
    public interface IClanLogoListener
    {
        void OnClanLogoChanged(ClanLogoInfo _clanLogoInfo);
    }
}
