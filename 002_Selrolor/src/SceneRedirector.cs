using UnityEngine.SceneManagement;

public static class SceneRedirector
{
	/// <summary>
	/// Loads a scene. The scenes are built into the game, so the name of the bundle that would hold the scene is not needed.
	/// </summary>
	public static void LoadScene(string sceneName, string bundleName)
	{
		SceneManager.LoadScene(sceneName);
	}
}
