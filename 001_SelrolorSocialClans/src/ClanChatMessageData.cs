/*
 * Serializable chat message that implements IGetNumber, so the scroll list can order it by number.
 * The creation time is kept as ticks in a serialized long and rebuilt as a DateTime on each read.
 * A number of -1 marks a message that has not been numbered yet.
 */
using System;
using Selrolor.UI;
using UnityEngine;

namespace Selrolor.Social.Clans
{
    [Serializable]
    public class ClanChatMessageData : IGetNumber
    {
        [SerializeField] private string memberID;
        [SerializeField] private string member;
        [SerializeField] private string message;
        [SerializeField] private bool isShort;
        [SerializeField] private bool isMine;
        [SerializeField] private int number;
        [SerializeField] private long creationTimeInTicks;

        public ClanChatMessageData(string _memberId, string _member, string _message, bool _isShort, bool _isMine, DateTime _creationTime, int _number)
        {
            memberID = _memberId;
            member = _member;
            message = _message;
            isShort = _isShort;
            isMine = _isMine;
            // Only the ticks are stored, so DateTimeKind is lost; CreationTime always comes back
            // as Unspecified.
            creationTimeInTicks = _creationTime.Ticks;
            number = _number;
        }

        /// <summary>
        /// Constructor to be used for when a new message is being sent.
        /// </summary>
        public ClanChatMessageData(string _memberId, string _member, string _message, bool _isShort, DateTime _creationTime)
        {
            memberID = _memberId;
            member = _member;
            message = _message;
            isShort = _isShort;
            creationTimeInTicks = _creationTime.Ticks;
            // these two will be filled later on after the message has been stored in the server!
            isMine = false;
            number = -1;
        }

        public string MemberID => memberID;
        public string Member => member;
        public string Message => message;
        public bool IsShort => isShort;
        public bool IsMine => isMine;
        public DateTime CreationTime => new DateTime(creationTimeInTicks);
        public int Number => number;

        public void SetMine(bool _isMine)
        {
            isMine = _isMine;
        }

        /// <summary>
        /// OnMessagesReceived in ClanChatController uses this to give unnumbered messages their
        /// place after the list's last number.
        /// </summary>
        public void SetNumber(int _number)
        {
            number = _number;
        }

        public int GetNumber()
        {
            return number;
        }
    }
}
