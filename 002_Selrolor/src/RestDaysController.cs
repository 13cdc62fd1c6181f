using TdF.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A rest day after a stage, on the stage screen: while it is on, the player may replace riders of his team in the
/// competition (as many times as it allows); confirming ends it.
/// </summary>
public class RestDaysController : MonoBehaviour
{
	public EtapeStaticData EtapeStaticData;
	public TeamController TeamController;
	public Button ConfirmButton;
	[SerializeField] private TextMeshProUGUI titleLabel;
	[SerializeField] private TextMeshProUGUI replacementsLabel;
	[SerializeField] private GameObject notAvailablePanel;
	[SerializeField] private GameObject changesMadeMark;

	public void SetAvaliableState(int stageNumber)
	{
		titleLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_REST_DAY_AFTER_STAGE").Replace("{0}", stageNumber.ToString());
		notAvailablePanel.SetActive(false);
		changesMadeMark.SetActive(false);
		ConfirmButton.interactable = true;
	}

	public void SetNotAvaliableState()
	{
		titleLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_REST_DAY_AFTER_STAGE").Replace("{0}", EtapeStaticData.EtapeNumber.ToString());
		notAvailablePanel.SetActive(true);
		changesMadeMark.SetActive(false);
	}

	/// <summary>Shows how many riders the player may still replace.</summary>
	public void UpdatePoints()
	{
		replacementsLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_REPLACEMENTS_LEFT")
			.Replace("{0}", Singleton<GameDataManager>.Instance.CareerStateData.GetSelectedCompetition().ReplacementsLeft.ToString());
	}

	public void ChangesMade()
	{
		changesMadeMark.SetActive(ConfirmButton.interactable);
	}

	/// <summary>The rest day is over: its team can no longer be changed.</summary>
	public void DisableRestDays()
	{
		ConfirmButton.interactable = false;
		changesMadeMark.SetActive(false);
		TeamController.blockListeners = true;
	}
}
