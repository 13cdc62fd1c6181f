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
			// a canvas of its own, over the others, whose dimmed background takes the taps
			waitingPopup.AddComponent<Canvas>().sortingOrder = short.MaxValue;
			waitingPopup.AddComponent<GraphicRaycaster>();
			waitingPopup.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
			GameObject label = new GameObject("Text");
			label.transform.SetParent(waitingPopup.transform, false);
			Text text = label.AddComponent<Text>();
			text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
			text.text = "Please wait...";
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

	/// <summary>A distance in km, in miles where the player's region does not use the metric system.</summary>
	public static float KilometersInMilesIfNecessary(float kilometers)
	{
		return RegionInfo.CurrentRegion.IsMetric ? kilometers : kilometers * 0.621371f;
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

	/// <summary>"st", "nd", "rd" or "th" after a rank.</summary>
	public static string GetRankSuffix(int rank)
	{
		if (rank % 100 / 10 != 1)
		{
			switch (rank % 10)
			{
				case 1: return "st";
				case 2: return "nd";
				case 3: return "rd";
			}
		}
		return "th";
	}

	/// <summary>Adds the items of toAdd (if any) to collection, summing the quantities of the same item.</summary>
	public static void AddItemsToItemCollection(ref Selrolor.Belvinia.Entities.ItemsCollection collection, Selrolor.Belvinia.Entities.ItemsCollection toAdd)
	{
		if (toAdd == null)
			return;
		foreach (var item in toAdd)
		{
			uint quantity;
			collection.TryGetValue(item.Key, out quantity);
			collection[item.Key] = quantity + item.Value;
		}
	}

	/// <summary>A number written with a dot, whatever the device's language.</summary>
	public static float StringToFloat(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>A size in bytes as people read it: "512 B", "1.5 KB", "20.0 MB"...</summary>
	public static string FormatFileSize(long bytes)
	{
		string[] units = { "B", "KB", "MB", "GB", "TB" };
		double size = bytes;
		int unit = 0;
		while (size >= 1024 && unit < units.Length - 1)
		{
			size /= 1024;
			unit++;
		}
		return unit == 0 ? bytes + " B" : size.ToString("0.0", CultureInfo.InvariantCulture) + " " + units[unit];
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
	public static string GetLocalizedNationality(string nationality)
	{
		return TdF.Localization.LocalizationManager.Instance.GetLocalizedString("ID_NATIONALITY_" + nationality);
	}

	/// <summary>The localization id of a rider's skill.</summary>
	public static string GetCyclistSkillName(SkillSetSubType skill)
	{
		return "ID_SKILL_" + skill;
	}

	/// <summary>A rider's skill without training.</summary>
	public static float GetCyclistSkillStaticData(CyclistData cyclist, SkillSetSubType skill)
	{
		return skill == SkillSetSubType.FLAT_EASE ? cyclist.StaticData.StatFlatEase : cyclist.StaticData.StatMountainEase;
	}

	/// <summary>The localization id of a bike's parameter.</summary>
	public static string GetBikeParamName(BikeParamType param)
	{
		return "ID_BIKE_" + param;
	}

	/// <summary>A bike's parameter with its parts and the mechanic's bonus.</summary>
	public static float GeBikeParamWithMechanic(BikeData bike, BikeParamType param)
	{
		switch (param)
		{
			case BikeParamType.FLAT_EFFECT:
				return bike.FlatEffect + bike.FlatEffectMechanic;
			case BikeParamType.MOUNTAIN_EFFECT:
				return bike.MountainEffect + bike.MountainEffectMechanic;
			case BikeParamType.FINISHING_EFFECT:
				return bike.FinishingEffect + bike.FinishingEffectMechanic;
			default:
				return bike.AerodynamicsEffect + bike.AerodynamicsEffectMechanic;
		}
	}

	/// <summary>A parameter of a bike with every part at its last level and the mechanic at his.</summary>
	public static float GeBikeParamMax(BikeParamType param)
	{
		BikeData bike = new BikeData(null, true);
		bike.AssignDifferentLevels(int.MaxValue);
		Selrolor.TdF.IStaffUpgradeService staff = Selrolor.TdF.ServiceLocator.Instance.Staff;
		float partsOnly = GeBikeParamWithMechanic(bike, param) / (1f + staff.GetCurrentStaffEffect(Selrolor.TdF.StaffType.MECHANIC, false));
		return Mathf.Max(1f, partsOnly * (1f + staff.GetCurrentStaffEffect(Selrolor.TdF.StaffType.MECHANIC, true)));
	}

	/// <summary>The middle of a rectangle of the UI on the screen, and its width as a share of the screen's (for the tutorial's overlay).</summary>
	public static Vector3 GetScreenPosition(RectTransform rect, out float widthOfRectangle)
	{
		Vector3[] corners = new Vector3[4];
		rect.GetWorldCorners(corners);
		widthOfRectangle = (corners[2].x - corners[0].x) / Screen.width;
		return (corners[0] + corners[1] + corners[2] + corners[3]) / 4f;
	}

	public static void AdjustAnchorsPosition(RectTransform rect, Vector2 anchorMin, Vector2 anchorMax, Vector2 anchoredPosition)
	{
		rect.anchorMin = anchorMin;
		rect.anchorMax = anchorMax;
		rect.anchoredPosition = anchoredPosition;
	}
}
