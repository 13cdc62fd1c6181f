using System;
using Belvinia.Entities;

namespace Belvinia.Services
{
    /// <summary>
	/// OAuth service interface.
	/// </summary>
	public interface IOAuthService : ICommunicationModule
	{
		/// <summary>
		/// Gets supported OAuth identity providers names.
		/// </summary>
		/// <value>Supported OAuth identity providers names.</value>
		string[] SupportedProviders { get; }

		/// <summary>
		/// Opens OAuth Provider's web login window.
		/// </summary>
		/// <param name="providerName">Provider's name.</param>
		/// <param name="callback">Callback method that will be called after closing provider's web login window.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void LogIn(string providerName, Action<string, string> callback, Action<Exception> errorCallback = null);
        /// <summary>
        /// Logs in user via user id and access token. The method creates new account if account does not exist and automatically enables authorization, 
        /// also it creates new profile  if profile is not found.
        /// </summary>
        /// <param name="providerName">Provider's name.</param>
        /// <param name="userID">User's id.</param>
        /// <param name="accessToken">Access token.</param>
        /// <param name="autoCreateAccount">If set to <c>true</c> account is created if it does not exist.</param>
        /// <param name="callback">Callback method that will be called with session as argument.</param>
        /// <param name="errorCallback">Error callback method (optional).</param>
        /// <param name="tokenSecret">Token secret (optional).</param>
        void LogIn(string providerName, string userID, string accessToken, bool autoCreateAccount = true, Action<Session> callback = null, Action<Exception> errorCallback = null, string tokenSecret = null);

		/// <summary>
		/// Opens OAuth Provider's web login window and enables authorization.
		/// </summary>
		/// <param name="providerName">Provider's name.</param>
		/// <param name="callback">Callback method that will be called after closing provider's web login window.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void EnableAuthorization(string providerName, Action<string, string> callback, Action<Exception> errorCallback = null);

		/// <summary>
		/// Enables the authorization.
		/// </summary>
		/// <param name="userID">User identifier.</param>
		/// <param name="accessToken">Access token.</param>
		/// <param name="callback">Callback method that will be called with OAuthAccount as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="tokenSecret">Token secret (optional).</param>
		void EnableAuthorization(string providerName, string userID, string accessToken, Action<OAuthAccount> callback, Action<Exception> errorCallback = null, string tokenSecret = null);

		/// <summary>
		/// Disables authorization for OAuth account with passed provider's name corresponding to current profile.
		/// </summary>
		/// <param name="providerName">Provider's name.</param>
		/// <param name="callback">Callback method that will be called when the operation finishes.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void DisableAuthorization(string providerName, Action callback = null, Action<Exception> errorCallback = null);

		/// <summary>
		/// Gets accounts with enabled authorization for current profile.
		/// There should be maximally 1 account per provider in the array.
		/// </summary>
		/// <param name="callback">Callback method that will be called with enabled OAuthAccounts as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetMyEnabledProviders(Action<OAuthAccount[]> callback, Action<Exception> errorCallback);

		/// <summary>
		/// Gets the OAuth account by its id.
		/// </summary>
		/// <param name="id">Id.</param>
		/// <param name="callback">Callback method that will be called with OAuthAccount as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetOAuthAccountById(string id, Action<OAuthAccount> callback, Action<Exception> errorCallback);

		/// <summary>
		/// Determines whether any user with provided userId that uses provider with given name exists.
		/// </summary>
		/// <param name="userId">User's id.</param>
		/// <param name="providerName">Provider's name.</param>
		/// <param name="callback">Callback method that will be called with result as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void IsUserIdUsed(string userId, string providerName, Action<bool> callback, Action<Exception> errorCallback);
    }
}
