using System;
using System.Collections;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Services;
using TdF.Player;
using UnityEngine;

namespace TdF.Account
{
	/// <summary>
	/// Links the player's account to his Facebook sign-in, so that it is his account wherever he signs in, and unlinks it.
	/// A Facebook user already linked to another account plays on that one from then on.
	/// </summary>
	public class AccountFlowManager : Singleton<AccountFlowManager>
	{
		public void AttachFacebook(GameObject loadingScreen, Action onSuccess, Action<Exception> onFail, bool silent = false)
		{
			loadingScreen.SetActive(true);
			Singleton<FacebookLogin>.Instance.Login(delegate(Facebook.Unity.AccessToken token) {
				StartCoroutine(Attach(new MobileOAuthLoginData(OAuthProviders.Facebook, token.UserId, token.TokenString), onSuccess, onFail));
			}, delegate(Exception ex) {
				loadingScreen.SetActive(false);
				onFail(ex);
			});
		}

		private IEnumerator Attach(MobileOAuthLoginData login, Action onSuccess, Action<Exception> onFail)
		{
			AccountPersistenceManager persistence = new AccountPersistenceManager(OAuthProviders.Facebook, Registry.OAuthRequestFactory);
			yield return persistence.PersistAccount(login);
			PlatformException error = persistence.PersistError as PlatformException;
			if (error != null && error.StatusCode == 409)
			{
				Registry.SessionProvider.LoginData = login;
				onSuccess();
			}
			else if (persistence.PersistError != null)
			{
				Singleton<FacebookLogin>.Instance.DeleteLoginData();
				onFail(persistence.PersistError);
			}
			else
			{
				Singleton<PlayerProfile>.Instance.SetProperty("FacebookId", login.UserId);
				Singleton<PlayerProfile>.Instance.UpdateProfile(onSuccess, onFail);
			}
		}

		/// <summary>Unlinks Facebook: the device is a new player from then on.</summary>
		public void LogoutFacebook(Action onSuccess, Action<Exception> onFail)
		{
			StartCoroutine(Detach(onSuccess, onFail));
		}

		private IEnumerator Detach(Action onSuccess, Action<Exception> onFail)
		{
			AccountPersistenceManager persistence = new AccountPersistenceManager(OAuthProviders.Facebook, Registry.OAuthRequestFactory);
			yield return persistence.DisableAccountPersistence();
			Registry.SessionProvider.LoginData = null;
			if (persistence.DisablePersistenceError != null)
			{
				onFail(persistence.DisablePersistenceError);
			}
			else
			{
				Singleton<FacebookLogin>.Instance.Logout(onSuccess, onFail);
			}
		}
	}
}
