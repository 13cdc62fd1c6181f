/*
 * Caches the current player's profile ID and wraps Belvinia requests for that player's member
 * info, clan ID, currency, trophy count and clan membership changes. The profile ID arrives
 * through the static OnPlayerProfileIDRequested delegate, and until it does, each request logs an
 * error and returns. Each Belvinia request kind has a callback field and a waiting flag. The first
 * call starts one coroutine on the shared handler, and later calls during the wait only add their
 * callback. The reply invokes every collected callback once with the same result, then clears both
 * the flag and the callbacks.
 */
using Selrolor.Belvinia.Entities;
using Selrolor.UI;
using System;
using UnityEngine;


namespace Selrolor.Social.Clans
{
  public class ClanPlayerInfoBelvinia : ClanMemberInfoFromBelvinia, ICurrentPlayerInfoGetter,
                                                                    ICurrentPlayerInfoSetter,
                                                                    IClanMemberInfoGetter
  {
    /// <summary>
    /// The default handler does nothing, so LoadPlayerProfile only completes once outside code
    /// assigns a handler that calls back with an ID.
    /// </summary>
    public static Action<Action<string>> OnPlayerProfileIDRequested =
                                                              (_onProfileIDReceived) => { };

    /// <summary>
    /// Multicast callbacks collected while a currency request is in flight; reset to null after the
    /// reply.
    /// </summary>
    private Action<int> onCurrencyAmountReceived;
    /// <summary>
    /// True from the coroutine start until the reply, so overlapping calls share one request.
    /// </summary>
    private bool        waitingForGetBelviniaCurrency;

    private Action<bool> onCurrencyAmountRemoved;
    private bool         waitingForRemovedBelviniaCurrency;

    private Action onPlayerProfileLoaded;
    private bool   waitingForGetBelviniaPlayerProfile;

    private Action<bool> onPlayerLeftClan;
    private bool         waitingForBelviniaPlayerLeftClan;

    private Action<bool> onSetPlayerOnClan;
    private bool         waitingForBelviniaSetPlayerOnClan;

    private Action<int> onTrophyCountReceived;
    private bool        waitingForGetBelviniaTrophyCount;

    //Since Belvinia is our authentication service
    //the player profile ID is their identifier as well
    private string _playerProfileID = string.Empty;

    [Zenject.Inject]
    private IPopup Popup
    { get; set; }

    [Zenject.Inject]
    private ILocalizationService LocalizationService
    { get; set; }

    /// <summary>
    /// Member info is fetched through the inherited GetMemberInfo using the cached profile ID; with
    /// no profile, the callback is never called.
    /// </summary>
    public void GetCurrentPlayerMemberInfo(Action<ClanMemberInfo> _onMemberInfoReceived)
    {
      if (string.IsNullOrEmpty(PlayerProfileID))
      {
        Debug.LogError("The player profile should be loaded before " +
          "trying to get the player info!!... Make sure that the player profile is ready by " +
        "calling ICurrentPlayerInfoGetter.IsPlayerProfileReady()");
        return;
      }

      GetMemberInfo(PlayerProfileID, _onMemberInfoReceived);
    }

    public void GetCurrentPlayerClanID(Action<string, bool> _onClanIDReceived)
    {
      if (string.IsNullOrEmpty(PlayerProfileID))
      {
        Debug.LogError("The player profile should be loaded before " +
          "trying to get the player clan ID!!... Make sure that the player profile is ready by " +
        "calling ICurrentPlayerInfoGetter.IsPlayerProfileReady()");
        return;
      }

      GetClanID(PlayerProfileID, _onClanIDReceived);
    }

    public void GetCurrentPlayerProfileID(Action<string, bool> _onProfileIDReceived)
    {
      if (string.IsNullOrEmpty(PlayerProfileID))
      {
        Debug.LogError("The player profile should be loaded before " +
          "trying to get it!!... Make sure that is ready by " +
        "calling ICurrentPlayerInfoGetter.IsPlayerProfileReady()");
        return;
      }

      // Answers synchronously from the cache and always reports success.
      if (_onProfileIDReceived != null)
      {
        _onProfileIDReceived(PlayerProfileID, true);
      }
    }

    /// <summary>
    /// After this, IsPlayerProfileReady is false and every request stops at its guard until
    /// LoadPlayerProfile runs again.
    /// </summary>
    public void ClearPlayerProfile()
    {
      _playerProfileID = string.Empty;
    }

    public void GetCurrentPlayerCurrency(Action<int> _onCurrencyAmountReceived)
    {
      if (string.IsNullOrEmpty(PlayerProfileID))
      {
        Debug.LogError("The player profile should be loaded before trying to get the player currency" +
          "!!... Make sure that the player profile is ready by calling " +
        "ICurrentPlayerInfoGetter.IsPlayerProfileReady()");
        return;
      }

      // Example: three calls before the reply start one coroutine, and the reply then invokes all
      // three callbacks with the same amount.
      if (!waitingForGetBelviniaCurrency)
      {
        MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine(MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.GetPlayerCurrency(PlayerProfileID, OnPlayerCurrencyReceivedFromBelvinia));
        waitingForGetBelviniaCurrency = true;
      }

      onCurrencyAmountReceived += _onCurrencyAmountReceived;
    }

    /// <summary>
    /// Callbacks run even on failure, after the popup, and receive the amount passed alongside the
    /// failure flag.
    /// </summary>
    private void OnPlayerCurrencyReceivedFromBelvinia(int _currencyAmount, bool _isSuccessful)
    {
      if (!_isSuccessful)
      {
        Popup.ShowAndLogError(LocalizationService.GetTranslationByKey((int)LocKey.PlayerCurrencyCouldntBeReceived));
      }

      if (onCurrencyAmountReceived != null)
      {
        onCurrencyAmountReceived(_currencyAmount);
      }

      // Clearing the flag and the callbacks after invoking them lets the next call start a fresh
      // request.
      waitingForGetBelviniaCurrency = false;
      onCurrencyAmountReceived = null;
    }

    public void RemoveClanCreationCostFromTheCurrentPlayer(int _amount,
                                                           Action<bool> _onCurrencyAmoutRemoved)
    {
      if (string.IsNullOrEmpty(PlayerProfileID))
      {
        Debug.LogError("The player profile should be loaded before " +
          "trying to remove the player cost to create a new clan!!... Make sure that the " +
          "player profile is ready by calling " +
        "ICurrentPlayerInfoGetter.IsPlayerProfileReady()");
        return;
      }

      // Only the first caller's _amount reaches Belvinia; calls made while waiting add their
      // callback, but their amount is not sent.
      if (!waitingForRemovedBelviniaCurrency)
      {
        MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine(MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.RemovePlayerClanCostCurrency(PlayerProfileID, _amount, OnRemovedCurrencyReceivedFromBelvinia));
        waitingForRemovedBelviniaCurrency = true;
      }

      onCurrencyAmountRemoved += _onCurrencyAmoutRemoved;
    }

    /// <summary>
    /// Every collected callback receives the success flag, so callers can react to failure beyond
    /// the popup.
    /// </summary>
    private void OnRemovedCurrencyReceivedFromBelvinia(bool _isSuccessful)
    {
      if (!_isSuccessful)
      {
        Popup.ShowAndLogError(LocalizationService.GetTranslationByKey((int)LocKey.PlayerCurrencyCreationCostCouldntBeRemoved));
      }

      if (onCurrencyAmountRemoved != null)
      {
        onCurrencyAmountRemoved(_isSuccessful);
      }

      waitingForRemovedBelviniaCurrency = false;
      onCurrencyAmountRemoved = null;
    }

    /// <summary>
    /// Every guard reads this getter, so an empty ID shows the profile-missed popup in addition to
    /// the guard's own log entry.
    /// </summary>
    private string PlayerProfileID
    {
      get
      {
        if (string.IsNullOrEmpty(_playerProfileID))
        {
          Popup.ShowAndLogError(LocalizationService.GetTranslationByKey((int)LocKey.PlayerProfileMissed));
        }

        return _playerProfileID;
      }
    }

    /// <summary>
    /// Only the empty string counts as not loaded, and ClearPlayerProfile resets the ID to it.
    /// </summary>
    public bool IsPlayerProfileReady()
    {
      return _playerProfileID != string.Empty;
    }

    /// <summary>
    /// Callbacks accumulate on onPlayerProfileLoaded and all run when the ID arrives; the ID is
    /// requested on every call, with no waiting check.
    /// </summary>
    public void LoadPlayerProfile(Action _onPlayerProfileLoaded)
    {
      DebugClans.Log(DebugTopic.CACHING, "Player profile is loading again! ");
      waitingForGetBelviniaPlayerProfile = true;
      onPlayerProfileLoaded += _onPlayerProfileLoaded;
      OnPlayerProfileIDRequested(OnPlayerProfileIDReceived);
    }

    /// <summary>
    /// Stores the ID before invoking the callbacks, so they already see IsPlayerProfileReady as
    /// true; the callback list is reset afterwards.
    /// </summary>
    private void OnPlayerProfileIDReceived(string id)
    {
      _playerProfileID = id;

      onPlayerProfileLoaded();
      waitingForGetBelviniaPlayerProfile = false;
      onPlayerProfileLoaded = null;
    }

    private void OnPlayerProfileReceivedFromBelvinia(string _playerProfileIDReceived, bool _isSuccesful)
    {
      if (!_isSuccesful)
      {
        Popup.ShowAndLogError(LocalizationService.GetTranslationByKey((int)LocKey.PlayerProfileCouldntBeReceived));
      }
      else
      {
        if (onPlayerProfileLoaded != null)
        {
          _playerProfileID = _playerProfileIDReceived;
          onPlayerProfileLoaded();
        }
      }

      waitingForGetBelviniaPlayerProfile = false;
      onPlayerProfileLoaded = null;
    }

    public void CurrentPlayerLeavesClan(string _clanID, Action<bool> _onClanLeaved)
    {
      if (string.IsNullOrEmpty(PlayerProfileID))
      {
        Debug.LogError("The player profile should be loaded before trying to get the " +
          "player leaving his current clan!!... Make sure that the player profile is ready" +
          " by calling ICurrentPlayerInfoGetter.IsPlayerProfileReady()");
        return;
      }

      // As with currency, only the first caller's _clanID is sent while a leave request is
      // pending.
      if (!waitingForBelviniaPlayerLeftClan)
      {
        MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine(MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.PlayerLeavesClan(PlayerProfileID, _clanID, OnPlayerLeftClanInBelvinia));
        waitingForBelviniaPlayerLeftClan = true;
      }

      onPlayerLeftClan += _onClanLeaved;
    }

    /// <summary>
    /// Callbacks receive the success flag after any failure popup.
    /// </summary>
    private void OnPlayerLeftClanInBelvinia(bool _isSuccessful)
    {
      if (!_isSuccessful)
      {
        Popup.ShowAndLogError(LocalizationService.GetTranslationByKey((int)LocKey.PlayerLeftTheClanFailed));
      }

      if (onPlayerLeftClan != null)
      {
        onPlayerLeftClan(_isSuccessful);
      }

      waitingForBelviniaPlayerLeftClan = false;
      onPlayerLeftClan = null;
    }

    /// <summary>
    /// Writes the given clan ID to the player through Belvinia, coalesced like the other requests,
    /// so during a wait only the first _clanID is used.
    /// </summary>
    public void SetCurrentPlayerClanID(string _clanID, Action<bool> _onSetPlayerOnClan)
    {
      if (string.IsNullOrEmpty(PlayerProfileID))
      {
        Debug.LogError("The player profile should be loaded before trying to get " +
          "the player leaving his current clan!!... Make sure that the player profile is " +
          "ready by calling ICurrentPlayerInfoGetter.IsPlayerProfileReady()");
        return;
      }

      if (!waitingForBelviniaSetPlayerOnClan)
      {
        MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine(MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.SetPlayerClanID(PlayerProfileID, _clanID, OnSetPlayerOnClanInBelvinia));
        waitingForBelviniaSetPlayerOnClan = true;
      }

      onSetPlayerOnClan += _onSetPlayerOnClan;
    }

    private void OnSetPlayerOnClanInBelvinia(bool _isSuccessful)
    {
      if (!_isSuccessful)
      {
        Popup.ShowAndLogError(LocalizationService.GetTranslationByKey((int)LocKey.JoinOrLeaveClanFailed));
      }

      if (onSetPlayerOnClan != null)
      {
        onSetPlayerOnClan(_isSuccessful);
      }

      waitingForBelviniaSetPlayerOnClan = false;
      onSetPlayerOnClan = null;
    }

    public void GetCurrentPlayerTrophyCount(Action<int> _onTrophyCountReceived)
    {
      if (string.IsNullOrEmpty(PlayerProfileID))
      {
        Debug.LogError("The player profile should be loaded before " +
          "trying to get the player trophy count!!... Make sure that the player " +
          "profile is ready by calling ICurrentPlayerInfoGetter.IsPlayerProfileReady()");
        return;
      }

      // Same single-request pattern as the currency call: one coroutine, any number of callbacks.
      if (!waitingForGetBelviniaTrophyCount)
      {
        MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine(MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.GetPlayerTrophyCount(PlayerProfileID, OnPlayerTrophyCountReceivedFromBelvinia));
        waitingForGetBelviniaTrophyCount = true;
      }

      onTrophyCountReceived += _onTrophyCountReceived;
    }

    /// <summary>
    /// Callbacks run even on failure and receive the count that came with the failure flag.
    /// </summary>
    private void OnPlayerTrophyCountReceivedFromBelvinia(int _trophyCount, bool _isSuccessful)
    {
      if (!_isSuccessful)
      {
        Popup.ShowAndLogError( LocalizationService.GetTranslationByKey((int)LocKey.PlayerTrophyCountCouldntBeReceived));
      }

      if (onTrophyCountReceived != null)
      {
        onTrophyCountReceived(_trophyCount);
      }

      waitingForGetBelviniaTrophyCount = false;
      onTrophyCountReceived = null;
    }
  }
}
