using System.Collections.Generic;
using Selrolor.Belvinia.Entities;
using Selrolor.UI;
using TdF.Player;
using UnityEngine;
using Zenject;

namespace Selrolor.TdF
{
	/// <summary>
	/// The clan market, in the player's clan view: the list of the members' bike part requests, read with their donations from
	/// the members' profiles, and the panel where the player makes his own request. One request at a time; once it ended, the
	/// parts donated to it are the requester's.
	/// </summary>
	public class ClanMarketController : MonoBehaviour
	{
		/// <summary>Set to open the requests panel at a bike part (its level less one) of that type.</summary>
		public static int HighlightBikePartLevel = -1;
		public static BikePartType HighlightBikePartType;

		[SerializeField] private ClanMarketListController listController;
		[SerializeField] private ClanMarketMakingRequestsController makingRequestsController;

		[Inject] public IPopup ErrorPopup { get; private set; }

		private ClanMembersBikePartRequests playersRequests = new ClanMembersBikePartRequests();

		public MarketTimeLimitations TimeLimitations
		{
			get { return GameDataManager.Instance.ClanMarketTimeLimitations; }
		}

		public bool CanMakeNewRequest
		{
			get { return playersRequests.requests.TrueForAll(r => r.HasEnded()); }
		}

		void OnEnable()
		{
			playersRequests.LoadFromJSON(PlayerProfile.Instance.GetPropertyAsString(ClanMembersBikePartRequests.PROPERTY_KEY));
			Singleton<BelviniaManager>.Instance.LoadClanMembersData(OnClanMembersLoaded);
		}

		private void OnClanMembersLoaded(List<Profile> membersProfiles)
		{
			if (membersProfiles == null)
			{
				ErrorPopup.ShowAndLogError(Singleton<global::TdF.Localization.LocalizationManager>.Instance.GetLocalizedString("ID_CLANS_MEMBERS_NOT_LOADED"));
				return;
			}
			string playersID = PlayerProfile.Instance.GetProfile().Id;
			List<ClanMembersBikePartRequests> requests = new List<ClanMembersBikePartRequests> { playersRequests };
			List<ClanMembersBikePartDonations> donations = new List<ClanMembersBikePartDonations>();
			foreach (Profile member in membersProfiles)
			{
				if (member.Properties == null)
				{
					continue;
				}
				ClanMembersBikePartDonations memberDonations = new ClanMembersBikePartDonations();
				foreach (PlayerProfile.BikePartDonationType disk in System.Enum.GetValues(typeof(PlayerProfile.BikePartDonationType)))
				{
					memberDonations.LoadFromJSON(Property(member, disk.ToString()), true);
				}
				donations.Add(memberDonations);
				if (member.Id != playersID)
				{
					ClanMembersBikePartRequests memberRequests = new ClanMembersBikePartRequests();
					memberRequests.LoadFromJSON(Property(member, ClanMembersBikePartRequests.PROPERTY_KEY));
					requests.Add(memberRequests);
				}
			}
			CollectDonatedParts(donations);
			listController.SetData(donations, requests);
		}

		private static string Property(Profile profile, string key)
		{
			object value;
			return profile.Properties.TryGetValue(key, out value) && value != null ? value.ToString() : null;
		}

		/// <summary>The parts donated to the player's requests that ended go to his inventory, once.</summary>
		private void CollectDonatedParts(List<ClanMembersBikePartDonations> donations)
		{
			ItemsCollection parts = new ItemsCollection();
			List<BikePartRequest> ended = playersRequests.requests.FindAll(r => !r.partsCollected && r.HasEnded());
			foreach (BikePartRequest request in ended)
			{
				long end = request.timeRequested_ticks + TimeLimitations.minutesAfterRequestIsNotActive * 600_000_000L;
				int received = 0;
				donations.ForEach(d => received += d.donations.FindAll(g => g.receiverID == request.askerID && g.bikePart_belviniaLabel == request.bikePartName
					&& g.timeDonated_ticks > request.timeRequested_ticks && g.timeDonated_ticks < end).Count);
				received = Mathf.Min(received, request.ammountOfParts);
				if (received > 0)
				{
					parts[request.bikePartName] = (parts.ContainsKey(request.bikePartName) ? parts[request.bikePartName] : 0) + (uint)received;
				}
				request.partsCollected = true;
			}
			if (ended.Count > 0)
			{
				SaveRequests();
				PlayerInventory.Instance.AddItems(parts, null);
			}
		}

		public void OpenMakingRequests()
		{
			makingRequestsController.gameObject.SetActive(true);
			makingRequestsController.Setup(PlayerProfile.Instance.GetProfile().Id, PlayerProfile.Instance.UniqueTeamName);
		}

		public void OnBikepartRequestSuccesfull(BikePartRequest request)
		{
			playersRequests.requests.RemoveAll(r => r.partsCollected);
			playersRequests.requests.Add(request);
			SaveRequests();
			listController.AddNewElement(request);
			(ScreenManager.Instance as TDFScreenManager).refreshUI();
		}

		private void SaveRequests()
		{
			PlayerProfile.Instance.SetProperty(ClanMembersBikePartRequests.PROPERTY_KEY, playersRequests.SaveToJSON());
			PlayerProfile.Instance.UpdateProfile();
		}

		/// <summary>On leaving the clan: the player's requests and donations are not the new clan's.</summary>
		public static void ClearRequestsAndDonations()
		{
			PlayerProfile.Instance.SetProperty(ClanMembersBikePartRequests.PROPERTY_KEY, string.Empty);
			foreach (PlayerProfile.BikePartDonationType disk in System.Enum.GetValues(typeof(PlayerProfile.BikePartDonationType)))
			{
				PlayerProfile.Instance.SetBikePartDonations(string.Empty, disk, false);
			}
			PlayerProfile.Instance.UpdateProfile();
		}
	}
}
