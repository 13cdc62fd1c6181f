using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Selrolor.Social.Clans
{
    // The clans' navigation and the player's clan state shared by the views. Each view is the scene "Clan" + view name, loaded
    // over the game's scene: an additive view opens over the open views and closes back to them, another one replaces them.
    public static class ClanSystem
    {
        private const string CLAN_OWNER_KEY = "ClanOwner";

        public static ClanView CurrentView = ClanView.List;
        public static ClanView PreviousView = ClanView.List;
        public static string CurrentClanID = string.Empty;
        public static string CurrentMemberID = string.Empty;
        public static bool clanOwner;
        public static string myClansID = string.Empty;
        public static string myID = string.Empty;
        public static bool refreshClanCachedData;
        public static bool PopupOpened;
        public static Action CloseAdditionalPopup;
        // Set by the clan market, which keeps the player's requests and donations.
        public static Action OnClearMarketRequestsAndDonations;

        private static readonly List<ClanView> openViews = new List<ClanView>();

        public static void SetAsClanOwner()
        {
            clanOwner = true;
            PlayerPrefs.SetInt(CLAN_OWNER_KEY, 1);
            PlayerPrefs.Save();
        }

        public static void SetAsNotClanOwner()
        {
            clanOwner = false;
            PlayerPrefs.SetInt(CLAN_OWNER_KEY, 0);
            PlayerPrefs.Save();
        }

        public static void ReadClubOwnershipStatus()
        {
            clanOwner = PlayerPrefs.GetInt(CLAN_OWNER_KEY, 0) == 1;
        }

        public static void ClearMarketRequestsAndDonations()
        {
            if (OnClearMarketRequestsAndDonations != null)
            {
                OnClearMarketRequestsAndDonations();
            }
        }

        public static void LoadView(ClanView _view, bool _additive = false)
        {
            PreviousView = CurrentView;
            CurrentView = _view;
            if (!_additive)
            {
                foreach (ClanView view in openViews)
                {
                    SceneManager.UnloadSceneAsync("Clan" + view);
                }
                openViews.Clear();
            }
            openViews.Add(_view);
            SceneManager.LoadScene("Clan" + _view, LoadSceneMode.Additive);
        }

        public static void LoadClanView(ClanView _view, bool _additive, string _clanID)
        {
            CurrentClanID = _clanID;
            LoadView(_view, _additive);
        }

        public static void LoadMemberAndClanView(ClanView _view, bool _additive, string _memberID, string _clanID)
        {
            CurrentMemberID = _memberID;
            LoadClanView(_view, _additive, _clanID);
        }

        // Closes an additive view: the view below it is the current one again.
        public static void CloseView(ClanView _view)
        {
            openViews.Remove(_view);
            if (openViews.Count > 0)
            {
                CurrentView = openViews[openViews.Count - 1];
                PreviousView = openViews.Count > 1 ? openViews[openViews.Count - 2] : CurrentView;
            }
            SceneManager.UnloadSceneAsync("Clan" + _view);
        }
    }
}
