using System.Collections.Generic;
using TdF.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player to confirm the team he enters in the competition, or tells him why it may not ride it
/// (riders of a league the competition does not accept, riders busy in another tour, a locked team set).
/// </summary>
public class ConfirmTeamModal : AbstractModalController
{
	[SerializeField] private TextMeshProUGUI titleLabel;
	[SerializeField] private TextMeshProUGUI descriptionLabel;
	[SerializeField] private Button confirmButton;
	[SerializeField] private Button closeButton;
	[SerializeField] private GameObject acceptedLeagues;
	[SerializeField] private GameObject bronzeAccepted;
	[SerializeField] private GameObject silverAccepted;
	[SerializeField] private GameObject goldAccepted;

	void Awake()
	{
		confirmButton.onClick.AddListener(onConfirm);
		closeButton.onClick.AddListener(delegate { Close(); });
	}

	public void setAccepteds(List<LeagueCategory> accepted)
	{
		bool any = accepted.Contains(LeagueCategory.ANY);
		bronzeAccepted.SetActive(any || accepted.Contains(LeagueCategory.BRONZE));
		silverAccepted.SetActive(any || accepted.Contains(LeagueCategory.SILVER));
		goldAccepted.SetActive(any || accepted.Contains(LeagueCategory.GOLD));
	}

	public void SetCorrect()
	{
		Set("ID_CONFIRM_TEAM_TITLE", "ID_CONFIRM_TEAM_DESCRIPTION", true);
	}

	public void SetWrong()
	{
		Set("ID_WRONG_TEAM_TITLE", "ID_WRONG_TEAM_DESCRIPTION", false);
	}

	private void Set(string titleId, string descriptionId, bool correct)
	{
		LocalizationManager localization = Singleton<LocalizationManager>.Instance;
		titleLabel.text = localization.GetLocalizedString(titleId);
		descriptionLabel.text = localization.GetLocalizedString(descriptionId);
		confirmButton.gameObject.SetActive(correct);
		acceptedLeagues.SetActive(!correct);
	}
}
