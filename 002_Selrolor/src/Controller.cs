using UnityEngine;

public class Controller : Singleton<Controller>
{
	private const int HDMinScreenSize = 1280;

	/// <summary>Makes sure the game's data is loaded, for a scene opened before the boot loaded it.</summary>
	public void InitCheck()
	{
		Singleton<GameDataManager>.Instance.Load();
		Singleton<GameDataManager>.Instance.LoadDynamicData();
	}

	/// <summary>
	/// High-definition assets ("hd" bundle variants) for large screens, "sd" otherwise.
	/// </summary>
	public bool QualityHD
	{
		get { return Mathf.Max(Screen.width, Screen.height) >= HDMinScreenSize; }
	}

	/// <summary>Small (SD) screens get a lightened race: fewer riders drawn in full, fewer effects.</summary>
	public bool ShouldOptimizePerformance
	{
		get { return !QualityHD; }
	}
}
