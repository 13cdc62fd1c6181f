using UnityEngine;

public static class Utility
{
	/// <summary>
	/// The platform's name, as asset bundles and their manifest are labelled.
	/// </summary>
	public static string GetPlatformName()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				return "Android";
			case RuntimePlatform.IPhonePlayer:
				return "iOS";
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
				return "Windows";
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXEditor:
				return "OSX";
			default:
				return "Linux";
		}
	}
}
