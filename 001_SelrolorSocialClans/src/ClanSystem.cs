using UnityEngine.SceneManagement;

namespace Selrolor.Social.Clans
{
    public static class ClanSystem
    {
        public static ClanView CurrentView = ClanView.List;
        public static ClanView PreviousView = ClanView.List;
        public static string CurrentClanID = string.Empty;
        public static bool clanOwner;

        public static void SetAsClanOwner()
        {
            clanOwner = true;
        }

        // Each view is the scene "Clan" + view name; a scene replaces the previous one (no additive loading here).
        public static void LoadClanView(ClanView _view, bool _additive, string _clanID)
        {
            CurrentClanID = _clanID;
            PreviousView = CurrentView;
            CurrentView = _view;
            SceneManager.LoadScene("Clan" + _view);
        }
    }
}
