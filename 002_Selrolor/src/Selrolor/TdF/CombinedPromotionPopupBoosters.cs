using System;
using System.Collections.Generic;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>The boosters that an offer gives, one view a kind.</summary>
	public class CombinedPromotionPopupBoosters : MonoBehaviour
	{
		[SerializeField] private List<BoosterViewWithQuantity> boosterViews;
		[SerializeField] private int descriptionParamIndex;

		public void Setup(List<BoosterRewardData> boosters, Action<int, string> fillDescriptionParam)
		{
			int count = 0;
			for (int i = 0; i < boosterViews.Count; i++)
			{
				boosterViews[i].Setup(i < boosters.Count ? boosters[i].Quantity : 0, i < boosters.Count ? boosters[i].BoosterType : BoosterType.NONE);
				count += i < boosters.Count ? boosters[i].Quantity : 0;
			}
			if (fillDescriptionParam != null)
				fillDescriptionParam(descriptionParamIndex, count.ToString());
		}
	}
}
