using System;
using System.Collections;
using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.EntityFactories;
using UnityEngine;

namespace Selrolor.Belvinia
{
	/// <summary>
	/// What a session is opened with.
	/// </summary>
	public abstract class LoginData : IDictConvertable
	{
		public abstract IDictionary<string, object> ToDictionary();
	}

	public class EmailPasswordLoginData : LoginData
	{
		public string EmailAddress { get; private set; }
		public string Password { get; private set; }

		public EmailPasswordLoginData(string emailAddress, string password)
		{
			EmailAddress = emailAddress;
			Password = password;
		}

		public override IDictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object> { { "email_address", EmailAddress }, { "password", Password } };
		}
	}

	/// <summary>
	/// A login through a mobile sign-in (Facebook, ...): the provider's user id and access token.
	/// </summary>
	public class MobileOAuthLoginData : LoginData
	{
		public OAuthProvider Provider { get; private set; }
		public string UserId { get; private set; }
		public string AccessToken { get; private set; }
		public bool AutoCreateAccount { get; set; }

		public MobileOAuthLoginData(OAuthProvider provider, string userId, string accessToken)
		{
			Provider = provider;
			UserId = userId;
			AccessToken = accessToken;
			AutoCreateAccount = true;
		}

		public override IDictionary<string, object> ToDictionary()
		{
			return new Dictionary<string, object>
			{
				{ "provider_name", Provider.Value },
				{ "user_id", UserId },
				{ "access_token", AccessToken },
				{ "auto_create_account", AutoCreateAccount }
			};
		}
	}
}

namespace Selrolor.Belvinia.Services
{
	public interface ISessionProvider
	{
		LoginData LoginData { get; set; }
		Session Session { get; }
		Exception SessionCreationError { get; }
		bool IsSessionValid { get; }
		IEnumerator CreateSession();
	}

	public interface IEmailPasswordCredentialSource
	{
		bool Load(out EmailPasswordLoginData credentials);
		void Save(EmailPasswordLoginData credentials);
	}

	public interface IProgressMerger
	{
		Exception MergeError { get; }
		IEnumerator Merge(MobileOAuthLoginData credentials);
		IEnumerator ResumeMerging(LoginData sourceAccountCredentials, LoginData destinationAccountCredentials);
	}

	public interface IMaintenanceInfoProvider
	{
		MaintenanceInfo Info { get; }
		Exception Error { get; }
		IEnumerator GetInfo();
	}

	/// <summary>
	/// Keeps the credentials of the device's temporary account in PlayerPrefs.
	/// </summary>
	public class PlayerPrefsCredentialSource : IEmailPasswordCredentialSource
	{
		private const string EmailKey = "BELVINIA_TMP_ACCOUNT_EMAIL";
		private const string PasswordKey = "BELVINIA_TMP_ACCOUNT_PASSWORD";

		public bool Load(out EmailPasswordLoginData credentials)
		{
			credentials = null;
			if (!PlayerPrefs.HasKey(EmailKey))
				return false;
			credentials = new EmailPasswordLoginData(PlayerPrefs.GetString(EmailKey), PlayerPrefs.GetString(PasswordKey));
			return true;
		}

		public void Save(EmailPasswordLoginData credentials)
		{
			PlayerPrefs.SetString(EmailKey, credentials.EmailAddress);
			PlayerPrefs.SetString(PasswordKey, credentials.Password);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Opens the player's session. With no login data it logs in with the device's temporary account,
	/// creating that account on the first start.
	/// </summary>
	public class SessionProvider : ISessionProvider
	{
		private readonly IEmailPasswordCredentialSource temporaryAccountSource;

		public LoginData LoginData { get; set; }
		public Session Session { get; private set; }
		public Exception SessionCreationError { get; private set; }
		public bool IsSessionValid { get { return Session != null; } }

		public SessionProvider(IEmailPasswordCredentialSource temporaryAccountSource)
		{
			this.temporaryAccountSource = temporaryAccountSource;
		}

		public IEnumerator CreateSession()
		{
			Session = null;
			SessionCreationError = null;
			if (LoginData == null)
			{
				EmailPasswordLoginData temporaryAccount;
				if (!temporaryAccountSource.Load(out temporaryAccount))
				{
					var accountRequest = Registry.AccountRequestFactory.PrepareCreateRandomAccountRequest();
					yield return accountRequest.Send();
					if (!accountRequest.IsSuccessful)
					{
						SessionCreationError = accountRequest.Error;
						yield break;
					}
					temporaryAccount = new EmailPasswordLoginData(accountRequest.Result.EmailAddress, accountRequest.Result.Password);
					temporaryAccountSource.Save(temporaryAccount);
				}
				LoginData = temporaryAccount;
			}

			var request = Registry.SessionRequestFactory.PrepareCreateSessionRequest(LoginData);
			yield return request.Send();
			if (request.IsSuccessful)
				Session = request.Result;
			else
				SessionCreationError = request.Error;
		}
	}

	public class SessionRequestFactory : PlatformRequestFactory, ISessionRequestFactory
	{
		private const string serviceUrl = "/sessions";
		private readonly SessionFactory sessionFactory = new SessionFactory();

		public IRequest<Session> PrepareCreateSessionRequest(LoginData loginData)
		{
			AssertParameterIsNotNull("LoginData", loginData);
			var url = new UrlBuilder(serviceUrl).BuildFullUrl();
			return PrepareCreateEntityRequest(url, loginData, sessionFactory, false);
		}

		public IRequest<Session> PrepareGetSessionRequest(string id)
		{
			AssertParameterIsNotNullOrEmpty("Id", id);
			var url = new UrlBuilder(serviceUrl).WithUrlParameters(id).BuildFullUrl();
			return PrepareGetSingleEntityRequest(url, sessionFactory, false, true);
		}

		public IRequest<Session> PrepareProbeSessionRequest(string id)
		{
			AssertParameterIsNotNullOrEmpty("Id", id);
			var request = new SessionProbeRequest();
			request.Handler = CreateHttpRequestHandler(HttpMethods.GET, new UrlBuilder(serviceUrl).WithUrlParameters(id).BuildFullUrl());
			request.EntityFactory = sessionFactory;
			request.ServerReturnsSingle = true;
			return request;
		}
	}
}
