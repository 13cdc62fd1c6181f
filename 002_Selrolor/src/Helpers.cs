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

	/// <summary>How the rider's skill for the road he is on (mountain skill uphill, flat skill elsewhere) speeds him up: 0.75 to 1.25.</summary>
	public static float GetCorrectSkillSetSpeedModificator(Cyclist cyclist)
	{
		return 0.75f + 0.5f * GetRoadSkill(cyclist);
	}

	/// <summary>How the rider's skill for the road lowers what his effort costs: 1.25 to 0.75.</summary>
	public static float GetCorrectSkillSetEnergyModificator(Cyclist cyclist)
	{
		return 1.25f - 0.5f * GetRoadSkill(cyclist);
	}

	private static float GetRoadSkill(Cyclist cyclist)
	{
		float skill = cyclist.IsGoingUpHill() ? cyclist.Data.StatMountainEaseWithTraining : cyclist.Data.StatFlatEaseWithTraining;
		return Mathf.Clamp01(skill / Globals.MAX_CYCLIST_SKILL_RATING);
	}

	/// <summary>Green at 0, through yellow, to red at 1 (reversed: red to green).</summary>
	public static Color GetColorForPercentage(float percentage, bool reversed)
	{
		float value = Mathf.Clamp01(reversed ? 1f - percentage : percentage);
		return new Color(Mathf.Min(1f, value * 2f), Mathf.Min(1f, (1f - value) * 2f), 0f);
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

	/// <summary>A number written with a dot, whatever the device's language.</summary>
	public static float StringToFloat(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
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
