using System.Collections.Generic;
using TdF.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Between two stages: the energy points the competition gives the player's team, shared among its riders; each
/// point gives a rider a tenth of his energy back. A tap on a rider gives him a point, the fill button shares them all.
/// </summary>
public class EnergyFillController : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI pointsLabel;
	[SerializeField] private Button riderPrefab;
	[SerializeField] private RectTransform ridersContainer;
	[SerializeField] private Button fillButton;

	private List<Button> riders = new List<Button>();

	void Awake()
	{
		fillButton.onClick.AddListener(FillAll);
	}

	public void Build(StagesScreen stagesScreen)
	{
		for (int i = 0; i < riders.Count; i++)
		{
			Destroy(riders[i].gameObject);
		}
		riders.Clear();
		CompetitionStateData competition = Competition();
		for (int i = 0; i < competition.PlayerTeam.Cyclists.Count; i++)
		{
			CyclistData cyclist = competition.PlayerTeam.Cyclists[i];
			Button rider = Instantiate(riderPrefab, ridersContainer, false);
			rider.name = "Rider" + (i + 1);
			rider.onClick.AddListener(delegate {
				if (CyclistConditionHandler.AddEnergyForCyclist(cyclist, Competition()))
				{
					Saved();
				}
			});
			riders.Add(rider);
		}
		UpdateCards();
	}

	public void UpdateCards()
	{
		CompetitionStateData competition = Competition();
		pointsLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_ENERGY_POINTS").Replace("{0}", competition.EnergyPointsAvailable.ToString());
		for (int i = 0; i < riders.Count && i < competition.PlayerTeam.Cyclists.Count; i++)
		{
			CyclistData cyclist = competition.PlayerTeam.Cyclists[i];
			riders[i].GetComponentInChildren<TextMeshProUGUI>(true).text = cyclist.Name + " " + Mathf.RoundToInt(cyclist.Energy / 100f) + "%";
			riders[i].interactable = competition.EnergyPointsAvailable > 0 && cyclist.Energy < CyclistData.FULL_ENERGY;
		}
		fillButton.interactable = competition.EnergyPointsAvailable > 0 && competition.IsAnyCyclistNotFullEnergy();
	}

	/// <summary>Gives each rider the points he needs, as far as the points go.</summary>
	private void FillAll()
	{
		CompetitionStateData competition = Competition();
		List<int> points = CyclistConditionHandler.GetListOfEnergyPointsForEachCyclist(competition.PlayerTeam, competition);
		for (int i = 0; i < points.Count; i++)
		{
			for (int p = 0; p < points[i]; p++)
			{
				CyclistConditionHandler.AddEnergyForCyclist(competition.PlayerTeam.Cyclists[i], competition);
			}
		}
		Saved();
	}

	private void Saved()
	{
		UpdateCards();
		Competition().SaveDynamicData();
	}

	private CompetitionStateData Competition()
	{
		return Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
	}
}
