using UnityEngine;

public static class MapHelpers
{
	/// <summary>The camera's height on the road, in scene values; its width follows the screen's shape.</summary>
	private const float CAMERA_VIEW_HEIGHT = 9f;

	public static float GetCameraViewInSceneValue()
	{
		return CAMERA_VIEW_HEIGHT * Screen.width / Screen.height;
	}
}
