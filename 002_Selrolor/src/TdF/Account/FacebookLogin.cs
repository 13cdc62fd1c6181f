using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace TdF.Account
{
	/// <summary>The player's Facebook sign-in, through the Facebook SDK (public profile only).</summary>
	public class FacebookLogin : Singleton<FacebookLogin>, IAccountLogin
	{
		public bool IsLoggedIn
		{
			get { return FB.IsLoggedIn; }
		}

		public string UserName
		{
			get { return FB.UserName; }
		}

		public void Login(Action<AccessToken> onSuccess, Action<Exception> onFail)
		{
			FB.LogInWithReadPermissions(new List<string> { "public_profile" }, delegate(ILoginResult result) {
				if (result.AccessToken != null)
				{
					onSuccess(result.AccessToken);
				}
				else
				{
					onFail(new Exception("FacebookLogin::Login - " + (result.Error ?? "cancelled")));
				}
			});
		}

		public void Logout(Action onSuccess, Action<Exception> onFail)
		{
			DeleteLoginData();
			onSuccess();
		}

		public void DeleteLoginData()
		{
			FB.LogOut();
		}
	}
}
