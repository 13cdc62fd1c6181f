/*
 * Serves clan logo sprites from an inspector-filled list while imitating a remote service. Until
 * the first full fetch finishes, GetLogos, GetDefaultLogo and GetLogoCount answer from a
 * MovementEffects coroutine after a one-second wait. After that they answer at once. The private
 * init flag switches between these paths. NotifyClanLogoChange records the chosen ID and passes
 * the change to listeners added through AddListener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

namespace Selrolor.Social.Clans.Mocks
{
    public class LogoMock : ScriptableObject, IClanLogoGetter, IClanLogoNotifier
    {
        public List<Sprite> logos = new List<Sprite>();
        public int defaultId;
        public int currentId;

        private bool init = false;

        private Action<ClanLogoInfo> onLogoChanged;

        public void NotifyClanLogoChange(ClanLogoInfo _logoInfo)
        {
            // Records the ID before notifying, so listeners that read currentId see the new value.
            currentId = _logoInfo.ID;

            if (onLogoChanged != null)
                onLogoChanged(_logoInfo);
        }

        public void AddListener(Action<ClanLogoInfo> _onClanLogoChanged)
        {
            onLogoChanged += _onClanLogoChanged;
        }

        public void RemoveListener(Action<ClanLogoInfo> _onClanLogoChanged)
        {
            onLogoChanged -= _onClanLogoChanged;
        }

        public void GetLogos(Action<ClanLogoInfo[]> _onLogosReceived)
        {
            if (init)
            {
                // Each entry's ID is its list index: three sprites give IDs 0, 1 and 2, which
                // GetLogo and GetDefaultLogo rely on.
                ClanLogoInfo[] info = new ClanLogoInfo[logos.Count];

                for (int i = 0; i < logos.Count; i++)
                    info[i] = new ClanLogoInfo(i, logos[i]);

                _onLogosReceived(info);
            }
            else
                Timing.RunCoroutine(GetLogosFromService(_onLogosReceived));
        }

        private System.Collections.Generic.IEnumerator<float> GetLogosFromService(Action<ClanLogoInfo[]> _onLogosReceived)
        {
            yield return Timing.WaitForSeconds(1.0f);

            // Setting init before calling GetLogos again makes that call take the synchronous
            // branch rather than start another delayed coroutine.
            init = true;

            GetLogos(_onLogosReceived);

            yield return 0f;
        }

        /// <summary>
        /// _logoID must be a valid index into logos; before init, the lookup waits for the delayed
        /// full fetch and picks the entry from the returned array.
        /// </summary>
        public void GetLogo(int _logoID, Action<Sprite> _onLogoReceived)
        {
            if (init)
                _onLogoReceived(logos[_logoID]);
            else
                GetLogos((ClanLogoInfo[] _logosInfo) => { _onLogoReceived(_logosInfo[_logoID].Logo); });
        }

        public void GetDefaultLogo(Action<ClanLogoInfo> _onDefaultLogoReceived)
        {
            if (init)
                _onDefaultLogoReceived(new ClanLogoInfo(defaultId, logos[defaultId]));
            else
                Timing.RunCoroutine(GetDefaultLogoIDFromService(_onDefaultLogoReceived));
        }

        private System.Collections.Generic.IEnumerator<float> GetDefaultLogoIDFromService(Action<ClanLogoInfo> _onDefaultLogoReceived)
        {
            // Waits one second but leaves init unchanged, so later calls made before a GetLogos
            // fetch also take the delayed path.
            yield return Timing.WaitForSeconds(1.0f);

            _onDefaultLogoReceived(new ClanLogoInfo(defaultId, logos[defaultId]));

            yield return 0f;
        }

        public void GetLogoCount(Action<int> _onLogoCountReceived)
        {
            if (init)
                _onLogoCountReceived(logos.Count);
            else
                Timing.RunCoroutine(GetLogoCountFromService(_onLogoCountReceived));
        }

        private System.Collections.Generic.IEnumerator<float> GetLogoCountFromService(Action<int> _onLogoCountReceived)
        {
            yield return Timing.WaitForSeconds(1.0f);

            _onLogoCountReceived(logos.Count);

            yield return 0f;
        }

        /// <summary>
        /// Reports success immediately without touching init, so AreLogosReady can still return
        /// false afterwards.
        /// </summary>
        public void LoadLogos(Action<bool> _onLogosLoaded)
        {
            if (_onLogosLoaded != null)
                _onLogosLoaded(true);
        }

        public bool AreLogosReady() { return init; }
    }
}
