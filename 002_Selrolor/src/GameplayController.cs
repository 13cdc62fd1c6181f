using UnityEngine;

public class GameplayController : MonoBehaviour
{
	public static GameplayController Instance;

	void Awake()
	{
		Instance = this;
	}
}
