using System;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>The bike parts that an offer gives, as one count.</summary>
	public class CombinedPromotionPopupBikeSingle : MonoBehaviour
	{
		[SerializeField] private BikePartRewardView bikePartView;
		[SerializeField] private int descriptionParamIndex;

		public void Setup(PromotionData data, Action<int, string> fillDescriptionParam, bool additional)
		{
			int count = 0;
			foreach (global::TdF.ResourcesManagement.BikePartItemReward reward in additional ? data.AdditionalBikePartsSpecialData : data.BikePartsSpecialData)
				count += reward.Quantity;
			bikePartView.SetData(BikePartType.FRAME, (uint)count, true, true);
			if (fillDescriptionParam != null)
				fillDescriptionParam(descriptionParamIndex, count.ToString());
		}
	}
}
