using System;
using UnityEngine;

namespace Selrolor.Social.Clans
{
    public interface IClanLogoGetter
    {
        bool AreLogosReady();
        void LoadLogos(Action<bool> _onLogosLoaded);
        void GetDefaultLogo(Action<ClanLogoInfo> _onDefaultLogoReceived);
        void GetLogo(int _logoID, Action<Sprite> _onLogoReceived);
        void GetLogos(Action<ClanLogoInfo[]> _onLogosReceived);
    }
}
