using System;

namespace Selrolor.Social.Clans
{
    public interface IClanLogoNotifier
    {
        void NotifyClanLogoChange(ClanLogoInfo _logoInfo);
        void AddListener(Action<ClanLogoInfo> _onClanLogoChanged);
        void RemoveListener(Action<ClanLogoInfo> _onClanLogoChanged);
    }
}
