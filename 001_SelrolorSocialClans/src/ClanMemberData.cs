/*
 * Holds a clan member's ID and display name, both set only through the constructor.
 */
using System;
using UnityEngine;

namespace Selrolor.Social.Clans
{
    [Serializable]
    public class ClanMemberData : MonoBehaviour
    {
        public ClanMemberData(string _id, string _memberName)
        {
            ID = _id;
            MemberName = _memberName;
        }
        
        public string ID { get; private set; }
        public string MemberName { get; private set; }
    }
}
