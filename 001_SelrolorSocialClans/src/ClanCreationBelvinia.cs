/*
 * Creates a clan for the current player in three asynchronous steps. It first makes sure the
 * player profile is loaded, then fetches the profile ID, then starts the coroutine that sends the
 * creation request to the backend. The requested info and the callback are held in fields across
 * these steps, so a second call before the first finishes replaces them. Failures show a localized
 * popup, and a name-conflict message gets its own text.
 */
using Zenject;
using System;
using Selrolor.Belvinia.Services;
using FullSerializer;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
namespace Selrolor.Social.Clans {
	public class ClanCreationBelvinia : IClanCreateService {
		[Inject]
		private Selrolor.UI.IPopup Popup { get; set; }
		[Inject]
		private ILocalizationService LocalizationService { get; set; }
		[Inject]
		private ICurrentPlayerInfoGetter PlayerInfoGetter { get; set; }

		private Action<string> onCreationReceivedFromBelvinia;
		private ClanBasicInfo clanInfo;
		public void TryToCreateAClan (ClanBasicInfo _clanInfo, Action<string> _onCreationRequestCallback) {
			this.onCreationReceivedFromBelvinia = _onCreationRequestCallback;
			this.clanInfo = _clanInfo;
			if (this.PlayerInfoGetter.IsPlayerProfileReady ()) {
				this.OnPlayerProfileLoaded ();
			} else {
				this.PlayerInfoGetter.LoadPlayerProfile (this.OnPlayerProfileLoaded);
			}
		}

		private void OnPlayerProfileLoaded (){
			this.PlayerInfoGetter.GetCurrentPlayerProfileID ((string _playerID, bool _isSuccesful) => {
				// If the profile ID can't be fetched, the creation callback is never called.
				if (!_isSuccesful) {
					this.Popup.ShowAndLogError (this.LocalizationService.GetTranslationByKey(ClanServicesErrorCodes.ERROR_CONNECTION));
					return;
				}
				MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine (
					MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.CreateClan (_playerID, this.clanInfo, this.OnClanCreationReceivedFromBelvinia)
				);	
			});
		}

		private void OnClanCreationReceivedFromBelvinia (string _clanID, bool _isSuccessful, string errorMessage = null){
			if (!_isSuccessful) {
				// The duplicate case is recognised only by this exact server message text; any
				// other message gets the generic creation error.
				if (!string.IsNullOrEmpty(errorMessage) && errorMessage.Equals("name Clan with provided name already exists")) {
					this.Popup.ShowAndLogError (this.LocalizationService.GetTranslationByKey(ClanServicesErrorCodes.ERROR_CLAN_CREATE_DUPLICATE));	
				} else {
					this.Popup.ShowAndLogError (this.LocalizationService.GetTranslationByKey(ClanServicesErrorCodes.ERROR_CLAN_CREATE));
				}
			}
			// Runs on failure too, passing whatever clan ID the handler returned.
			if (this.onCreationReceivedFromBelvinia != null){
				onCreationReceivedFromBelvinia.Invoke(_clanID);
			}
		}

	}
}
