/*
 * Drives the start screen of a pack event. Setup fills the name, description, logo, stamina cost
 * and packs view from the given event data. While the screen updates, a one-second unscaled timer
 * refreshes the time-left label. Once no time remains, the timer invokes the rewards-screen
 * delegate instead. LetsButtonTapped checks tour tickets against the current event's stamina cost.
 * It then either launches the stage and loads the gameplay scene or opens the not-enough-stamina
 * modal.
 */
using System;
using TMPro;
using FenvaLin.ResourcesManagement.Loading;
using TdF.Resources.Loading;
using UnityEngine;
using UnityEngine.UI;
using Selrolor.Resources;

namespace Selrolor.TdF {
	/// <summary>
	/// Start screen for Pack Events, contains the number of packs to win at the event and the time left to the event ends,
	/// it also has a Let's Button to engage player doing the race to get some packs.
	/// </summary>
	public class PackEventStartScreen : MonoBehaviour {

		[SerializeField]
		private GameObject packsViewPrefab;
		[SerializeField]
		private Transform packsViewInstantiationParent;
		[SerializeField]
		private TextMeshProUGUI eventNameLabel;
		[SerializeField]
		private TextMeshProUGUI eventDescriptionLabel;
		[SerializeField]
		private TextMeshProUGUI timeLeftLabel;
		[SerializeField]
		private Image logo;
		[SerializeField]
		private TextMeshProUGUI staminaCostLabel;

		private PackEventPacksView packView;
		private PackEventData packEventData;
		private float updateTimer;
		private Action changeToRewardsScreenDelegate;

		void Update() {
			UpdateTimeLeft();
		}

		public void Setup( PackEventData _packEventData, Action _changeToRewardsScreenDelegate ) {
			// The packs view is instantiated only once and reused on later Setup calls.
			if( packView == null ) {
				GameObject packsViewObject = Instantiate( packsViewPrefab, packsViewInstantiationParent );
				packView = packsViewObject.GetComponent<PackEventPacksView>();
			}
			packEventData = _packEventData;
			changeToRewardsScreenDelegate = _changeToRewardsScreenDelegate;

			if( packEventData != null ) {
				eventNameLabel.text = packEventData.StaticData.EventNameLocalized;
				eventDescriptionLabel.text = Singleton<global::TdF.Localization.LocalizationManager>.Instance.GetLocalizedString( "ID_PACK_EVENT_DESCRIPTION" );

				packView.Setup( packEventData.StaticData, packEventData.CurrentScore );

				// A logo name of "0" hides the logo instead of loading a sprite.
				if( packEventData.StaticData.LogoName.Equals( "0" ) ) {
					logo.gameObject.SetActive( false );
				} else {
					logo.gameObject.SetActive( true );
					SpriteLoader.LoadSprite( logo, "logos-default-gfx", packEventData.StaticData.LogoName, false, false );
				}

				staminaCostLabel.text = packEventData.StaticData.StaminaCost.ToString();
				UpdateTimeLeft();
			} else {
				Debug.LogError( "PackEventStartScreen::Setup - packEventData is null!" );
			}
		}

		private void UpdateTimeLeft() {
			updateTimer -= Time.unscaledDeltaTime;
			// The timer starts at 0, so the first call refreshes at once. Adding 1 keeps a
			// one-second cadence: 0.3 minus a 0.5 delta gives -0.2, which becomes 0.8.
			if( updateTimer <= 0 ) {
				updateTimer += 1;

				TimeSpan timeLeft = Singleton<GameDataManager>.Instance.MultiplayerStateData.GetPackEventTimeLeft();
				if( timeLeft.TotalSeconds > 0 ) {
					timeLeftLabel.text = Helpers.GetTimeLeftString( timeLeft );
				} else {
					// While the event has expired, this runs again on each one-second tick for as
					// long as the component updates.
					if( changeToRewardsScreenDelegate != null ) {
						changeToRewardsScreenDelegate();
					}
				}
			}
		}

		public void LetsButtonTapped() {
			Singleton<SoundManager>.Instance.PlaySound( "MENU_SELECT", false );

			// Initialize GD inside current GC
			Singleton<GameDataManager>.Instance.CareerStateData.InitInside();

			// Load race scene
			int staminaCost = ( ( Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentPackEventData != null ) && ( Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentPackEventData.StaticData != null ) ) ? Singleton<GameDataManager>.Instance.MultiplayerStateData.CurrentPackEventData.StaticData.StaminaCost : 1;
			// The cost comes from the manager's current pack event and falls back to 1 when that
			// event or its static data is missing.
			if( Singleton<GameDataManager>.Instance.PlayerStateData.TourTickets >= staminaCost ) {
				Singleton<GameDataManager>.Instance.MultiplayerStateData.LaunchPackEventStage();
				SceneRedirector.LoadScene( "Gameplay", "gameplay-scene" );
			} else {
				ScreenManager.Instance.NotEnoughStaminaModal.SetModalType();
				// An empty confirm callback means confirming only closes the modal.
				ScreenManager.Instance.NotEnoughStaminaModal.confirmCallback = delegate {
				};
				ScreenManager.Instance.OpenInteractiveElement( ScreenManager.Instance.NotEnoughStaminaModal );
			}
		}
	}
}
