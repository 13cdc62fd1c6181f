/*
 * Fetches clan info without members and keeps the last result as a one-entry cache keyed by clan
 * ID. While a fetch is in flight, callers asking for the same clan queue on a shared delegate,
 * which is invoked once and cleared when the result arrives. Callers asking for a different clan
 * get their own fetch, and its result is not cached.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Selrolor.Social.Clans
{
	public class ClanInfoGetterBelvinia : IClanInfoGetter
	{
		[Inject]
		private Selrolor.UI.IPopup Popup { get; set; }
		[Inject]
		private ILocalizationService LocalizationService{ get; set; }

		private System.Action<ClanInfo> onClanInfoReceived;
		private ClanInfo clanInfo;
		private  bool isClanInfoBeingRetrieved;
		private string retrievingClanID;

		public void GetClanInfo (string _clanID, System.Action<ClanInfo> _onClanInfoReceived)
		{
			if (clanInfo != null && clanInfo.ClanID == _clanID) {
				_onClanInfoReceived.Invoke (clanInfo);
				return;
			}
			DebugClans.Log(DebugTopic.CACHING, "The clan info is being LOADED AGAIN!");
			// A different clan requested while one is loading gets a separate fetch; its result
			// goes only to this caller and is not cached.
			if (isClanInfoBeingRetrieved && retrievingClanID != _clanID) {
				MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine (
					MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.GetClanInfo_NoMembers (_clanID, (_info, _ok) => {
						if (!_ok) {
							this.Popup.ShowAndLogError (this.LocalizationService.GetTranslationByKey (ClanServicesErrorCodes.ERROR_CONNECTION));
						}
						_onClanInfoReceived.Invoke (_info);
					}, null)
				);
				return;
			}
			// For the clan already loading, no new request starts; the callback just joins the
			// queue below.
			if (!isClanInfoBeingRetrieved) {
				MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine (
					MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.GetClanInfo_NoMembers (_clanID, OnClanInfoReceivedFromBelvinia, null)
				);	
				isClanInfoBeingRetrieved = true;
				retrievingClanID = _clanID;
			}
			onClanInfoReceived += _onClanInfoReceived;
		}

		private void OnClanInfoReceivedFromBelvinia (ClanInfo _clanInfo, bool _isSuccesful){
			if (!_isSuccesful) {
				this.Popup.ShowAndLogError (this.LocalizationService.GetTranslationByKey (ClanServicesErrorCodes.ERROR_CONNECTION));
			}
			if (this.onClanInfoReceived != null) {
				this.onClanInfoReceived.Invoke (_clanInfo);
				
			}
			// The result is cached even when the fetch failed, then the in-flight state and queue
			// are reset for the next request.
			clanInfo = _clanInfo;
			isClanInfoBeingRetrieved = false;
			onClanInfoReceived = null;
		}

		public void CacheClanInfo(ClanInfo _clanInfo){
			this.clanInfo = _clanInfo;
		}

		public void ClearCacheClanInfo(){
			this.clanInfo = null;
		}

		/// <summary>
		/// Not cached; each call starts a fresh member request.
		/// </summary>
		public void GetClanMembers (string _clanID, System.Action<List<ClanMemberInfo>, bool> _onMembersReceived){
			MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine
			(
				MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.GetClanMembers(_clanID, _onMembersReceived, new List<Selrolor.Belvinia.Entities.Profile>(), new List<string>())
			);
		}
	}
}
