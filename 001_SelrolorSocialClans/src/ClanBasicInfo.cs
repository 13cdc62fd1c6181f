/*
 * Immutable summary of a clan: name, logo ID, description, required trophies and location ID.
 * These values are set once through the constructor, because every setter is private.
 */
using System;

namespace Selrolor.Social.Clans
{
    [Serializable]
    public class ClanBasicInfo
    {
        public string ClanName { get; private set; }
        public int LogoID { get; private set; }
        public string Description{ get; private set; }
        public int RequiredTrophies { get; private set; }
        public string LocationID { get; private set; }

        public ClanBasicInfo(string _clanName, int _logoID, string _description, int _requiredTrophies, string _locationID)
        {
            ClanName = _clanName;
            LogoID = _logoID;
            Description = _description;
            RequiredTrophies = _requiredTrophies;
            LocationID = _locationID;
        }
    }
}
