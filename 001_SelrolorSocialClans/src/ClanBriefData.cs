/*
 * Immutable summary of one clan for a scrolling list. The constructor sets every property once,
 * and the private setters keep them fixed afterward. Through IGetNumber, the list can ask each
 * entry for its position, and GetNumber simply returns Number.
 */
using Selrolor.UI;

namespace Selrolor.Social.Clans
{
    public class ClanBriefData : IGetNumber
    {
        #region Attributes
        public string ClanName { get; private set; }
        public int LogoId { get; private set; }
        public string ClanDescription { get; private set; }
        public string ClanID { get; private set; }
        public int MemberCount { get; private set; }
        public int TrophyCount { get; private set; }

        /// <summary>
        /// Position of this entry in the whole list. The mock provider assigns consecutive values
        /// starting at the first index requested.
        /// </summary>
        public int Number { get; private set; } //which element is this
        #endregion

        #region Methods
        public ClanBriefData(string _clanId,int _logoId, string _clanName, string _clanDescription, int _memberCount,int _trophyCount, int _number)
        {
            this.ClanID = _clanId;
            this.LogoId = _logoId;
            this.ClanName = _clanName;
            this.ClanDescription = _clanDescription;
            this.MemberCount = _memberCount;
            this.TrophyCount = _trophyCount;
            this.Number = _number;

        }
        public int GetNumber()
        {
            return this.Number;
        }
        #endregion
    }
}
