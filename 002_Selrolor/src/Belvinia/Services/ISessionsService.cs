using System;
using Belvinia.Entities;

namespace Belvinia.Services
{
	/// <summary>
	/// Sessions service interface.
	/// </summary>
	public interface ISessionsService : IService
	{
		/// <summary>
		/// Gets or sets the current session.
		/// </summary>
		/// <value>The current session.</value>
		Session CurrentSession { get; set; }

		/// <summary>
		/// Gets sessions.
		/// </summary>
		/// <param name="criteria">Criteria.</param>
		/// <param name="callback">Callback method.</param>
		void Get(Criteria criteria, Action<Session[]> callback);

		/// <summary>
		/// Gets a single session.
		/// </summary>
		/// <param name="criteria">Criteria.</param>
		/// <param name="callback">Callback method.</param>
		void GetSingle(Criteria criteria, Action<Session> callback);

		/// <summary>
		/// Gets a single session by id.
		/// </summary>
		/// <param name="id">Id.</param>
		/// <param name="callback">Callback method.</param>
		void GetSingleByID(string id, Action<Session> callback);

		/// <summary>
		/// Logs into platform session created with OAuth service and gets session by given session token
		/// </summary>
		/// <param name="sessionToken">Session token created within OAuth login.</param>
		/// <param name="callback">Callback method.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetSessionCreatedWithOauth(string sessionToken, Action<Session> callback, Action<Exception> errorCallback = null);

		/// <summary>
		/// Logs into game session.
		/// </summary>
		/// <param name="loginData">Login data.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Login(LoginData loginData, Action<Session> callback = null, Action<Exception> errorCallback = null);

		/// <summary>
		/// Logs into platform session created with OAuth service.
		/// </summary>
		/// <param name="loginData">Login data.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Login(OAuthLoginData loginData, Action<Session> callback = null, Action<Exception> errorCallback = null);

		/// <summary>
		/// Logs out.
		/// </summary>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Logout(Action callback = null, Action<Exception> errorCallback = null);

		/// <summary>
		/// Determines whether provided session can be renewed.
		/// </summary>
		/// <returns><c>true</c> if session can be renewed; otherwise, <c>false</c>.</returns>
		bool CanRenewSession();

		/// <summary>
		/// Renews the session.
		/// </summary>
		/// <param name="callback">Callback method.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void RenewSession(Action callback, Action<Exception> errorCallback);
    }
}
