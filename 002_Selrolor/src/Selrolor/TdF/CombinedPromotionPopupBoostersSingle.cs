using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>The boosters that an offer gives, as one count.</summary>
	public class CombinedPromotionPopupBoostersSingle : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI amountLabel;
		[SerializeField] private int descriptionParamIndex;

		public void Setup(List<BoosterRewardData> boosters, Action<int, string> fillDescriptionParam)
		{
			int count = 0;
			foreach (BoosterRewardData booster in boosters)
				count += booster.Quantity;
			amountLabel.text = "x" + count;
			if (fillDescriptionParam != null)
				fillDescriptionParam(descriptionParamIndex, count.ToString());
		}
	}
}
