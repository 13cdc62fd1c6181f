/*
 * Fetches a page of clan scores from Belvinia and converts them into elements for an
 * IGetNumber-based list. GetSomeElements stores the caller's callback and starts a coroutine on
 * the shared handler. OnBelviniaClansScoresReceived then reports null on failure or the converted
 * list on success.
 */
using Selrolor.Belvinia.Entities;
using Selrolor.UI;
using System;
using System.Collections.Generic;

namespace Selrolor.Social.Clans
{
  public class ClanVsClanLeaderboardFromBelvinia : IClanVsClanLeaderboardService
  {
    private OnReceivedListCallback onReceivedClansScoresCallback;

    [Zenject.Inject]
    private IPopup Popup
    { get; set; }

    [Zenject.Inject]
    private ILocalizationService LocalizationService
    { get; set; }

    public void GetElementCount(Action<int> _onElementCountReceived)
    {
      // Always reports 0, whatever Belvinia holds.
      _onElementCountReceived(0);
    }

    /// <summary>
    /// Only _first is sent; _count is not used. A new call replaces the stored callback, so an
    /// earlier pending reply goes to the newer caller.
    /// </summary>
    public void GetSomeElements(int _count, int _first, OnReceivedListCallback _listResultCallback)
    {
      onReceivedClansScoresCallback = _listResultCallback;
      MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine(MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.GetSomeClansScoresFromBelvinia(_first, OnBelviniaClansScoresReceived));
    }

    private void OnBelviniaClansScoresReceived(List<ClanScore> _scores, int _first, bool _isSuccessful)
    {
      if (!_isSuccessful)
      {
        Popup.ShowAndLogError(LocalizationService.GetTranslationByKey((int)LocKey.ClansFromLeaderboardCouldntBeReceived));

        if (onReceivedClansScoresCallback != null)
        {
          onReceivedClansScoresCallback(null);
        }
      }
      else
      {
        List<IGetNumber> scoresList = new List<IGetNumber>();

        for (int i = 0; i < _scores.Count; i++)
        {
          // Only the score value and rank are filled; the two strings are empty and the third
          // field is 0.
          scoresList.Add(new ClanScoreListElementData(string.Empty, string.Empty, 0, Convert.ToInt32(_scores[i].Value), Convert.ToInt32(_scores[i].Rank)));
        }

        if (onReceivedClansScoresCallback != null)
        {
          onReceivedClansScoresCallback(scoresList);
        }
      }
    }
  }
}
