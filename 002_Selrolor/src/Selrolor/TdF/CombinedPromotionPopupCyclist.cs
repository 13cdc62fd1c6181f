using System;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>The rider that an offer gives, as his card, at the training level he comes with.</summary>
	public class CombinedPromotionPopupCyclist : MonoBehaviour
	{
		[SerializeField] private GameObject cyclistCardPrefab;
		[SerializeField] private int descriptionParamIndex;

		private CyclistCardView card;

		public void Setup(PromotionData data, Action<int, string> fillDescriptionParam, bool withTraining)
		{
			CyclistStaticData cyclist = GameDataManager.Instance.CyclistsStaticDataList.Find(c => c.CyclistId == data.CyclistIdDataToGive);
			if (card != null)
				Destroy(card.gameObject);
			card = CombinedPromotionInShop.SetupCyclistCardWithSpecificTrainingLevel(cyclistCardPrefab, gameObject, new CyclistData(cyclist, null), withTraining ? data.CyclistTrainingData : 0);
			if (fillDescriptionParam != null)
				fillDescriptionParam(descriptionParamIndex, cyclist.Name);
		}
	}
}
