using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Helpers
{
	private static GameObject waitingPopup;

	/// <summary>
	/// Shows or hides the "please wait" overlay that covers the screen while the server answers.
	/// </summary>
	public static void ShowWaitingPopup(bool show)
	{
		if (!waitingPopup)
		{
			if (!show)
				return;
			waitingPopup = new GameObject("WaitingPopup");
			UnityEngine.Object.DontDestroyOnLoad(waitingPopup);
			waitingPopup.AddComponent<Text>().text = "Please wait...";
		}
		waitingPopup.SetActive(show);
	}

	public static void AssertError(bool condition, string message)
	{
		if (!condition)
			Debug.LogError(message);
	}

	/// <summary>
	/// Reads a date that was saved with DateTime.ToString() from a UTC time: the result is that UTC time.
	/// </summary>
	public static DateTime DateTimeParseFromStringSavedAsUniversalTime(string text)
	{
		return DateTime.Parse(text, CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
	}

	/// <summary>
	/// "HH:MM:SS", the hours counted past a day.
	/// </summary>
	public static string GetTimeLeftString(TimeSpan timeLeft)
	{
		return string.Format("{0:00}:{1:00}:{2:00}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
	}

	public static string GenerateIdempotencyId()
	{
		return Guid.NewGuid().ToString();
	}

	/// <summary>
	/// The name of the files pack shipped with the game for this platform.
	/// </summary>
	public static string GetInitialPackFileName()
	{
		return Utility.GetPlatformName().ToLowerInvariant() + "_initial_pack";
	}
}
