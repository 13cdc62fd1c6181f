using UnityEngine;

namespace Selrolor.Social.Clans.Mocks
{
    // The current player's data as the mocks keep it.
    public class CurrentPlayerInfoGetterMock : ScriptableObject
    {
        public string playerID;
        public string playerName;
        public string playerClanID = string.Empty;
        public int playerTrophyCount;
        public int currentCurrency;
    }
}
