using System.Collections.Generic;
using System.Text;
using TdF.Localization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage's result: its ranking with times (the player's riders marked), who took points at each gate, then,
/// once the race is saved, whether the stage's objective is met and its rewards; Continue goes back to the menu.
/// </summary>
public class IngameResultScreen : MonoBehaviour
{
	private const int SHOWN_RANKS = 10;

	[SerializeField]
	private Text titleLabel;
	[SerializeField]
	private Text rankingLabel;
	[SerializeField]
	private Text pointsLabel;
	[SerializeField]
	private Text objectiveLabel;
	[SerializeField]
	private Text rewardsLabel;
	[SerializeField]
	private Button continueButton;

	void Awake()
	{
		continueButton.onClick.AddListener(delegate { Coroutiner.StartCoroutine(GameplayController.Instance.Adaptee.StageFinishedChangeScene()); });
	}

	public void Show()
	{
		gameObject.SetActive(true);
		continueButton.gameObject.SetActive(false);
		objectiveLabel.text = string.Empty;
		rewardsLabel.text = string.Empty;
		GameplayController controller = GameplayController.Instance;
		EtapeStaticData etape = controller.Map.EtapeData.StaticData;
		titleLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_INGAME_STAGE_RESULTS").Replace("{1}", etape.EtapeNumber.ToString()) + " - " + etape.StartCity + " > " + etape.EndCity;

		EtapeGateData finish = controller.Map.LastGateData;
		StringBuilder ranking = new StringBuilder();
		for (int rank = 0; rank < finish.Ranking.Count; rank++)
		{
			Cyclist cyclist = controller.Cyclists.Find(c => c.AssignedId == finish.Ranking[rank]);
			if (rank < SHOWN_RANKS || cyclist.IsPlayerCyclist)
			{
				string time = rank == 0 ? GameplayUI.FormatTime(finish.CyclistsTime[0]) : "+" + GameplayUI.FormatTime(finish.CyclistsTime[rank] - finish.CyclistsTime[0]);
				ranking.Append((rank + 1) + ". " + (cyclist.IsPlayerCyclist ? "*" : string.Empty) + cyclist.Data.Name + " (" + cyclist.Team.Data.Name + ") " + time + "\n");
			}
		}
		rankingLabel.text = ranking.ToString().TrimEnd();

		StringBuilder points = new StringBuilder();
		foreach (Gate gate in controller.Map.Gates)
		{
			List<string> scorers = new List<string>();
			for (int rank = 1; rank <= gate.Data.Ranking.Count && rank <= 3; rank++)
			{
				int gatePoints = StatisticsHelper.SprintPointForGate(etape, gate.Data.StaticData, rank, controller.CompetitionRawType) + StatisticsHelper.MountainPointForGate(etape, gate.Data.StaticData, rank, controller.CompetitionRawType);
				if (gatePoints > 0)
				{
					Cyclist cyclist = controller.Cyclists.Find(c => c.AssignedId == gate.Data.Ranking[rank - 1]);
					scorers.Add((cyclist.IsPlayerCyclist ? "*" : string.Empty) + cyclist.Data.Name + " " + gatePoints);
				}
			}
			if (scorers.Count > 0)
			{
				points.Append(gate.Data.StaticData.Name + ": " + string.Join(", ", scorers.ToArray()) + "\n");
			}
		}
		pointsLabel.text = points.ToString().TrimEnd();
	}

	/// <summary>The race is saved: the objective and the rewards are shown, and the player may go on.</summary>
	public void ShowContinueButton()
	{
		if (!gameObject.activeSelf)
		{
			Show();
		}
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;
		EtapeStaticData etape = GameplayController.Instance.Map.EtapeData.StaticData;
		CompetitionStateData competition = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition();
		EtapeObjectivesData objective = competition != null ? competition.GetStageObjective(etape.EtapeNumber) : null;
		if (objective != null && !GameplayController.Instance.IsMultiplayer)
		{
			bool met = objective.IsAchieved();
			List<string> values = objective.Objectives.ConvertAll(o => o.Type + " " + o.CurrentValue + "/" + o.TargetValue);
			objectiveLabel.text = localization.GetLocalizedString(met ? "ID_INGAME_OBJECTIVE_MET" : "ID_INGAME_OBJECTIVE_FAILED") + ": " + string.Join(", ", values.ToArray());
			rewardsLabel.text = met ? "+" + etape.ObjectivesStaticData.RewardSoftCurrency + " " + localization.GetLocalizedString("ID_SHOP_SOFT_CURRENCY") + ", +" + etape.ObjectivesStaticData.RewardPlayerExperience + " " + localization.GetLocalizedString("ID_XP_POINTS") : localization.GetLocalizedString("ID_INGAME_NO_REWARD");
		}
		continueButton.gameObject.SetActive(true);
	}
}
