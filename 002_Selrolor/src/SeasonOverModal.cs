/*
 * Season-end modal: on enable it fills its labels with localized text for the season that just
 * ended, which is the current number minus one, and the overall career progression. Setup stores a
 * callback, opens the modal and clears the profile's flag for showing this popup. CustomConfirm
 * runs the base confirm and then the stored callback. Leaving through TransitionOut only disables
 * it.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Selrolor.Belvinia.Entities;
using Selrolor.TdF;
using TdF.Localization;
using TdF.Player;
using UIManager;
using UnityEngine;
using UnityEngine.UI;

public class SeasonOverModal : AbstractModalController {
	public TMPro.TextMeshProUGUI TitleLabel;
	public TMPro.TextMeshProUGUI DescriptionLabel;
    public TMPro.TextMeshProUGUI ButtonLabel;

	private Action callback;

	void OnEnable()
	{
		TitleLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_NEW_SEASON_POPUP_TITLE").Replace("{0}", (Singleton<PlayerProfile>.Instance.GetSeasonNumber() - 1).ToString());
		// Progression is printed to one decimal, for example 42.37 becomes 42.4 for {0}; in season
		// 5, {1} becomes 4.
		DescriptionLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_NEW_SEASON_POPUP_DESCRIPTION").Replace("{0}", Singleton<GameDataManager>.Instance.CareerStateData.GetOverallProgressionPercentage().ToString("0.0")).Replace("{1}", (Singleton<PlayerProfile>.Instance.GetSeasonNumber() - 1).ToString());
        ButtonLabel.text  = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_NEW_SEASON_POPUP_BUTTON_CONFIRM");
    }

    public void Setup(Action _callback) {

		callback = _callback;
		Open();
		// The flag is cleared right after opening, whether or not the player confirms.
		Singleton<PlayerProfile>.Instance.ShowSeasonEndPopup = false;
    }

	public void CustomConfirm()
	{
		onConfirm();
		if (callback != null)
			callback ();
	}

	public override void TransitionOut (UIManager.IInteractiveElement _nextScreen = null, System.Collections.Generic.List<Action> callbacks = null)
	{
		Disable ();
	}
}
