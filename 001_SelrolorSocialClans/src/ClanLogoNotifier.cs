using System;

namespace Selrolor.Social.Clans
{
    // Carries the logo picked on the logo selection view to the views that listen (the clan creation).
    public class ClanLogoNotifier : IClanLogoNotifier
    {
        private Action<ClanLogoInfo> onLogoChanged;

        public void NotifyClanLogoChange(ClanLogoInfo _logoInfo)
        {
            if (onLogoChanged != null)
            {
                onLogoChanged(_logoInfo);
            }
        }

        public void AddListener(Action<ClanLogoInfo> _onClanLogoChanged)
        {
            onLogoChanged += _onClanLogoChanged;
        }

        public void RemoveListener(Action<ClanLogoInfo> _onClanLogoChanged)
        {
            onLogoChanged -= _onClanLogoChanged;
        }
    }
}
