using System.Collections.Generic;
using TdF.Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// A stage's objective on its card: what the player's riders must do, and once the stage is ridden, what they did.
/// </summary>
public class SingleObjectiveController : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI objectiveLabel;

	public void drawStageObjective(EtapeObjectivesStaticData objectives, EtapeObjectivesData progress, CompetitionType competitionType, bool stagePlayed)
	{
		List<string> lines = new List<string>();
		AddLine(lines, "ID_OBJECTIVE_BE_TOP_X", objectives.BeTopX, progress, stagePlayed, CareerObjectiveType.BE_TOP_1_STAGE_RANKING, CareerObjectiveType.BE_TOP_X_STAGE_RANKING);
		AddLine(lines, "ID_OBJECTIVE_SPRINT_POINTS", objectives.SprintPointsToGather, progress, stagePlayed, CareerObjectiveType.SPRINT_POINTS, CareerObjectiveType.SPRINT_POINTS);
		AddLine(lines, "ID_OBJECTIVE_MOUNTAIN_POINTS", objectives.MountainPointsToGather, progress, stagePlayed, CareerObjectiveType.MOUNTAIN_POINTS, CareerObjectiveType.MOUNTAIN_POINTS);
		objectiveLabel.text = string.Join("\n", lines.ToArray());
	}

	private void AddLine(List<string> lines, string textId, int target, EtapeObjectivesData progress, bool stagePlayed, CareerObjectiveType type, CareerObjectiveType otherType)
	{
		if (target <= 0)
		{
			return;
		}
		string line = Singleton<LocalizationManager>.Instance.GetLocalizedString(textId).Replace("{0}", target.ToString());
		CompetitionObjectivesSingleData done = stagePlayed && progress != null ? progress.Objectives.Find(o => o.Type == type || o.Type == otherType) : null;
		if (done != null)
		{
			line += " (" + done.CurrentValue + ")";
		}
		lines.Add(line);
	}
}
