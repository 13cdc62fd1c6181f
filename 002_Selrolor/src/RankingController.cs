using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The competition's general classification: its riders by total time with the gap to the leader, and their
/// sprint and mountain points.
/// </summary>
public class RankingController : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI rowPrefab;
	[SerializeField] private RectTransform rowsContainer;

	private List<GameObject> rows = new List<GameObject>();

	public void Build(bool playerTeamOnly)
	{
		for (int i = 0; i < rows.Count; i++)
		{
			Destroy(rows[i]);
		}
		rows.Clear();
		List<CyclistData> ranking = Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().TourCyclists.OrderBy(c => c.TotalTime).ToList();
		for (int i = 0; i < ranking.Count; i++)
		{
			CyclistData cyclist = ranking[i];
			if (!playerTeamOnly || cyclist.TeamData.IsPlayerTeam)
			{
				TextMeshProUGUI row = Instantiate(rowPrefab, rowsContainer, false);
				row.text = (i + 1) + ". " + RiderName(cyclist) + "  " + (i == 0 ? FormatTime(cyclist.TotalTime) : "+" + FormatTime(cyclist.TotalTime - ranking[0].TotalTime))
					+ "  S " + cyclist.SprintPoints + "  M " + cyclist.MountainPoints;
				rows.Add(row.gameObject);
			}
		}
	}

	public static string RiderName(CyclistData cyclist)
	{
		return cyclist.StaticData.Name + " (" + (cyclist.TeamData.StaticData != null ? cyclist.TeamData.StaticData.Name : Singleton<TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_YOUR_TEAM")) + ")";
	}

	public static string FormatTime(float seconds)
	{
		System.TimeSpan time = System.TimeSpan.FromSeconds(Mathf.RoundToInt(seconds));
		return (int)time.TotalHours + time.ToString(@"\:mm\:ss");
	}
}
