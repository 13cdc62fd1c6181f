using UnityEngine;

using System.Collections.Generic;
using Selrolor.Belvinia;
using Selrolor.Belvinia.Services;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.Logging;
using Selrolor.Belvinia.Util;
using Selrolor.Resources;
using System;
using System.Collections;

#region SINGLETON MODEL
namespace Selrolor.Social.Clans 
{
	/// <summary>
	/// Singleton MonoBehaviour that runs the Belvinia request coroutines. Each public coroutine
	/// reports through an optional callback whose bool is the success flag.
	/// </summary>
	public class BelviniaCoroutineHandler : MonobehaviourSingleton<BelviniaCoroutineHandler> 
	{	
		//SHOP pay idempotency id
		private string idempotencyUniqueID = string.Empty;

		//feature
		private List<string> filterOutIDs = new List<string>();


		#region IENUMERATORS CLAN MEMBERS
		IEnumerator GetClanMembers(string _clanID, List<ClanMemberInfo> _members, List<Profile> _membersProfiles, List<string> additionalProfileFields)
		{
			//We need to get the clan score list to know each one scores
			//We need to know the clan name and its ID, it can send the belvinia clan ID as a field, but extra bytes
			ScoreFilteringParameters scoreParameters = new ScoreFilteringParameters();
			scoreParameters.LeaderboardId = _clanID;
			// Convert.ToUInt32 throws if MaxMemberCount is negative.
			scoreParameters.Limit = Convert.ToUInt32(ClanCreationInfo.Default.MaxMemberCount);
			scoreParameters.Offset = 0;

			if (additionalProfileFields != null)
			{
				// The caller's list is modified in place. Name and Id are always requested because
				// the member info below is built from them.
				additionalProfileFields.Add(ProfileFields.Name.Value);
				additionalProfileFields.Add(ProfileFields.Id.Value);
				scoreParameters.WithProfileData = additionalProfileFields.ToArray();
			}
			else
			{
				scoreParameters.WithProfileData = new string[] { ProfileFields.Name.Value, ProfileFields.Id.Value };
			}

			
			var getMembersScores = Registry.ScoreRequestFactory.PrepareGetScoresRequest(scoreParameters) ;
			yield return getMembersScores.Send();

			var getAllMembers = Registry.ClanRequestFactory.PrepareGetClanMembersRequest(_clanID);
			yield return getAllMembers.Send();

			// Both requests must succeed. The error logged below comes from the members request
			// only when the scores request succeeded.
			if (getMembersScores.IsSuccessful && getAllMembers.IsSuccessful) 
			{
				//The clan member array contains only god credentials of the players on it, we need to get the profile data,
				//For now we can say that the get clan scores brings a profile with an _id an a name, so we need to call the getProfile function and make sure we only
				//add profiles with the same ID for every iteration

				//set the trophy count
				int memberPosition = 0;
				var memberScoreList = getMembersScores.Result as List<Score>;
				var memberProfileList = getAllMembers.Result as List<ClanMember>;

				//First we need to get the members from the member list so array and order assignment dont work
				for (int i = 0; i < memberScoreList.Count; i++)
				{
					// Members with a score are listed first, in the order the score request
					// returned them, and get positions 0..n-1. For example, 3 scored members take
					// 0, 1 and 2, and two members without a score are added later as 3 and 4 with
					// a score of 0.
					_members.Add(new ClanMemberInfo(memberScoreList[i].ProfileId, memberScoreList[i].Profile.Name, memberPosition, Convert.ToInt32(memberScoreList[i].Value), _clanID));

					memberPosition++;
					_membersProfiles.Add(Convert.ChangeType(memberScoreList[i].Profile, typeof(Profile)) as Profile);
				}

				//After getting that some with some scores, we need to get a profile of the rest of them


				//Members data will be given by the score entity that contains a list of clan members, first we get the
				//player name using the scores associated to it, then look for the profile
				//limit calls to ask for getting profiles info

				int limitCalls = 20;
				// Pages of 20 profiles are requested by offset. For example, with 45 members the
				// offsets are 0, 20 and 40, and the third page returns 5 (fewer than 20), which
				// ends the loop. The offset is advanced before the request, so the while test
				// checks the next page's offset against MAX_MEMBER_COUNT.
				int profileElementsGathered = 0;

				//The number will be the profiles to received the info about score, 50 fetched members upper
				do
				{
					//we get the profile of every member of the clan, it doesnt give scores
					//but it doesnt contain the member name, so we need to use the scores list to match it
    				ProfileCriteria memberProfilesCriteria = new ProfileCriteria();
			        memberProfilesCriteria.IncludeInventories = false;
			        memberProfilesCriteria.Limit = Convert.ToUInt32(limitCalls);
			        memberProfilesCriteria.Offset = (uint)profileElementsGathered;

			        profileElementsGathered += limitCalls;

			        //prepare filter from members list
			        List<string> memberProfiles = new List<string>();

			        // The filter is the full member ID list from the clan request, rebuilt on
			        // every page with the same content.
			        for (int i = 0; i < memberProfileList.Count; i++)
			        {
			        	memberProfiles.Add(memberProfileList[i].ProfileId);
			        }

			        memberProfilesCriteria.SetFieldFilter(ProfileFields.Id, memberProfiles);

					var getAllProfilesInfo = Registry.ProfileRequestFactory.PrepareGetProfilesRequest(memberProfilesCriteria) ;
					yield return getAllProfilesInfo.Send();

					if (getAllProfilesInfo.IsSuccessful) 
					{
						var tempProfiles = getAllProfilesInfo.Result as List<Profile>;

						//create the ClanMemberInfo and get rid of duplicity
						for (int p = 0; p < tempProfiles.Count; p++)
						{
							//duplicity
							bool profileAlreadyInflated = false;

							// A member already added from the score list is skipped here, so each
							// profile ID appears at most once in _members and _membersProfiles.
							for (int m = 0; m < _members.Count; m++)
							{
								if (_members[m].MemberID.Equals(tempProfiles[p].Id))
								{
									profileAlreadyInflated = true;
									break;
								}
							}

							if (!profileAlreadyInflated)
							{
								_members.Add(new ClanMemberInfo(tempProfiles[p].Id, tempProfiles[p].Name, memberPosition, 0, _clanID));
								_membersProfiles.Add(tempProfiles[p]);

								memberPosition ++;
							}
						}
					}
					else
					{
						Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getAllProfilesInfo.Error.Message);
					}

					//If we get less than limit calls proceed to get out
					if (!getAllProfilesInfo.IsSuccessful || getAllProfilesInfo.Result.Count < limitCalls)
					{
						break;
					}

				} while (profileElementsGathered < ClanConstants.MAX_MEMBER_COUNT);
			}
			else
			{
				Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getMembersScores.IsSuccessful ? getAllMembers.Error.Message : getMembersScores.Error.Message);
				// A null entry is how failure is signalled: every caller checks the list with
				// Contains(null) instead of getting a flag.
				_members.Add(null);
				_membersProfiles = null;
			}
		}
		#endregion


		#region IENUMERATORS CLANS AND MEMBERS
		/*
		 * 	This functions brings a batch of 100 chat messages of the clan from Belvinia and returns them in a list, 
		 *  starting at the given element.
		 */
		public IEnumerator GetClanChatHistory(string _clanID, int _firstElement, Action<List<Message>, bool> _onBelviniaClansHistory)
		{
			Criteria msgCriteria = new Criteria();
            // Messages are those sent to the clan ID, oldest first, so _firstElement is an offset
            // from the oldest message.
            msgCriteria.SetFieldFilter(MessageFields.Destination, _clanID);
			msgCriteria.OrderBy = new OrderBy(MessageFields.Created, SortOrders.Ascending);
            msgCriteria.Limit = Convert.ToUInt32(ClanConstants.CLAN_MESSAGE_COUNT_PER_SERVICE_REQUEST);
			// Convert.ToUInt32 throws on a negative _firstElement.
			msgCriteria.Offset = Convert.ToUInt32(_firstElement);

			var getChatHistory =  Registry.MessageRequestFactory.PrepareGetIncomingMessagesRequest(msgCriteria);

			yield return getChatHistory.Send();

			if (getChatHistory.IsSuccessful) 
			{
				if (_onBelviniaClansHistory != null)
				{
					_onBelviniaClansHistory(getChatHistory.Result as List<Message>, true);
				}
			} 
			else 
			{
				Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getChatHistory.Error.Message);

				if (_onBelviniaClansHistory != null)
				{
					_onBelviniaClansHistory(null, false);
				}
				yield break;
			}
		}

		/*
		 * 	This functions brings sets a message into the Chat
		 */
		public IEnumerator SetClanMessage(string _clanID, string _playerID, string _playerName, string _message, Action<bool> _onMessageStored)
		{
			MessageCreation msgCreation = new MessageCreation();
			msgCreation.SenderProfileId = _playerID;
			// The sender's display name travels as the message_name property alongside the body.
			msgCreation.Properties = new Dictionary<string, object> 
			{
				{ "message_name", _playerName}
			};

			msgCreation.Destination = _clanID;
			msgCreation.Body = _message;
			msgCreation.DeliveryMode = MessageDeliveryModes.Message;

			IRequest<Message> getStoreMessage = null; 

			try
			{
				getStoreMessage = Registry.MessageRequestFactory.PrepareSendMessageRequest(msgCreation) ;
			}
			catch (Exception ex)
			{
				// If preparing the request throws, the callback gets false and nothing is sent.
				if (_onMessageStored != null)
				{
					_onMessageStored(false);
				}
			}

			if (getStoreMessage != null)
			{
				yield return getStoreMessage.Send();

				if (getStoreMessage.IsSuccessful) 
				{
					if (_onMessageStored != null)
					{
						_onMessageStored(true);
					}
				} 
				else 
				{
					Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getStoreMessage.Error.Message);
						
					if (_onMessageStored != null)
					{
						_onMessageStored(false);
					}
					yield break;
				}
			}
		}
		/*
		 * 	This functions creates a new clan into the ClanBasicInfo struct info.
		 * 	It doesnt specific role of the created player, he has a random generated tag.
		 */
		public IEnumerator CreateClan(string _profileID, ClanBasicInfo _clanBasicInfo, System.Action<string, bool, string> _onClanCreationReceived)
		{
			//create the new clan with that info in the Belvinia BE
			ClanCreation clanCreationCriteria = new ClanCreation(_profileID, _clanBasicInfo.ClanName, RandomStrings.RandomText(12, false),
				_clanBasicInfo.Description, true) ;
			// These property keys are read back by GetClanInfo and GetClanInfo_NoMembers, so the
			// names must stay identical.
			clanCreationCriteria.Properties = new Dictionary<string, object>() 
			{
				{ "logo_id", _clanBasicInfo.LogoID},
				{ "CountryLocale", _clanBasicInfo.LocationID},
				{ "RequiredTrophies", _clanBasicInfo.RequiredTrophies}
			};

			IRequest<Clan> getClanCreation = null;
			try
			{
				getClanCreation = Registry.ClanRequestFactory.PrepareCreateClanRequest(clanCreationCriteria) ;
			}
			catch (Exception ex)
			{
				if (_onClanCreationReceived != null)
				{
					// When the request cannot be prepared, the callback gets an empty ID and the
					// exception text, and nothing is sent.
					_onClanCreationReceived(string.Empty, false, ex.Message);
				}
			}

			if (getClanCreation != null)
			{
				yield return getClanCreation.Send();

				if (getClanCreation.IsSuccessful) 
				{
					if (_onClanCreationReceived != null)
					{
						// On success the error argument is null. On failure the clan ID is an
						// empty string.
						_onClanCreationReceived(getClanCreation.Result.Id, true, null);
					}
				} 
				else 
				{
					Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getClanCreation.Error.Message);
									
					if (_onClanCreationReceived != null)
					{
						_onClanCreationReceived(string.Empty, false, getClanCreation.Error.Message);
					}
				}
			}
		}

		/*
		 * 	This function will retrieve every clan member info we need.
		 * 	We get the member name and its score. It calls the member Coroutine before
		 */
		public IEnumerator GetClanInfo(string _clanID, System.Action<ClanInfo, bool> _onClanInfoReceived, List<Profile> _membersProfiles, List<string> additionalProfileFields,
			ResourcesInitializer resourcesInitializer)
		{
			//GREAT_BUT_HEAVY - we get clan members copy of the clan object, but does the belvinia GetClans situation
			Criteria clanCriteria = new Criteria();
			clanCriteria.SetFieldFilter(ClanFields.Id, _clanID);
			// The filter is on the exact ID, so one clan at most is expected. An empty result is
			// reported as failure.
			clanCriteria.Limit = 1;

			var getClan = Registry.ClanRequestFactory.PrepareGetClansRequest(clanCriteria) ;
			yield return getClan.Send();

			if (getClan.IsSuccessful) 
			{
				//basic info
				if (getClan.Result.Count == 0)
				{
					if (_onClanInfoReceived != null)
					{
						_onClanInfoReceived(null, false);
					}
					yield break;
				}
				var tempClan = getClan.Result[0] ;
		
				// The clan must carry the logo_id, RequiredTrophies and CountryLocale properties
				// written by CreateClan.
				var clanBasicInfo = new ClanBasicInfo(tempClan.Name, Convert.ToInt32(tempClan.Properties["logo_id"]), tempClan.Description, 
					Convert.ToInt32(tempClan.Properties["RequiredTrophies"]), tempClan.Properties["CountryLocale"].ToString()) ;


				//members list
				List<ClanMemberInfo> clanMembers = new List<ClanMemberInfo>();

				yield return StartCoroutine(GetClanMembers(tempClan.Id, clanMembers, _membersProfiles, additionalProfileFields)) ;

				// The inner coroutine has finished at this point. A null entry means its score or
				// member request failed.
				if (clanMembers.Contains(null))
				{
					if (_onClanInfoReceived != null)
					{
						_onClanInfoReceived(null, false);
					}

					yield break;
				}

				int clanTrophyCount = 0;
				int clanRank = 0;

				//Clan minimum members trophy count
				ClanLeaderboardsConfiguration clanConfig = null;

				// Settings loaded locally take priority. If they exist but lack the label,
				// clanConfig stays null and no server request is made.
				if (resourcesInitializer != null && resourcesInitializer.Settings != null && resourcesInitializer.Settings.Count > 0)
				{
					var currentSetting = resourcesInitializer.Settings.Find(s => s.Label.Equals("CLAN_LEADERBOARDS_CONFIGURATION"));

					if (currentSetting != null)
					{
						clanConfig = ClanLeaderboardsConfiguration.FromSetting(currentSetting);
					}
				}
				else 
				{
					// The server is asked only when no local settings are available, and a failure
					// here aborts the whole lookup.
					var getClanConfiguration = Registry.ClanLeaderboardRequestFactory.PrepareGetClanLeaderboardsConfigurationRequest();
					yield return getClanConfiguration.Send();

					if (getClanConfiguration.IsSuccessful) 
					{
						clanConfig = getClanConfiguration.Result;
					}
					else 
					{
						Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getClanConfiguration.Error.Message);
					
						if (_onClanInfoReceived != null)
						{
							_onClanInfoReceived(null, false);
						}
						yield break;
					}
				}

				// Trophy count and rank are always passed as 0 here.
				ClanInfo clanInfo = new ClanInfo(clanBasicInfo, tempClan.Id, clanTrophyCount, clanRank, clanMembers, null) ;

				if (_onClanInfoReceived != null)
				{
					_onClanInfoReceived(clanInfo, true);
				}
			} 
			else 
			{
				Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getClan.Error.Message);
				
				if (_onClanInfoReceived != null)
				{
					_onClanInfoReceived(null, false);
				}
			}
		}


		public IEnumerator GetClanInfo_NoMembers(string _clanID, Action<ClanInfo, bool> _onClanInfoReceived, ResourcesInitializer resourcesInitializer)
		{
			//GREAT_BUT_HEAVY - we get clan members copy of the clan object, but does the belvinia GetClans situation
			Criteria clanCriteria = new Criteria();
			clanCriteria.SetFieldFilter(ClanFields.Id, _clanID);
			clanCriteria.Limit = 1;

			var getClan = Registry.ClanRequestFactory.PrepareGetClansRequest(clanCriteria) ;
			yield return getClan.Send();

			if (getClan.IsSuccessful) 
			{
				//basic info
				if (getClan.Result.Count == 0)
				{
					if (_onClanInfoReceived != null)
					{
						_onClanInfoReceived(null, false);
					}
					yield break;
				}
				var tempClan = getClan.Result[0] ;
		
				var clanBasicInfo = new ClanBasicInfo(tempClan.Name, Convert.ToInt32(tempClan.Properties["logo_id"]), tempClan.Description, 
					Convert.ToInt32(tempClan.Properties["RequiredTrophies"]), tempClan.Properties["CountryLocale"].ToString()) ;



				int clanTrophyCount = 0;
				int clanRank = 0;

				// Same lookup as GetClanInfo, but no member requests are made and the member list
				// is null.
				ClanInfo clanInfo = new ClanInfo(clanBasicInfo, tempClan.Id, clanTrophyCount, clanRank, null, null) ;

				if (_onClanInfoReceived != null)
				{
					_onClanInfoReceived(clanInfo, true);
				}
			} 
			else 
			{
				Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getClan.Error.Message);
				
				if (_onClanInfoReceived != null)
				{
					_onClanInfoReceived(null, false);
				}
			}
		}

		/*
		 * 	This function will retrieve every clan member 
		 */
		public IEnumerator GetClanMembers(string _clanID, Action<List<ClanMemberInfo>, bool> _onMembersReceived, List<Profile> _membersProfiles, List<string> additionalProfileFields)
		{

			//GREAT_BUT_HEAVY - we get clan members copy of the clan object, but does the belvinia GetClans situation

			//members list
			List<ClanMemberInfo> clanMembers = new List<ClanMemberInfo>();

			// The member list is filled by the inner coroutine and is complete when the yield
			// resumes.
			yield return StartCoroutine(GetClanMembers(_clanID, clanMembers, _membersProfiles, additionalProfileFields)) ;

			if (clanMembers.Contains(null))
			{
				if (_onMembersReceived != null)
				{
					_onMembersReceived(null, false);
				}

				yield break;
			}

			_onMembersReceived(clanMembers, true);
		}

		/*
		 * 	This functions brings a batch of 100 clan scores from Belvinia and returns them in a list.
		 */
		public IEnumerator GetSomeClansScoresFromBelvinia(int _first, Action<List<ClanScore>, int, bool> _onBelviniaScoresReceived)
		{
			// The page size is fixed at 100 and _first is not sent. It is only handed back to the
			// callback so the caller can match the result to its request.
			var getClansScores =  Registry.ClanLeaderboardRequestFactory.PrepareGetClanScoresRequest(100) ;

			yield return getClansScores.Send();

			if (getClansScores.IsSuccessful) 
			{
				if (_onBelviniaScoresReceived != null)
				{
					_onBelviniaScoresReceived(getClansScores.Result as List<ClanScore>, _first, true);
				}
			} 
			else 
			{
				Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getClansScores.Error.Message);
				
				if (_onBelviniaScoresReceived != null)
				{
					_onBelviniaScoresReceived(null, _first, false);
				}
				yield break;
			}
		}

		/*
		 * 	This functions brings a batch of clans from Belvinia and returns them in a list, 
		 *  with the size needed you can get all.
		 */
		public IEnumerator GetSomeClansFromBelvinia(int _first, Criteria _clanCriteria, Action<List<Clan>, int, bool> _onBelviniaClansReceived)
		{

			// A first index of 0 starts a new browsing sequence and clears the IDs seen so far.
			// The list lives on the singleton, so all paging sequences share it.
			if (_first == 0)
			{
				filterOutIDs = new List<string>();
			} 
			
			var getClans =  Registry.ClanRequestFactory.PrepareGetClansRequest(_clanCriteria) ;

			yield return getClans.Send();

			if (getClans.IsSuccessful) 
			{
				(getClans.Result as List<Clan>).RemoveAll(clan => filterOutIDs.Contains(clan.Id));
				//we are saving the ids which were gotten before
				for (int i = 0; i < getClans.Result.Count; i++)
				{
					// Clans already returned on earlier pages were dropped above, and the IDs kept
					// now filter the next pages, so each clan reaches the callback at most once
					// per sequence.
					filterOutIDs.Add(getClans.Result[i].Id);
				}

				if (_onBelviniaClansReceived != null)
				{
					_onBelviniaClansReceived(getClans.Result as List<Clan>, _first, true);
				}
			} 
			else 
			{
				Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getClans.Error.Message);
				
				if (_onBelviniaClansReceived != null)
				{
					_onBelviniaClansReceived(null, _first, false);
				}
				yield break;
			}
		}

		#endregion

		#region IENUMERATORS IMAGE RESOURCES
		public IEnumerator GetImageResourcesFromBelvinia(Action<List<BelviniaImageResource>, bool> _onImagesReceived)
		{
			ResourceCriteria criteria = new ResourceCriteria();
            // Only PNG resources whose label matches ClanLogosAtlas are fetched.
            criteria.SetFieldFilter(ResourceFields.Mimetype,"image/png");
			criteria.SetFieldSearch(ResourceFields.Label, "ClanLogosAtlas");
			
            var getRequest = Registry.FileResourceRequestFactory.PrepareGetResourcesRequest(criteria);

			yield return getRequest.Send();

			if (getRequest.IsSuccessful) 
			{
				//go get the files
				var ImageResources = new List<BelviniaImageResource>(); 

				// Files are downloaded one after another. The first failed download ends the loop
				// and reports the images gathered so far with false.
				for (int i = 0; i < getRequest.Result.Count; i++)
				{
                    var getContentRequest = Registry.ExternalDownloadRequestFactory.PrepareDownloadBinaryRequest(getRequest.Result[i].Path);
					yield return getContentRequest.Send();

					if (getContentRequest.IsSuccessful)
					{
						ImageResources.Add(new BelviniaImageResource(getRequest.Result[i], getContentRequest.Result));
					}
					else 
					{
						Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getContentRequest.Error.Message);

						if (_onImagesReceived != null)
						{
							_onImagesReceived(ImageResources, false);
						}

						yield break;
					}
				}

				if (_onImagesReceived != null)
				{
					_onImagesReceived(ImageResources, true);
				}
			} 
			else 
			{
				Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getRequest.Error.Message);

				if (_onImagesReceived != null)
				{
					_onImagesReceived(null, false);
				}
			}
		}
		#endregion


		#region IENUMERATORS PLAYER INFO
		/*
		 * 	This function returns the Trophy Count of a profile ID as its scores
		 */
		public IEnumerator GetPlayerTrophyCount(string _profileID, Action<int, bool> _onPlayerTrophyCountReceived)
		{
			var getProfile = Registry.ProfileRequestFactory.PrepareGetProfileRequest(_profileID) ;
			yield return getProfile.Send();

			if (getProfile.IsSuccessful) 
			{
				if (getProfile.Result.Properties.ContainsKey("LeagueLevel"))
				{
					if (_onPlayerTrophyCountReceived != null)
					{
						_onPlayerTrophyCountReceived(Convert.ToInt32(getProfile.Result.Properties["LeagueLevel"]), true);
					}
				}
				else 
				{
					// A profile without LeagueLevel is written back with 0, and 0 is reported only
					// after that update succeeds. Any failure reports -1.
					var tProfile = getProfile.Result;
					tProfile.Properties["LeagueLevel"] = 0;

					IRequest<bool?> getUpdateProfile = null;
					try
					{
						getUpdateProfile = Registry.ProfileRequestFactory.PrepareUpdateProfileRequest(_profileID, tProfile);

					}
					catch (Exception ex)
					{
						if (_onPlayerTrophyCountReceived != null)
						{
							_onPlayerTrophyCountReceived(-1, false);
						}
					}

					if (getUpdateProfile != null)
					{
						yield return getUpdateProfile.Send();
						
						if (getUpdateProfile.IsSuccessful)
						{
							_onPlayerTrophyCountReceived(0, true);
						} 
						else 
						{
							Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getUpdateProfile.Error.Message);
							
							if (_onPlayerTrophyCountReceived != null)
							{
								_onPlayerTrophyCountReceived(-1, false);
							}
						}
					}
				}
			} 
			else 
			{
				Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getProfile.Error.Message);
				
				if (_onPlayerTrophyCountReceived != null)
				{
					_onPlayerTrophyCountReceived(-1, false);
				}
			}
		}

		/*
		 * 	This function returns the soft currency of a profile ID from its inventory
		 */
		public IEnumerator GetPlayerCurrency(string _profileID, Action<int, bool> _onPlayerCurrencyReceived)
		{
			var getInventory = Registry.InventoryRequestFactory.PrepareGetInventoryRequest(_profileID) ;
			yield return getInventory.Send();

			if (getInventory.IsSuccessful) 
			{
				if (_onPlayerCurrencyReceived != null)
				{
					// The soft currency is the inventory item keyed C_SOFT. -1 with false means
					// the request failed.
					_onPlayerCurrencyReceived(Convert.ToInt32(getInventory.Result.Items["C_SOFT"]), true);
				}
			} 
			else 
			{
				Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getInventory.Error.Message);
				
				if (_onPlayerCurrencyReceived != null)
				{
					_onPlayerCurrencyReceived(-1, false);
				}
			}
		}

		/*
		 * 	This functions brings the profile of the logged session account
		 */
		public IEnumerator GetPlayerProfile(Action<string, bool> _onPlayerProfileReceived)
		{			
			var getProfile =  Registry.ProfileRequestFactory.PrepareGetProfilesRequest(Registry.SessionProvider.Session.AccountId);

			yield return getProfile.Send();

			if (getProfile.IsSuccessful) 
			{
				if (_onPlayerProfileReceived != null)
				{
					// The first profile returned for the session account is the one reported.
					_onPlayerProfileReceived(getProfile.Result[0].Id, true);
				}
			} 
			else 
			{
				Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getProfile.Error.Message);
				
				if (_onPlayerProfileReceived != null)
				{
					_onPlayerProfileReceived(string.Empty, false);
				}
			}

		}
		#endregion

		#region IENUMERATORS USER ACTION - JOIN / LEAVE / BUY LIFE
		public IEnumerator GetPlayerClanMembersInfoFromBelvinia(string _profileID, Action<string, List<ClanMemberInfo>, bool> _onClanMembersInfoReceived, List<Profile> _membersProfiles,
			List<string> additionalProfileFields)
		{
			var getClanInfo = Registry.ClanRequestFactory.PrepareGetProfileClansRequest(_profileID) ;
			yield return getClanInfo.Send();

			if (getClanInfo.IsSuccessful) 
			{
				// Having no clan is a success with a null list. A null list with false means a
				// request failed.
				if (getClanInfo.Result.Count == 0)
				{
					if (_onClanMembersInfoReceived != null)
					{
						_onClanMembersInfoReceived(_profileID, null, true) ;
					}
				}
				else 
				{
					// Only the first clan returned for the profile is used.
					var currentClanID = getClanInfo.Result[0].Id;
					
					List<ClanMemberInfo> clanMembers = new List<ClanMemberInfo>();

					yield return StartCoroutine(GetClanMembers(currentClanID, clanMembers, _membersProfiles, additionalProfileFields));

					if (!clanMembers.Contains(null))
					{
						if (_onClanMembersInfoReceived != null)
						{
							_onClanMembersInfoReceived(_profileID, clanMembers, true) ;
						}
					}
					else 
					{
						if (_onClanMembersInfoReceived != null)
						{
							_onClanMembersInfoReceived(_profileID, null, false) ;
						}
					}
				}
			} 
			else 
			{
				Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getClanInfo.Error.Message);
				
				if (_onClanMembersInfoReceived != null)
				{
					_onClanMembersInfoReceived(_profileID, null, false) ;
				}
			}
		}


		/*
		 * 	This function set the clan ID as the current one to the player
		 */
		public IEnumerator SetPlayerClanID(string _profileID, string _clanID, Action<bool> _onSetPlayerOnClan)
		{
			IRequest<bool?> getPlayerJoinClan = null;

			try
			{
				// The factory takes the clan ID first, then the profile ID.
				getPlayerJoinClan = Registry.ClanRequestFactory.PrepareJoinClanRequest(_clanID, _profileID) ;
			} 
			catch (Exception ex)
			{
				if (_onSetPlayerOnClan != null)
				{
					_onSetPlayerOnClan(false);
				}
			}

			if (getPlayerJoinClan != null)
			{
				yield return getPlayerJoinClan.Send();
				
				if (getPlayerJoinClan.IsSuccessful) 
				{
					if (_onSetPlayerOnClan != null)
					{
						_onSetPlayerOnClan(true);
					}
				} 
				else 
				{
					Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getPlayerJoinClan.Error.Message);
						
					if (_onSetPlayerOnClan != null)
					{
						_onSetPlayerOnClan(false);
					}
				}
			}
		}

		/*
		 * 	This function remove the player from the clan
		 */
		public IEnumerator PlayerLeavesClan(string _profileID, string _clanID, Action<bool> _onRemovePlayerFromClan)
		{
			IRequest<bool?> getPlayerLeavingClan = null;

			try
			{
				// Same argument order as the join request: clan ID, then profile ID.
				getPlayerLeavingClan = Registry.ClanRequestFactory.PrepareLeaveClanRequest(_clanID, _profileID) ;
			} 
			catch (Exception ex)
			{
				if (_onRemovePlayerFromClan != null)
				{
					_onRemovePlayerFromClan(false);
				}
			}

			if (getPlayerLeavingClan != null)
			{
				yield return getPlayerLeavingClan.Send();
				

				if (getPlayerLeavingClan.IsSuccessful) 
				{
					if (_onRemovePlayerFromClan != null)
					{
						_onRemovePlayerFromClan(true);
					}
				} 
				else 
				{
					Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getPlayerLeavingClan.Error.Message);
						
					if (_onRemovePlayerFromClan != null)
					{
						_onRemovePlayerFromClan(false);
					}
				}
			}
		}
		#endregion
		#region IENUMERATORS SHOP
		//If the player uses clan creation, we should remove the currency he paid, so we make a request to remove it.
		public IEnumerator RemovePlayerClanCostCurrency(string _profileID, int _amount, Action<bool> _onRemovedCurrencyReceived)
		{
			if (string.IsNullOrEmpty(idempotencyUniqueID))
			{
				// The ID is created only while the field is empty. Once set, every later call on
				// this instance reuses it, so a retry after a failed send carries the same
				// idempotency ID. The value is a random int in [0, int.MaxValue) plus the current
				// tick count, as text.
				idempotencyUniqueID = (Convert.ToInt64(UnityEngine.Random.Range(0,int.MaxValue)) + DateTime.Now.Ticks).ToString();
			}


			IRequest<Inventory> getRemoveFromInventoryRequest = null ;
			try
			{
				// The amount removed comes from ClanCreationInfo.Default.ClanPrice, not from
				// _amount. Convert.ToUInt32 throws on a negative price, which the catch below
				// reports as false.
				ModificationOrder orderInventory = new ModificationOrder()
				{
					ProfileId = _profileID,
					IdempotencyId = idempotencyUniqueID,
					ToRemove = new ItemsCollection()
					{
						{ "C_SOFT", Convert.ToUInt32(ClanCreationInfo.Default.ClanPrice) }
					}
				};

				getRemoveFromInventoryRequest = Registry.InventoryRequestFactory.PrepareModifyInventoryRequest(orderInventory);
			}
			catch (Exception ex)
			{
				if (_onRemovedCurrencyReceived != null)
				{
					_onRemovedCurrencyReceived(false);
				}
			}

			if (getRemoveFromInventoryRequest != null)
			{
				yield return getRemoveFromInventoryRequest.Send();

				if (getRemoveFromInventoryRequest.IsSuccessful) 
				{
					if (_onRemovedCurrencyReceived != null)
					{
						_onRemovedCurrencyReceived(true);
					}
				} 
				else 
				{
					Registry.Log.Log("tdf2017_belvinia", LogSeverity.Error, getRemoveFromInventoryRequest.Error.Message);
				
					if (_onRemovedCurrencyReceived != null)
					{
						_onRemovedCurrencyReceived(false);
					}
				}
			}
		}
		#endregion

	}
}
#endregion
