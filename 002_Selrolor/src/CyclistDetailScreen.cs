using System.Collections.Generic;
using System.Linq;
using TdF.Localization;
using TMPro;
using UnityEngine;

/// <summary>A rider's details: his card, skills with training, bike, and his statistics from the statistics file.</summary>
public class CyclistDetailScreen : AbstractScreen
{
	public enum DetailContent
	{
		ATTRIBUTE,
		BIKE
	}

	[SerializeField] private CyclistCardView cyclistCard;
	[SerializeField] private TextMeshProUGUI skillsLabel;
	[SerializeField] private TextMeshProUGUI bikeLabel;
	[SerializeField] private TextMeshProUGUI statisticsLabel;

	public void Setup(CyclistData cyclist, Dictionary<string, object> statistics, DetailContent content)
	{
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;
		cyclistCard.noButton = true;
		cyclistCard.IsForBike = content == DetailContent.BIKE;
		cyclistCard.buildCard(cyclist);
		skillsLabel.text = localization.GetLocalizedString(Helpers.GetCyclistSkillName(SkillSetSubType.FLAT_EASE)) + " " + Mathf.RoundToInt(cyclist.StatFlatEaseWithTraining)
			+ ", " + localization.GetLocalizedString(Helpers.GetCyclistSkillName(SkillSetSubType.MOUNTAIN_EASE)) + " " + Mathf.RoundToInt(cyclist.StatMountainEaseWithTraining);
		BikeData bike = cyclist.BikeData;
		bikeLabel.text = string.Join(", ", System.Enum.GetValues(typeof(BikeParamType)).Cast<BikeParamType>()
			.Select(p => localization.GetLocalizedString(Helpers.GetBikeParamName(p)) + " " + Helpers.GeBikeParamWithMechanic(bike, p).ToString("0.")).ToArray());
		bikeLabel.gameObject.SetActive(content == DetailContent.BIKE);
		skillsLabel.gameObject.SetActive(content == DetailContent.ATTRIBUTE);
		statisticsLabel.text = statistics == null ? string.Empty
			: string.Join(", ", statistics.Where(s => s.Key != "CyclistId").Select(s => s.Key + " " + s.Value).ToArray());
	}
}
