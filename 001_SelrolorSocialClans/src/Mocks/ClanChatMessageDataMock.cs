/*
 * Serializable mirror of ClanChatMessageData with public fields for mock data; Data turns it into
 * a real message.
 */
using System;

namespace Selrolor.Social.Clans.Mocks
{
    [Serializable]
    public class ClanChatMessageDataMock
    {
        public string memberID;
        public string member;
        public string message;
        public bool isShort;
        public bool isMine;
        public long creationTimeTicks;
        public int number;
        
        public ClanChatMessageDataMock(string _memberId, string _member, string _message, bool _isShort, bool _isMine, DateTime _creationTime, int _number)
        {
            memberID = _memberId;
            member = _member;
            message = _message;
            isShort = _isShort;
            isMine = _isMine;
            creationTimeTicks = _creationTime.Ticks;
            number = _number;
        }

        /// <summary>
        /// Each read builds a new ClanChatMessageData, so changes to the result do not reach these
        /// fields; the stored ticks become a DateTime again.
        /// </summary>
        public ClanChatMessageData Data
        {
            get
            {
                return new ClanChatMessageData(memberID, member, message, isShort, isMine, new DateTime(creationTimeTicks), number);
            }
        }
    }
}
