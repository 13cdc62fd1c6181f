using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rival of a head-to-head match beside the player's team.
/// </summary>
public class HeadToHeadScoutingModal : AbstractModalController
{
	[SerializeField] private TextMeshProUGUI playerTeamLabel;
	[SerializeField] private TextMeshProUGUI rivalNameLabel;
	[SerializeField] private TextMeshProUGUI rivalParamsLabel;
	[SerializeField] private Button closeButton;

	void Awake()
	{
		closeButton.onClick.AddListener(delegate { Close(); });
	}

	public void Setup(TeamData team, HeadToHeadRivalData rival)
	{
		playerTeamLabel.text = team != null ? string.Join(", ", team.Cyclists.ConvertAll(c => c.StaticData.Name).ToArray()) : string.Empty;
		rivalNameLabel.text = rival.Name;
		HeadToHeadLeaguesScreen.SetParamsText(rivalParamsLabel, rival.TeamRating, rival.BikeLevel, rival.LeagueInternalName, rival.FansCount);
		ScreenManager.Instance.OpenInteractiveElement(this);
	}
}
