using FenvaLin.ResourcesManagement.Loading;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
	/// <summary>A bike part above the player's level: shown locked, it cannot be asked for.</summary>
	public class LockedMarketRequestPanelView : MonoBehaviour
	{
		[SerializeField] private Image bikePartImage;
		[SerializeField] private GameObject highlight;

		public void Setup(string bundleName, string imageName, bool highlighted)
		{
			gameObject.SetActive(true);
			SpriteLoader.LoadSprite(bikePartImage, bundleName, imageName, false, false);
			highlight.SetActive(highlighted);
		}
	}
}
