/*
 * Serializable mock of a clan member with public fields; Data builds a ClanMemberData from the id
 * and name on each read.
 */
using System;

namespace Selrolor.Social.Clans.Mocks
{
    [Serializable]
    public class ClanMemberDataMock
    {
        public string id;
        public string memberName;

        public ClanMemberDataMock(string _id, string _memberName)
        {
            id = _id;
            memberName = _memberName;
        }

        public ClanMemberData Data
        {
            get
            {
                return new ClanMemberData(id, memberName);
            }
        }
    }
}
