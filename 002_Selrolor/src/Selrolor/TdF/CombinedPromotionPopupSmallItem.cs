using System;
using TMPro;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>An amount that an offer gives (coins, cash, stamina, spin tokens); it fills its parameter of the offer's description.</summary>
	public class CombinedPromotionPopupSmallItem : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI amountLabel;
		[SerializeField] private int descriptionParamIndex;

		public void Setup(int amount, Action<int, string> fillDescriptionParam)
		{
			amountLabel.text = "x" + amount;
			if (fillDescriptionParam != null)
				fillDescriptionParam(descriptionParamIndex, amount.ToString());
		}
	}
}
