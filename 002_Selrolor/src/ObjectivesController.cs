using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage screen's page of the competition's objectives: the competition and each objective with the
/// player's progress. It also rates a team's value against the one a competition recommends.
/// </summary>
public class ObjectivesController : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI competitionLabel;
	[SerializeField] private TextMeshProUGUI objectiveRowPrefab;
	[SerializeField] private RectTransform objectivesContainer;
	[SerializeField] private Button backButton;
	[SerializeField] private GameObject tutorialGlow;

	private List<GameObject> rows = new List<GameObject>();

	public bool TutorialEnabled
	{
		set { tutorialGlow.SetActive(value); }
	}

	public void setStateData(CompetitionStateData competition)
	{
		competitionLabel.text = competition.StaticData.Name;
		for (int i = 0; i < rows.Count; i++)
		{
			Destroy(rows[i]);
		}
		rows.Clear();
		foreach (CompetitionObjectivesSingleData objective in competition.Objectives.Objectives)
		{
			TextMeshProUGUI row = Instantiate(objectiveRowPrefab, objectivesContainer, false);
			row.text = objective.Type + " " + objective.CurrentValue + "/" + objective.TargetValue;
			rows.Add(row.gameObject);
		}
	}

	public void ShowBackButton(bool show)
	{
		backButton.gameObject.SetActive(show);
	}

	/// <summary>0 when the value reaches the recommended one, 1 when it is within a fifth of it, 2 below.</summary>
	public static int GetRecommentedValueColor(int value, int recommended)
	{
		if (value >= recommended)
		{
			return 0;
		}
		return value * 5 >= recommended * 4 ? 1 : 2;
	}

	public static Color GetRecommentedValueColor(int colorIndex, List<Color> colors)
	{
		return colorIndex < colors.Count ? colors[colorIndex] : Color.white;
	}
}
