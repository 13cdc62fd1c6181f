using FenvaLin.ResourcesManagement.Loading;
using TdF.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Selrolor.TdF
{
	/// <summary>A pack of a pack event: its name and picture, and the points it needs (locked until they are reached).</summary>
	public class PackEventPackView : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI nameLabel;
		[SerializeField]
		private TextMeshProUGUI scoreLabel;
		[SerializeField]
		private Image packImage;
		[SerializeField]
		private GameObject lockedState;

		public void Setup(string nameLocId, string imageName, string bundleName, int scoreNeeded, bool reached, bool showScore, float imageWidth, float imageHeight)
		{
			nameLabel.text = nameLocId != null ? Singleton<LocalizationManager>.Instance.GetLocalizedString(nameLocId) : string.Empty;
			scoreLabel.gameObject.SetActive(showScore);
			scoreLabel.text = scoreNeeded + " " + Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_RANKINGS_POINTS");
			lockedState.SetActive(!reached);
			packImage.rectTransform.sizeDelta = new Vector2(imageWidth, imageHeight);
			if (imageName != null)
				SpriteLoader.LoadSprite(packImage, bundleName, imageName, false, true);
		}
	}
}
