/*
 * Applies changes to the current player by writing straight into the fields of a linked
 * CurrentPlayerInfoGetterMock, then reports success to the callback when one is given.
 */
using System;
using UnityEngine;
using MovementEffects;

namespace Selrolor.Social.Clans.Mocks
{
    public class PlayerInfoSetterMock : ScriptableObject, ICurrentPlayerInfoSetter
    {
        /// <summary>
        /// Must be assigned before any method is called, since every method dereferences it.
        /// </summary>
        public CurrentPlayerInfoGetterMock currentPlayerInfoMock;

        public void RemoveClanCreationCostFromTheCurrentPlayer(int _amount, Action<bool> _onCurrencyRemoved)
        {
            // Subtracts without a balance check: a 500 cost on 300 currency leaves -200.
            currentPlayerInfoMock.currentCurrency -= _amount;

            if (_onCurrencyRemoved != null)
                _onCurrencyRemoved(true);
        }

        public void SetCurrentPlayerClanID(string _clanID, Action<bool> _onPlayerSetOnClan)
        {
            currentPlayerInfoMock.playerClanID = _clanID;

            if (_onPlayerSetOnClan != null)
                _onPlayerSetOnClan(true);
        }

        public void CachePlayerInfo(ClanMemberInfo _memberInfo)
        {
            currentPlayerInfoMock.playerID = _memberInfo.MemberID;
            currentPlayerInfoMock.playerName = _memberInfo.MemberName;
            currentPlayerInfoMock.playerTrophyCount = _memberInfo.TrophyCount;
            currentPlayerInfoMock.playerClanID = _memberInfo.ClanID;
        }

        public void CurrentPlayerLeavesClan(string _clanID, Action<bool> _onClanLeaved)
        {
            // The given _clanID is not compared; the stored clan ID is cleared whatever its
            // current value.
            currentPlayerInfoMock.playerClanID = string.Empty;

            if (_onClanLeaved != null)
                _onClanLeaved(true);
        }
    }
}
