using System;
using System.Collections.Generic;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>The bike parts that an offer gives, one view a part.</summary>
	public class CombinedPromotionPopupBike : MonoBehaviour
	{
		[SerializeField] private List<BikePartRewardView> bikePartViews;
		[SerializeField] private int descriptionParamIndex;

		public void Setup(PromotionData data, Action<int, string> fillDescriptionParam, bool additional)
		{
			List<global::TdF.ResourcesManagement.BikePartItemReward> parts = additional ? data.AdditionalBikePartsSpecialData : data.BikePartsSpecialData;
			int count = 0;
			for (int i = 0; i < bikePartViews.Count; i++)
			{
				bikePartViews[i].SetActive(i < parts.Count);
				if (i < parts.Count)
				{
					bikePartViews[i].SetData(parts[i].Item.Type, (uint)parts[i].Quantity);
					count += parts[i].Quantity;
				}
			}
			if (fillDescriptionParam != null)
				fillDescriptionParam(descriptionParamIndex, count.ToString());
		}
	}
}
