using System;
using TMPro;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>The shop pack that an offer gives.</summary>
	public class CombinedPromotionPopupPack : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI nameLabel;
		[SerializeField] private int descriptionParamIndex;

		public void Setup(PromotionData data, Action<int, string> fillDescriptionParam)
		{
			nameLabel.text = global::TdF.Localization.LocalizationManager.Instance.GetLocalizedString("ID_PROMOTION_PACK");
			if (fillDescriptionParam != null)
				fillDescriptionParam(descriptionParamIndex, nameLabel.text);
		}
	}
}
