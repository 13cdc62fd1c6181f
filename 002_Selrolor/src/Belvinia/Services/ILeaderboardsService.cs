using System;
using Belvinia.Entities;
using System.Collections.Generic;

namespace Belvinia.Services
{
    /// <summary>
	/// Leaderboards service interface.
	/// </summary>
	public interface ILeaderboardsService : IService
	{
		/// <summary>
		/// Gets or sets the <see cref="Belvinia.Services.IScoresService"/> instance that will be used to submit and retrieve scores.
		/// </summary>
		/// <value>The scores service.</value>
		IScoresService ScoresService { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="Belvinia.Services.ISessionsService"/> instance that will be used to get session status and retrieve session in case of session renewal.
		/// </summary>
		/// <value>The sessions service.</value>
		ISessionsService SessionsService { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="Belvinia.Services.IProfilesService"/> instance that will be used to get current profile.
		/// </summary>
		/// <value>The profiles service.</value>
		IProfilesService ProfilesService { get; set; }

		/// <summary>
		/// Gets or sets the current leaderboard.
		/// </summary>
		/// <value>The current leaderboard.</value>
		Leaderboard CurrentLeaderboard { get; set; }

		/// <summary>
		/// Gets leaderboards.
		/// </summary>
		/// <param name="criteria">Criteria.</param>
		/// <param name="callback">Callback method that will be called with leaderboards as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Get(Criteria criteria, Action<Leaderboard[]> callback, Action<Exception> errorCallback = null);

		/// <summary>
		/// Gets a single leaderboard by its name.
		/// </summary>
		/// <param name="name">Leaderboard's name.</param>
		/// <param name="callback">Callback method that will be called with leaderboard as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="setAsCurrent">If set to <c>true</c> this leaderboard will be set as the current one.</param>
		void GetSingleByName(string name, Action<Leaderboard> callback, Action<Exception> errorCallback = null, bool setAsCurrent = false);

		/// <summary>
		/// Gets a single leaderboard by its id.
		/// </summary>
		/// <param name="id">Leaderboard's id.</param>
		/// <param name="callback">Callback method that will be called with leaderboard as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="setAsCurrent">If set to <c>true</c> this leaderboard will be set as the current one.</param>
		void GetSingleByID(string id, Action<Leaderboard> callback, Action<Exception> errorCallback = null, bool setAsCurrent = false);
        
		/// <summary>
		/// Gets scores for current leaderboard (must be set).
		/// </summary>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="additionalProfileFields">Additional profile fields to retrieve data per user who submitted a certain score (optional).</param>
		void GetScores(Action<Score[]> callback, Action<Exception> errorCallback = null, uint? limit = null, uint? offset = null, IEnumerable<string> additionalProfileFields = null);

		/// <summary>
		/// Gets scores for current leaderboard (must be set).
		/// </summary>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="additionalProfileFields">Additional profile fields to retrieve data per user who submitted a certain score (optional).</param>
		void GetScores<TProfile>(Action<Score<TProfile>[]> callback, Action<Exception> errorCallback = null, uint? limit = null, uint? offset = null, IEnumerable<string> additionalProfileFields = null) where TProfile : AbstractProfile, new();

		/// <summary>
		/// Gets scores of friends for current leaderboard (must be set).
		/// </summary>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="additionalProfileFields">Additional profile fields to retrieve data per user who submitted a certain score (optional).</param>
		void GetFriendsScores(string friendRelationID, Action<Score[]> callback, Action<Exception> errorCallback = null, uint? limit = null, uint? offset = null, IEnumerable<string> additionalProfileFields = null);

		/// <summary>
		/// Gets scores of friends for current leaderboard (must be set).
		/// </summary>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="additionalProfileFields">Additional profile fields to retrieve data per user who submitted a certain score (optional).</param>
		void GetFriendsScores<TProfile>(string friendRelationID, Action<Score<TProfile>[]> callback, Action<Exception> errorCallback = null, uint? limit = null, uint? offset = null, IEnumerable<string> additionalProfileFields = null) where TProfile : AbstractProfile, new();

		/// <summary>
		/// Gets score for current leaderboard (must be set) and current profile (must be set).
		/// </summary>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetMyScore(Action<Score> callback, Action<Exception> errorCallback = null);

		/// <summary>
		/// Gets score for current leaderboard (must be set) and profile with provided id.
		/// </summary>
		/// <param name="callback">Callback method that will be called with resources as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetScore(string profileID, Action<Score> callback, Action<Exception> errorCallback = null);

		/// <summary>
		/// Submits the score value for current leaderboard (must be set) and current profile (must be set).
		/// </summary>
		/// <param name="value">Value.</param>
		/// <param name="callback">Callback method that will be called when the operation finishes.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void SubmitScore(int value, Action<Score> callback, Action<Exception> errorCallback = null);

		/// <summary>
		/// Deletes the score for current leaderboard (must be set) and current profile (must be set).
		/// </summary>
		/// <param name="callback">Callback method that will be called when the operation finishes.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void DeleteScore(Action callback, Action<Exception> errorCallback = null);

		/// <summary>
		/// Counts the entries on current leaderboard.
		/// </summary>
		/// <param name="callback">Callback method that will be called with entries quantity as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Count(Action<uint> callback, Action<Exception> errorCallback = null);
    }
}
