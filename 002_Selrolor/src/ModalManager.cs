using UnityEngine;

/// <summary>
/// Finds the modals under its object by name.
/// </summary>
public class ModalManager : MonoBehaviour
{
	public static ModalManager Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public T GetModal<T>(string modalName) where T : AbstractModalController
	{
		foreach (T modal in GetComponentsInChildren<T>(true))
		{
			if (modal.name == modalName)
				return modal;
		}
		return null;
	}
}
