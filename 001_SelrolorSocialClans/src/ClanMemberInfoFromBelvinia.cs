/*
 * Looks up a profile's clan membership by loading the member list of that profile's clan and
 * searching it. Only one load runs at a time, and GetClanID and GetMemberInfo callers whose
 * profile is not in the cached list queue on delegates. When a load finishes, its list replaces
 * the cache. A queued caller whose profile differs from the loaded one then retries, which may
 * start the next load.
 */
using System.Collections.Generic;
using UnityStandardAssets.CrossPlatformInput;
using Selrolor.Belvinia.Entities;
using Selrolor.UI;
using Zenject;
using System;

namespace Selrolor.Social.Clans{
	public class ClanMemberInfoFromBelvinia : IClanMemberInfoGetter {
		[Inject]
		private Selrolor.UI.IPopup Popup { get; set; }
		[Inject]
		private ILocalizationService LocalizationService { get; set; }

		private string currentClanID = string.Empty;
		private List<ClanMemberInfo> clanMembers = new List<ClanMemberInfo>();
		private bool isClanMembersInfoBeingRetrieved;
		private Action<string, bool> onClanIDReceived;
		private Action<ClanMemberInfo> onMemberInfoReceived;
		private string loadedProfileID = string.Empty;


		private void LoadMemberInfoFromBelvinia (string _profileID){
			// A request for another profile while one is loading starts nothing here; its caller
			// retries when the current load completes.
			if (!this.isClanMembersInfoBeingRetrieved) {
				MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine (
					MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.GetPlayerClanMembersInfoFromBelvinia (_profileID, OnPlayerInfoFromBelvinia, new List<Profile>(), new List<string>() )
				);	
				this.isClanMembersInfoBeingRetrieved = true;
			}	
		}

		private void OnPlayerInfoFromBelvinia (string _profileID, List<ClanMemberInfo> _clanMembers, bool _isSuccessful){
			if (!_isSuccessful) {
				this.Popup.ShowAndLogError (this.LocalizationService.GetTranslationByKey (ClanServicesErrorCodes.ERROR_CLAN_ID));
			}
			// Replaces the cache even on failure.
			this.clanMembers = _clanMembers;
			ClanMemberInfo _memberInfo = GetInfo ( _profileID);
			this.currentClanID = _memberInfo != null ? _memberInfo.ClanID : string.Empty;
			string _clanID = this.currentClanID;
			// Callbacks are snapshotted, and the fields and flag cleared, before invoking. This
			// lets a retrying callback register again and start a new load without being wiped
			// afterward.
			Action<string, bool> _onClanIDReceived = this.onClanIDReceived;
			Action<ClanMemberInfo> _onMemberInfoReceived = this.onMemberInfoReceived;
			this.onClanIDReceived = null;
			this.onMemberInfoReceived = null;
			this.isClanMembersInfoBeingRetrieved = false;
			this.loadedProfileID = _profileID;
			if (_onClanIDReceived != null) {
				_onClanIDReceived.Invoke (_clanID, _isSuccessful);
			}
			if (_onMemberInfoReceived != null) {
				_onMemberInfoReceived.Invoke (_memberInfo);
			}
		}



		public void GetClanID (string _profileID, Action<string, bool> _onClanIDReceived){
			ClanMemberInfo _info = GetInfo (_profileID);
			if (_info != null) {
				if (_onClanIDReceived != null) {
					_onClanIDReceived.Invoke (_info.ClanID, true);
				}
			} else {
				LoadMemberInfoFromBelvinia (_profileID);
				this.onClanIDReceived += (_clanID, _isSuccessful) => {
					// The finished load may have been for another profile; in that case the lookup
					// runs again from the start.
					if (this.loadedProfileID != _profileID) {
						GetClanID (_profileID, _onClanIDReceived);
					} else if (_onClanIDReceived != null) {
						_onClanIDReceived.Invoke (_clanID, _isSuccessful);
					}
				};
			}
		}

		public void GetMemberInfo(string _profileID, Action<ClanMemberInfo> _onMemberInfoReceived){		
			ClanMemberInfo _info = GetInfo (_profileID);
			if (_info != null) {
				if (_onMemberInfoReceived != null){
					_onMemberInfoReceived.Invoke(_info);
				}
			} else {
				LoadMemberInfoFromBelvinia (_profileID);
				this.onMemberInfoReceived += (_memberInfo) => {
					if (this.loadedProfileID != _profileID) {
						GetMemberInfo (_profileID, _onMemberInfoReceived);
					} else if (_onMemberInfoReceived != null) {
						_onMemberInfoReceived.Invoke (_memberInfo);
					}
				};
			}
		}

		/// <summary>
		/// Linear search by member ID; a null list or no match returns null.
		/// </summary>
		private ClanMemberInfo GetInfo (string _profileID){
			if (this.clanMembers == null) {
				return null;
			}
			foreach (ClanMemberInfo _info in this.clanMembers) {
				if (_info.MemberID == _profileID) {
					return _info;
				}
			}
			return null;
		}

		/// <summary>
		/// Resets the cache and the in-flight flag; queued callbacks and loadedProfileID are kept.
		/// </summary>
		public void ClearClanData ()
		{
			this.currentClanID = string.Empty;
			this.clanMembers = new List<ClanMemberInfo>();
			this.isClanMembersInfoBeingRetrieved = false;
		}
	}
}
