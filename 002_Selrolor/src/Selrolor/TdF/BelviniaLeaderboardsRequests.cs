using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Selrolor.TdF
{
    /// <summary>
    /// The events' leaderboards on the Belvinia server: a leaderboard by its name, its scores, a player's score with his rank,
    /// and a new score.
    /// </summary>
    public static class BelviniaLeaderboardsRequests
    {
        public static void GetLeaderboard(string name, Action<Leaderboard> callback, Action<Exception> errorCallback = null)
        {
            Coroutiner.StartCoroutine(Send(Registry.LeaderboardRequestFactory.PrepareGetLeaderboardByNameRequest(name), callback, errorCallback));
        }

        public static void GetLeaderboardScores(ScoreFilteringParameters parameters, Action<List<Score>> callback, Action<Exception> errorCallback = null)
        {
            Coroutiner.StartCoroutine(Send(Registry.ScoreRequestFactory.PrepareGetScoresRequest(parameters), scores => callback(scores.ToList()), errorCallback));
        }

        public static void GetScoreOfPlayer(Leaderboard leaderboard, string profileId, Action<Score> callback, Action<Exception> errorCallback = null)
        {
            Coroutiner.StartCoroutine(Send(Registry.ScoreRequestFactory.PrepareGetScoreRequest(leaderboard.Id, profileId), callback, errorCallback));
        }

        public static void SubmitLeaderboardScore(Leaderboard leaderboard, int score, string profileId, Action<Score> callback, Action<Exception> errorCallback = null)
        {
            Coroutiner.StartCoroutine(Send(Registry.ScoreRequestFactory.PrepareSubmitScoreRequest(leaderboard.Id, profileId, score), callback, errorCallback));
        }

        private static IEnumerator Send<T>(IRequest<T> request, Action<T> callback, Action<Exception> errorCallback)
        {
            yield return request.Send();
            if (request.IsSuccessful)
            {
                if (callback != null)
                {
                    callback(request.Result);
                }
            }
            else
            {
                BelviniaManager.Instance.HandleErrors(request.Error, errorCallback);
            }
        }
    }
}
