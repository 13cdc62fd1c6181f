/*
 * Declares league operations that take a profile id and an application id and answer through
 * callbacks. Unlike many other services here, the error callback has no default, so callers must
 * always pass one.
 */
using System;
using System.Collections.Generic;
using Belvinia.Entities;
using Belvinia.Request;

namespace Belvinia.Services
{
    /// <summary>
    /// Service that serves Leagues requests
    /// </summary>
    public interface ILeagueService
    {
        void SubmitScore(string profileId, string applicationId, int value, Action<Score> callback, Action<Exception> errorCallback);

        void ViewLeagueScores(string profileId, string applicationId, Action<Score[]> callback, Action<Exception> errorCallback,
            IEnumerable<string> additionalProfileFields = null);

        /// <summary>
        /// Generic overload that returns scores typed with the caller's profile class, which needs
        /// a parameterless constructor.
        /// </summary>
        void ViewLeagueScores<TProfile>(string profileId, string applicationId, Action<Score<TProfile>[]> callback, Action<Exception> errorCallback,
            IEnumerable<string> additionalProfileFields = null) where TProfile : AbstractProfile, new();

        void GetLeagueInfo(string profileId, string applicationId, Action<LeagueInfo> callback, Action<Exception> errorCallback);
    }
}
