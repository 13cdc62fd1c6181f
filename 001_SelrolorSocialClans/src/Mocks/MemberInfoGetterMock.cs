/*
 * Answers member and clan-ID queries with values set in the inspector, imitating a remote lookup.
 * The first call of either query waits one second in a MovementEffects coroutine. That coroutine
 * then sets the shared init flag, so later calls of both queries answer at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

namespace Selrolor.Social.Clans.Mocks
{
    [Serializable]
    public class MemberInfoGetterMock : ScriptableObject, IClanMemberInfoGetter
    {
        public string otherPlayerID;
        public string otherPlayerName;
        public string otherPlayerClanID = string.Empty;
        public int otherPlayerRank = -1;
        public int otherPlayerTrophyCount;

        private bool init = false;

        public void GetMemberInfo(string _memberID, Action<ClanMemberInfo> _onMemberInfoReceived)
        {
            if (init)
                _onMemberInfoReceived(new ClanMemberInfo(_memberID, otherPlayerName, otherPlayerRank, otherPlayerTrophyCount, otherPlayerClanID));
            else
                Timing.RunCoroutine(GetMemberInfoFromService(_onMemberInfoReceived));
        }

        private System.Collections.Generic.IEnumerator<float> GetMemberInfoFromService(Action<ClanMemberInfo> _onMemberInfoReceived)
        {
            yield return Timing.WaitForSeconds(1.0f);

            init = true;

            // The delayed path reports otherPlayerID rather than the requested ID, because the
            // coroutine is not given it.
            _onMemberInfoReceived(new ClanMemberInfo(otherPlayerID, otherPlayerName, otherPlayerRank, otherPlayerTrophyCount, otherPlayerClanID));

            yield return 0f;
        }

        /// <summary>
        /// _profileID is ignored; the configured clan ID, which may be empty, is returned together
        /// with a true flag.
        /// </summary>
        public void GetClanID(string _profileID, Action<string, bool> _onClanIDReceived)
        {
            if (init)
                _onClanIDReceived(otherPlayerClanID, true);
            else
                Timing.RunCoroutine(GetOtherPlayerClanIDFromService(_onClanIDReceived));
        }

        private System.Collections.Generic.IEnumerator<float> GetOtherPlayerClanIDFromService(Action<string, bool> _onClanIDReceived)
        {
            yield return Timing.WaitForSeconds(1.0f);

            init = true;

            _onClanIDReceived(otherPlayerClanID, true);

            yield return 0f;
        }

        public void ClearClanData()
        {
        }
    }
}
