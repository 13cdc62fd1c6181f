using System;
using Belvinia.Entities;

namespace Belvinia.Services
{
    /// <summary>
	/// Profiles service interface.
	/// </summary>
	public interface IProfilesService : IService
	{
		/// <summary>
		/// Gets or sets the current profile.
		/// </summary>
		/// <value>The current profile.</value>
		AbstractProfile CurrentProfile { get; set; }

		/// <summary>
		/// Gets or sets ISessionsService method used at current profile performing.
		/// </summary>
		/// <value>ISessionsService method.</value>
		ISessionsService SessionsService { get; set; }

		/// <summary>
		/// Gets or sets IRelationsServie instance used at current profile performing.
		/// </summary>
		/// <value>IRelationsServie instance.</value>
		IRelationsService RelationsService { get; set; }

		/// <summary>
		/// Creates a new profile.
		/// </summary>
		/// <param name="profile">Profile object.</param>
		/// <param name="callback">Callback method with new profile object as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="setAsMyProfile">(Optional) If set to <c>true</c> profile will be set as the current one.</param>
		void Create<TProfile>(TProfile profile, Action<TProfile> callback = null, Action<Exception> errorCallback = null, bool setAsMyProfile = false) where TProfile : AbstractProfile, new();

		/// <summary>
		/// Creates a new profile.
		/// </summary>
		/// <param name="profile">Profile object.</param>
		/// <param name="callback">Callback method with new profile object as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="setAsMyProfile">(Optional) If set to <c>true</c> profile will be set as the current one.</param>
		void Create<TProfile, TProfileReturned>(TProfile profile, Action<TProfileReturned> callback = null, Action<Exception> errorCallback = null, bool setAsMyProfile = false) where TProfile : AbstractProfile, new() where TProfileReturned : AbstractProfile, new();

		/// <summary>
		/// Gets the profiles.
		/// </summary>
		/// <param name="callback">Callback method with array ofprofiles as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Get<TProfile>(Action<TProfile[]> callback, Action<Exception> errorCallback = null) where TProfile : AbstractProfile, new();

		/// <summary>
		/// Gets the profiles.
		/// </summary>
		/// <param name="criteria">Filtering and sorting criteria.</param>
		/// <param name="callback">Callback method with array ofprofiles as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Get<TProfile>(Criteria criteria, Action<TProfile[]> callback, Action<Exception> errorCallback = null) where TProfile : AbstractProfile, new();

		/// <summary>
		/// Updates the current profile.
		/// </summary>
		/// <param name="updateCriteria">Update criteria.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Update<TProfile>(TProfile updateCriteria, Action<Exception> errorCallback = null, Action callback = null) where TProfile : AbstractProfile, new();

		/// <summary>
		/// Updates the profile with the given id.
		/// </summary>
		/// <param name="id">Id.</param>
		/// <param name="updateCriteria">Update criteria.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Update<TProfile>(string id, TProfile updateCriteria, Action<Exception> errorCallback = null, Action callback = null) where TProfile : AbstractProfile, new();

		/// <summary>
		/// Gets the currently logged in profile.
		/// </summary>
		/// <returns>The currently logged in profile.</returns>
		/// <param name="errorCallback">Callback that will be executed when current profile is not set. Logged in profile comes from SessionsService CurrentSession, set via Get method.</param>
		TProfile GetCurrentProfileOrNullAndNotifyError<TProfile>(Action<Exception> errorCallback) where TProfile : AbstractProfile;
    }
}
