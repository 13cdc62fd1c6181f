using TdF.ResourcesManagement;
using FenvaLin.ResourcesManagement.Loading;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
	/// <summary>A bike part the player can ask his clan for: its level, how many parts a request asks for, the price and the request button.</summary>
	public class MarketRequestElementView : MonoBehaviour
	{
		[SerializeField] private Image bikePartImage;
		[SerializeField] private TMPro.TextMeshProUGUI bikePartName;
		[SerializeField] private TMPro.TextMeshProUGUI ammountOfParts;
		[SerializeField] private TMPro.TextMeshProUGUI cost;
		[SerializeField] private Button requestButton;
		[SerializeField] private GameObject highlight;

		public void Setup(ClanMarketMakingRequestsController controller, BikePartItem bikePart, BikePartMarketData marketData, bool highlighted)
		{
			gameObject.SetActive(true);
			SpriteLoader.LoadSprite(bikePartImage, bikePart.BundleName, bikePart.ImageName, false, false);
			bikePartName.text = bikePart.Level.ToString() + " lvl";
			ammountOfParts.text = marketData != null ? "x" + marketData.ammountOfBikeParts.ToString() : string.Empty;
			cost.text = marketData != null ? marketData.costInSoftCurrency.ToString() : string.Empty;
			highlight.SetActive(highlighted);
			requestButton.interactable = marketData != null && controller.CanMakeNewRequest;
			requestButton.onClick.RemoveAllListeners();
			requestButton.onClick.AddListener(delegate { controller.MakeRequest(bikePart.ItemName); });
		}
	}
}
