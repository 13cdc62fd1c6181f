using System;

namespace Selrolor.Social.Clans
{
    public interface IClanLogoGetter
    {
        bool AreLogosReady();
        void LoadLogos(Action<bool> _onLogosLoaded);
        void GetDefaultLogo(Action<ClanLogoInfo> _onDefaultLogoReceived);
    }
}
