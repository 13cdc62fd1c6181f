using UnityEngine;

namespace TdF.Loaders.Behaviours
{
	/// <summary>
	/// Base of the loader controllers.
	/// </summary>
	public class LoadingBehaviour : MonoBehaviour
	{
	}
}
