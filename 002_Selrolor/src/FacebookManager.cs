using System;
using System.Collections;
using Selrolor.Belvinia.Services;
using UnityEngine;

/// <summary>
/// What the game asks of Facebook outside the sign-in: app events, and players' pictures from their public address.
/// </summary>
public class FacebookManager : Singleton<FacebookManager>
{
	public void LogFacebookEvent(string eventName, float? valueToSum = null, int? parameter = null)
	{
		Debug.Log("FacebookManager::LogFacebookEvent - " + eventName + (valueToSum.HasValue ? " " + valueToSum.Value : string.Empty) + (parameter.HasValue ? " (" + parameter.Value + ")" : string.Empty));
	}

	/// <summary>
	/// Coming back to the game counts as an app activation.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
			LogFacebookEvent("ActivateApp");
	}

	/// <summary>The signed-in player's picture: none is downloaded for him in this build.</summary>
	public Texture GetProfilePicture()
	{
		return null;
	}

	public string GetUserName()
	{
		return Singleton<TdF.Account.FacebookLogin>.Instance.UserName;
	}

	public void LoadProfilePictureWithoutFacebookAPI(string facebookId, Action<Texture> callback)
	{
		StartCoroutine(LoadProfilePicture(facebookId, callback));
	}

	private IEnumerator LoadProfilePicture(string facebookId, Action<Texture> callback)
	{
		IBinaryDownloadRequest request = Registry.ExternalDownloadRequestFactory.PrepareDownloadBinaryRequest("https://graph.facebook.com/" + facebookId + "/picture?type=square");
		yield return request.Send();
		if (request.IsSuccessful)
		{
			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(request.Result);
			callback(texture);
		}
		else
		{
			Debug.LogWarning("FacebookManager::LoadProfilePictureWithoutFacebookAPI - " + request.Error);
		}
	}
}
