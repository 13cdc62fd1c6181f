using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>A bike part type's tab of the clan market's requests: marked while it is the selected one.</summary>
	public class MarketTabsAdjuster : MonoBehaviour
	{
		[SerializeField] private GameObject selected;

		public void SetAsActive()
		{
			selected.SetActive(true);
		}

		public void SetAsInactive()
		{
			selected.SetActive(false);
		}
	}
}
