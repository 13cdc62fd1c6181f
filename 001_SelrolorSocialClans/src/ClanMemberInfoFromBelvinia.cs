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


		private void LoadMemberInfoFromBelvinia (string _profileID){
			if (!this.isClanMembersInfoBeingRetrieved) {
				MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.StartCoroutine (
					MonobehaviourSingleton<BelviniaCoroutineHandler>.Instance.GetPlayerClanMembersInfoFromBelvinia (_profileID, OnPlayerInfoFromBelvinia, new List<Profile>(), new List<string>() )
				);	
				this.isClanMembersInfoBeingRetrieved = true;
			}	
		}

		private void OnPlayerInfoFromBelvinia (string _profileID, List<ClanMemberInfo> _clanInfo, bool _isSuccessful){
			if (!_isSuccessful) {
				this.Popup.ShowAndLogError (this.LocalizationService.GetTranslationByKey (ClanServicesErrorCodes.ERROR_CLAN_ID));
			}
			this.clanMembers = _clanInfo;
			ClanMemberInfo _memberInfo = GetInfo ( _profileID);
			if (_memberInfo != null) {
				this.currentClanID = _memberInfo.ClanID;
			}
			if (this.onClanIDReceived != null) {
				this.onClanIDReceived.Invoke (this.currentClanID, _isSuccessful);
			}
			if (this.onMemberInfoReceived != null) {
				this.onMemberInfoReceived.Invoke (_memberInfo);
			}
			this.onClanIDReceived = null;
			this.onMemberInfoReceived = null;
			this.isClanMembersInfoBeingRetrieved = false;
		}



		public void GetClanID (string _profileID, Action<string, bool> _onClanIDReceived){
			ClanMemberInfo _info = GetInfo (_profileID);
			if (_info != null) {
				if (_onClanIDReceived != null) {
					_onClanIDReceived.Invoke (_info.ClanID, true);
				}
			} else {
				LoadMemberInfoFromBelvinia (_profileID);
				this.onClanIDReceived += _onClanIDReceived;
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
				this.onMemberInfoReceived += _onMemberInfoReceived;
			}
		}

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

		public void ClearClanData ()
		{
			this.currentClanID = string.Empty;
			this.clanMembers = new List<ClanMemberInfo>();
			this.isClanMembersInfoBeingRetrieved = false;
		}
	}
}
