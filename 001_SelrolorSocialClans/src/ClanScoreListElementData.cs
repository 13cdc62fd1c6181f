using Selrolor.UI;

namespace Selrolor.Social.Clans
{
    // A clan's row of the clan-vs-clan leaderboard.
    public class ClanScoreListElementData : IGetNumber
    {
        public string ClanID { get; private set; }
        public string ClanName { get; private set; }
        public int LogoID { get; private set; }
        public int Score { get; private set; }
        public int Rank { get; private set; }

        public ClanScoreListElementData(string _clanID, string _clanName, int _logoID, int _score, int _rank)
        {
            ClanID = _clanID;
            ClanName = _clanName;
            LogoID = _logoID;
            Score = _score;
            Rank = _rank;
        }

        public int GetNumber()
        {
            return Rank - 1;
        }
    }
}
