using System;
using TMPro;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>The rider that an offer gives: its name.</summary>
	public class CombinedPromotionPopupCyclistSimple : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI nameLabel;
		[SerializeField] private int descriptionParamIndex;

		public void Setup(PromotionData data, Action<int, string> fillDescriptionParam)
		{
			CyclistStaticData cyclist = GameDataManager.Instance.CyclistsStaticDataList.Find(c => c.CyclistId == data.CyclistIdDataToGive);
			nameLabel.text = cyclist != null ? cyclist.Name : string.Empty;
			if (fillDescriptionParam != null)
				fillDescriptionParam(descriptionParamIndex, nameLabel.text);
		}
	}
}
