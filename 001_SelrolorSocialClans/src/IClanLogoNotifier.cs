using System;

namespace Selrolor.Social.Clans
{
    public interface IClanLogoNotifier
    {
        void AddListener(Action<ClanLogoInfo> _onClanLogoChanged);
        void RemoveListener(Action<ClanLogoInfo> _onClanLogoChanged);
    }
}
