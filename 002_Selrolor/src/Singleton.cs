using UnityEngine;

/// <summary>
/// A MonoBehaviour that exists once: the one in the scene, or one created on first use and kept across scenes.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(T)) as T;
				if (!instance)
				{
					GameObject container = new GameObject(typeof(T).Name);
					instance = container.AddComponent(typeof(T)) as T;
				}
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
}
