using System;
using Belvinia.Entities;
using System.Collections.Generic;

namespace Belvinia.Services
{
	/// <summary>
	/// Scores service interface.
	/// </summary>
	public interface IScoresService : IService
	{
		/// <summary>
		/// Gets the scores for the specified leaderboard.
		/// </summary>
		/// <param name="leaderboardID">Leaderboard's id.</param>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="additionalProfileFields">Additional profile fields to retrieve data per user who submitted a certain score (optional).</param>
		void Get(string leaderboardID, Action<Score[]> callback, Action<Exception> errorCallback = null, uint? limit = null, uint? offset = null, IEnumerable<string> additionalProfileFields = null);

		/// <summary>
		/// Gets the scores for the specified leaderboard.
		/// </summary>
		/// <param name="leaderboardID">Leaderboard's id.</param>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="additionalProfileFields">Additional profile fields to retrieve data per user who submitted a certain score (optional).</param>
		void Get<TProfile>(string leaderboardID, Action<Score<TProfile>[]> callback, Action<Exception> errorCallback = null, uint? limit = null, uint? offset = null, IEnumerable<string> additionalProfileFields = null) where TProfile : AbstractProfile, new();

		/// <summary>
		/// Gets the score.
		/// </summary>
		/// <param name="leaderboardID">Leaderboard's id.</param>
		/// <param name="profileID">Profile's id.</param>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Get(string leaderboardID, string profileID, Action<Score> callback, Action<Exception> errorCallback = null);

		/// <summary>
		/// Gets the scores of friends for the specified leaderboard.
		/// </summary>
		/// <param name="leaderboardID">Leaderboard's id.</param>
		/// <param name="friendRelationID">Friend relation id.</param>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="additionalProfileFields">Additional profile fields to retrieve data per user who submitted a certain score (optional).</param>
		void GetFriends(string leaderboardID, string friendRelationID, Action<Score[]> callback, Action<Exception> errorCallback = null, uint? limit = null, uint? offset = null, IEnumerable<string> additionalProfileFields = null);

		/// <summary>
		/// Gets the scores of friends for the specified leaderboard.
		/// </summary>
		/// <param name="leaderboardID">Leaderboard's id.</param>
		/// <param name="friendRelationID">Friend relation id.</param>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="additionalProfileFields">Additional profile fields to retrieve data per user who submitted a certain score (optional).</param>
		void GetFriends<TProfile>(string leaderboardID, string friendRelationID, Action<Score<TProfile>[]> callback, Action<Exception> errorCallback = null, uint? limit = null, uint? offset = null, IEnumerable<string> additionalProfileFields = null) where TProfile : AbstractProfile, new();

		/// <summary>
		/// Submits the score value for leaderboard and profile with provided ids.
		/// </summary>
		/// <param name="leaderboardID">Leaderboard's id.</param>
		/// <param name="profileID">Profile's id.</param>
		/// <param name="value">Value.</param>
		/// <param name="callback">Callback method that will be called when the operation finishes.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Submit(string leaderboardID, string profileID, int value, Action<Score> callback = null, Action<Exception> errorCallback = null);

		/// <summary>
		/// Deletes the score.
		/// </summary>
		/// <param name="leaderboardID">Leaderboard's id.</param>
		/// <param name="profileID">Profile's id.</param>
		/// <param name="callback">Callback method that will be called when the operation finishes.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Delete(string leaderboardID, string profileID, Action callback = null, Action<Exception> errorCallback = null);

		/// <summary>
		/// Counts the entries on leaderboard.
		/// </summary>
		/// <param name="leaderboardID">Leaderboard's id.</param>
		/// <param name="callback">Callback method that will be called with entries quantity as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Count(string leaderboardID, Action<uint> callback, Action<Exception> errorCallback = null);
    }
}
