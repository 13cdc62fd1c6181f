using System;
using TMPro;
using TdF.ResourcesManagement;
using UnityEngine;
using UnityEngine.UI;
using TdF.Localization;

namespace Selrolor.TdF {
	/// <summary>
	/// This is the final screen of Pack Event mode, besides a congratulations message with localized event name, it shows the won pack
	/// and claim rewards button. On press, Game Data Manager is called to claim pack event rewards. If end point call succeeds,
	/// the callback given to Setup is called.
	/// </summary>
	public class PackEventRewardsScreen : MonoBehaviour {

		[SerializeField]
		private PackEventPackView packView;
		[SerializeField]
		private GameObject claimButton;
		[SerializeField]
		private TextMeshProUGUI textLabel;

		private Action<bool> rewardsClaimedCallback;
		private bool nameInitialized;
		private bool claimingRewardsInProgress;
		private ShopPackItem wonPack;
		private PackOpenModalController _packOpenModal;

		/// <summary>
		/// Resolved lazily. It stays null, and is looked up again on each access, until
		/// ModalManager exists and returns the modal.
		/// </summary>
		private PackOpenModalController packOpenModal {
			get {
				if( _packOpenModal == null && ModalManager.Instance != null ) {
					_packOpenModal = ModalManager.Instance.GetModal<PackOpenModalController>( "PackOpenModal" );
				}
				return _packOpenModal;
			}
		}

		public void Setup( Action<bool> _rewardsClaimedCallback, ShopPackItem _wonPack, PackEventStaticData _staticData ) {
			rewardsClaimedCallback = _rewardsClaimedCallback;
			wonPack = _wonPack;
			// Setup resets the claim state, so the screen can be reused for a later event.
			claimButton.gameObject.SetActive( true );
			nameInitialized = false;
			claimingRewardsInProgress = false;

			// wonPack may be null; the view then receives null name ids.
			packView.Setup( wonPack?.NameLocId, wonPack?.NameLocId, "iap-packs-gfx", 0, true, false, 100f, 100f );

			if( _staticData != null ) {
				textLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedString( "ID_CONGRATULATIONS_PACK_EVENT" ).Replace( "{1}", "<color=#314A5CFF>" + _staticData.EventNameLocalized + "</color>" );
			} else {
				textLabel.text = String.Empty;
			}
		}

		public void ClaimRewards() {
			// Blocks repeated taps while a backend claim is pending.
			if( !claimingRewardsInProgress ) {
				Singleton<SoundManager>.Instance.PlaySound( "CLAIM_REWARD", false );
				claimButton.gameObject.SetActive( false );
				claimingRewardsInProgress = true;

				//Call backend to claim rewards. If ok, the rewards claimed callback is called
				Singleton<GameDataManager>.Instance.MultiplayerStateData.ClaimPackEventsRewardsAndFinish( success => {
					// On success the flag stays set and the button stays hidden, so no second
					// claim can start until Setup runs again.
					if( success ) {
						if( rewardsClaimedCallback != null ) {
							rewardsClaimedCallback( success );
						}
					} else {
						//Error processing claim
						//Allow the player to retry
						claimingRewardsInProgress = false;
						claimButton.gameObject.SetActive( true );
					}
				}, packOpenModal );
			}
		}
	}
}
