using UnityEngine;

public class Controller : Singleton<Controller>
{
	private const int HDMinScreenSize = 1280;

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
