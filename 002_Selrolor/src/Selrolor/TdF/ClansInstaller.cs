using System;
using System.Collections.Generic;
using Selrolor.Social;
using Selrolor.Social.Clans;
using Selrolor.UI;
using TdF.Localization;
using TdF.Player;
using UnityEngine;
using Zenject;

namespace Selrolor.TdF
{
	/// <summary>
	/// The game's side of the clans, installed in the project context so that its services outlive the clan views' scenes:
	/// the services that the clan views inject, and the clans' hooks, answered from the player's profile and the game's texts.
	/// </summary>
	public class ClansInstaller : MonoInstaller<ClansInstaller>
	{
		public const string KICKED_OUT_KEY = "ClansKickedOutList";
		public const string BANNED_CLANS_KEY = "ClansBannedList";

		[SerializeField] private PopupFadingAnimation popup;

		public override void InstallBindings()
		{
			Container.BindInstance<IPopup>(popup);
			Container.Bind<ILocalizationService>().To<ClansLocalizer>().AsSingle();
			Container.Bind<IClanFilter>().To<ClanFilterHandler>().AsSingle();
			Container.Bind<IClanListService>().To<ClanListFromBelvinia>().AsSingle();
			Container.Bind<IClanInfoGetter>().To<ClanInfoGetterBelvinia>().AsSingle();
			Container.Bind<IClanLogoGetter>().To<ClanLogosFromBelvinia>().AsSingle();
			Container.Bind<ICurrentPlayerInfoGetter>().To<ClanPlayerInfoBelvinia>().AsSingle();
			Container.Bind<ICurrentPlayerInfoSetter>().To<ClanPlayerInfoBelvinia>().AsSingle();
			Container.Bind<IClanMemberInfoGetter>().To<ClanPlayerInfoBelvinia>().AsSingle();
			Container.Bind<IClanVsClanLeaderboardService>().To<ClanVsClanLeaderboardFromBelvinia>().AsSingle();
			Container.Bind<ILocationGetter>().To<NationalityLocations>().AsSingle();
			Container.Bind<ILocationSetter>().To<NationalityLocations>().AsSingle();
			// Each chat view connects its own chat client.
			Container.Bind<IClanChatService>().To<ClanChatBelviniaAndPhoton>();

			ClansLocalizer.onTranslationNeeded = delegate(string _id, Action<string> _onTranslated) {
				_onTranslated(Singleton<LocalizationManager>.Instance.GetLocalizedString(_id));
			};
			ClanChatController.AfterCreationMessage = Singleton<LocalizationManager>.Instance.GetLocalizedString("ID_CLANS_CHAT_AFTER_CREATION");
			ClanPlayerInfoBelvinia.OnPlayerProfileIDRequested = delegate(Action<string> _onProfileIDReceived) {
				ClanSystem.myID = Singleton<PlayerProfile>.Instance.GetProfile().Id;
				_onProfileIDReceived(ClanSystem.myID);
			};
			ClanDetailController.GetListOfBannedClansFromPlayerProfile = delegate(Action<List<string>> _onListReceived) {
				_onListReceived(GetList(BANNED_CLANS_KEY));
			};
			ClanMemberListElementView.GetListOfKickedOut = delegate(Action<List<string>> _onListReceived) {
				_onListReceived(GetList(KICKED_OUT_KEY));
			};
			ClanDetailController.AddPlayersIdToKickedList = delegate(string _memberID) {
				List<string> kickedOut = GetList(KICKED_OUT_KEY);
				kickedOut.Add(_memberID);
				Singleton<PlayerProfile>.Instance.SetProperty(KICKED_OUT_KEY, string.Join(",", kickedOut.ToArray()));
				Singleton<PlayerProfile>.Instance.UpdateProfile();
			};
			UpdateCurrencyUI.RemoveCurrencyOnClanCreation = delegate {
				(ScreenManager.Instance as TDFScreenManager).refreshUI();
			};
		}

		/// <summary>A list of ids kept as one property of the player's profile, comma separated.</summary>
		private static List<string> GetList(string _key)
		{
			string raw = Singleton<PlayerProfile>.Instance.GetPropertyAsString(_key);
			return string.IsNullOrEmpty(raw) ? new List<string>() : new List<string>(raw.Split(','));
		}
	}
}
