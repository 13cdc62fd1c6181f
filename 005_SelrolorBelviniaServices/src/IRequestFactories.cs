using System;
using System.Collections.Generic;
using Selrolor.Belvinia.Entities;

namespace Selrolor.Belvinia.Services
{
	// The request factories as the game sees them through Registry: the public methods of the class of the same name.

	public interface IAccountRequestFactory
	{
		IRequest<Account> PrepareCreateAccountRequest(Account account);
		IRequest<Account> PrepareCreateRandomAccountRequest();
		IRequest<bool?> PrepareDeleteAccountRequest(string id);
		IRequest<bool?> PrepareUpdateAccountRequest(string id, Account account);
	}

	public interface IAchievementRequestFactory
	{
		IRequest<IList<Achievement>> PrepareGetAchievementsRequest(uint limit = 100, uint offset = 0);
		IRequest<AchievementProgress> PrepareGetAchievementProgressRequest(string profileId);
		IRequest<bool?> PrepareUpdateAchievementProgressRequest(string profileId, string label, uint progress);
		IRequest<bool?> PrepareUpdateAchievementProgressRequest(string profileId, IDictionary<string,uint> progress);
		IRequest<ClaimedAchievementRewardsTransaction> PrepareClaimAchievementsRewardsRequest(string profileId, IEnumerable<string> achievementLabels, string idempotencyId);
	}

	public interface IAsyncPollRequestFactory
	{
		IRequest<string> PrepareLocationPollRequest(string location, bool requiresSession);
	}

	public interface IClanRequestFactory
	{
		IRequest<Clan> PrepareCreateClanRequest( ClanCreation clan );
		IRequest<bool?> PrepareDeleteClanRequest( string clanId );
		IRequest<IList<ClanMember>> PrepareGetClanMembersRequest( string clanId );
		IRequest<IList<Clan>> PrepareGetClansRequest( Criteria criteria );
		IRequest<IList<Clan>> PrepareGetProfileClansRequest( string profileId );
		IRequest<bool?> PrepareLeaveClanRequest( string clanId, string profileId );
		IRequest<bool?> PrepareRemoveClanMemberRequest( string clanId, string profileId );
		IRequest<bool?> PrepareJoinClanRequest( string clanId, string profileId );
	}

	public interface IClanInvitationRequestFactory
	{
		IRequest<bool?> PrepareAcceptInvitationRequest( string profileId, string invitationId );
		IRequest<ClanInvitation> PrepareCreateInvitationRequest( string profileId, string inviteeProfileId );
		IRequest<IList<ClanInvitation>> PrepareGetIncomingInvitationsRequest( string profileId );
		IRequest<IList<ClanInvitation>> PrepareGetSentInvitationsRequest( string profileId );
		IRequest<bool?> PrepareDeclineInvitationRequest( string invitationId );
		IRequest<bool?> PrepareCancelInvitationRequest( string invitationId );
	}

	public interface IClanLeaderboardRequestFactory
	{
		IRequest<ClanLeaderboardsConfiguration> PrepareGetClanLeaderboardsConfigurationRequest();
		IRequest<IList<ClanScore>> PrepareGetClanScoresRequest( uint limit = 100, uint offset = 0, IEnumerable<string> withClanData = null);
		IRequest<ClanScore> PrepareGetClanScoreRequest( string clanId );
	}

	public interface IExchangeRequestFactory
	{
		IRequest<BuyTransaction> PrepareBuyRequest(BuyOrder order, string idempotencyId);
		IRequest<SellTransaction> PrepareSellRequest(SellOrder order, string idempotencyId);
	}

	public interface IExternalDownloadRequestFactory
	{
		IAssetBundleDownloadRequest PrepareDownloadAssetBundleRequest(string url, uint crc);
		IBinaryDownloadRequest PrepareDownloadBinaryRequest(string url);
		ITextDownloadRequest PrepareDownloadTextRequest(string url);
	}

	public interface IFriendListRequestFactory
	{
		IRequest<Relation> PrepareCreateFriendListRequest(string profileId);
		IRequest<IList<Relation>> PrepareGetFriendListRequest(string friendListId);
		IRequest<Relation> PrepareAddFriendRequest(string friendListId, string friendProfileId);
		IRequest<bool?> PrepareRemoveFriendRequest(string friendListId, string friendProfileId);
	}

	public interface IGachaRequestFactory
	{
		IRequest<GachaRewardTransaction> PrepareDrawRequest(DrawParameters parameters);
		IRequest<GachaRewardTransaction> PrepareDrawRequest(MultiDrawParameters parameters);
	}

	public interface IIAPAppleRequestFactory
	{
		IRequest<IAPTransaction> PrepareStartRequest(string profileId, string packageId);
		IRequest<IAPTransaction> PrepareBuyRequest(IAPValidationDataApple data);
		IRequest<Nullable<bool>> PrepareValidateOnlyRequest(IAPValidationDataApple data);
	}

	public interface IIAPGoogleRequestFactory
	{
		IRequest<IAPTransaction> PrepareStartRequest(string profileId, string packageId);
		IRequest<IAPTransaction> PrepareBuyRequest(IAPValidationDataGoogle data);
		IRequest<Nullable<bool>> PrepareValidateOnlyRequest(IAPValidationDataGoogle data);
	}

	public interface IIAPAmazonRequestFactory
	{
		IRequest<IAPTransaction> PrepareStartRequest(string profileId, string packageId);
		IRequest<IAPTransaction> PrepareBuyRequest(IAPValidationDataAmazon data);
		IRequest<Nullable<bool>> PrepareValidateOnlyRequest(IAPValidationDataAmazon data);
	}

	public interface IInventoryRequestFactory
	{
		IRequest<Nullable<bool>> PrepareAddToInventoryRequest(string profileId, ItemsCollection items, string idempotencyId);
		IRequest<Nullable<bool>> PrepareRemoveFromInventoryRequest(string profileId, ItemsCollection items, string idempotencyId);
		IRequest<Inventory> PrepareGetInventoryRequest(string profileId);
		IRequest<bool?> PrepareClaimRewardRequest(string rewardId, string profileId);
		IRequest<Inventory> PrepareRefreshInventoryRequest(string profileId, IList<string> itemLabels);
		IRequest<Inventory> PrepareModifyInventoryRequest(ModificationOrder order);
	}

	public interface IItemUpgradeRequestFactory
	{
		IRequest<ItemUpgradeTransaction> PrepareFinishUpgradeRequest(string upgradeId);
		IRequest<ItemUpgrade> PrepareGetOngoingItemUpgradeRequest(string upgradeId);
		IRequest<IList<ItemUpgrade>> PrepareGetOngoingItemUpgradesRequest(Criteria criteria);
		IRequest<ItemUpgradeTransaction> PrepareSpeedupUpgradeRequest(string upgradeId, Price maximumSpeedupPrice);
		IRequest<ItemUpgrade> PrepareStartUpgradeRequest(UpgradeOrder order, string idempotencyId);
	}

	public interface ILeaderboardRequestFactory
	{
		IRequest<Leaderboard> PrepareGetLeaderboardRequest( string id );
		IRequest<Leaderboard> PrepareGetLeaderboardByNameRequest( string name );
		IRequest<IList<Leaderboard>> PrepareGetLeaderboardsRequest( Criteria criteria );
	}

	public interface IScheduledLeaderboardRequestFactory
	{
		IRequest<ScheduledLeaderboard> PrepareGetLeaderboardRequest( string id );
		IRequest<ScheduledLeaderboard> PrepareGetLeaderboardByNameRequest( string name );
		IRequest<IList<ScheduledLeaderboard>> PrepareGetLeaderboardsRequest( Criteria criteria );
	}

	public interface ILeaguesRequestFactory
	{
		IRequest<LeaguesConfiguration> PrepareGetLeaguesConfigurationRequest(uint? version = null);
		IRequest<PlayerLeagueInfo> PrepareGetCurrentLeagueRequest(string profileId);
		IRequest<Score> PrepareSubmitScoreChangeRequest(string profileId, int value);
		IRequest<IList<Score>> PrepareGetScoresRequest(string profileId, IEnumerable<string> withProfileData = null);
		IRequest<LeagueLeaderboard> PrepareGetLeagueLeaderboardRequest();
	}

	public interface IMessageRequestFactory
	{
		IRequest<IList<Message>> PrepareGetIncomingMessagesRequest(Criteria criteria);
		IRequest<Message> PrepareSendMessageRequest(MessageCreation parameters);
		IRequest<bool?> PrepareDeleteMessageRequest(string messageId);
		IRequest<bool?> PrepareUpdateMessageStatusRequest(string messageId, MessageStatus status);
		IRequest<IList<Topic>> PrepareGetAvailableTopicsRequest();
		IRequest<IList<string>> PrepareGetSubscribedTopicsRequest(string profileId);
		IRequest<bool?> PrepareSubscribeTopicRequest(string profileId, string topicId, PushSubscription pushData);
		IRequest<bool?> PrepareUnsubscribeTopicRequest(string profileId, string topicId, PushSubscription pushData);
	}

	public interface IOAuthRequestFactory
	{
		IRequest<bool?> PrepareDisableAuthenticationRequest(OAuthProvider provider);
		IRequest<AccountOAuth> PrepareEnableAuthenticationRequest(MobileOAuthLoginData loginData);
		IRequest<IList<AccountOAuth>> PrepareGetAuthenticationsRequest(Criteria criteria);
		IRequest<bool?> PrepareUpdateOAuthAccountRequest(string id, AccountOAuth account);
		IRequest<AccountOAuth> PrepareEnableMobileAuthenticationRequest(MobileOAuthLoginData loginData);
	}

	public interface IPeriodicRewardRequestFactory
	{
		IRequest<PeriodicRewardTransaction> PrepareClaimDailyRewardRequest(string profileId);
		IRequest<uint> PrepareGetProgressRequest(string profileId);
		IRequest<PeriodicRewardResetInfo> PrepareGetResetInfoRequest(string profileId);
		IRequest<PeriodicRewardStatusTransaction> PrepareGetPeriodicRewardStatus(string profileId);
		IRequest<PeriodicRewardTransaction> PrepareClaimRewardRequest(string profileId, string periodicRewardLabel);
	}

	public interface IProfileRequestFactory
	{
		IRequest<Profile> PrepareCreateProfileRequest(Profile profile);
		IRequest <bool?> PrepareDeleteProfileRequest(string id);
		IRequest <Profile> PrepareGetProfileRequest(string id);
		IRequest <IList <Profile>> PrepareGetProfilesRequest(string accountId);
		IRequest <IList <Profile>> PrepareGetProfilesRequest(ProfileCriteria criteria);
		IRequest <bool?> PrepareUpdateProfileRequest(string id, Profile profile, string[] propertiesToRemove = null);
		IRequest <uint> PrepareCountProfilesRequest(ProfileCriteria criteria);
	}

	public interface IRelationRequestFactory
	{
		IRequest<Relation> PrepareCreateRelationRequest(RelationCreation relation);
		IRequest<bool?> PrepareDeleteRelationElementRequest(string relationId, string elementId);
		IRequest<bool?> PrepareDeleteRelationElementRequest(string relationId, int ord);
		IRequest<bool?> PrepareDeleteRelationRequest(string relationId);
		IRequest<IList<Relation>> PrepareGetRelationRequest(string relationId);
		IRequest<IList<Relation>> PrepareGetRelationRequest(string relationId, Criteria criteria);
		IRequest<Relation> PrepareGetRelationElementRequest(string relationId, string elementId);
		IRequest<Relation> PrepareGetRelationElementRequest(string relationId, int ord);
		IRequest<bool?> PrepareUpdateRelationElementRequest(string relationId, string elementId, RelationUpdate relation, string[] propertiesToRemove = null);
		IRequest<bool?> PrepareUpdateRelationElementRequest(string relationId, int ord, RelationUpdate relation, string[] propertiesToRemove = null);
	}

	public interface IResourceRequestFactory<TResource> where TResource : BaseResource
	{
		IRequest <TResource> PrepareGetResourceRequest(string id);
		IRequest <TResource> PrepareGetResourceByLabelRequest(string label, uint? version = null);
		IRequest <IList <TResource>> PrepareGetResourcesRequest(Criteria criteria);
	}

	public interface IScoreRequestFactory
	{
		IRequest<Score> PrepareSubmitScoreRequest(string leaderboardId, string profileId, int score);
		IRequest<bool?> PrepareDeleteScoreRequest(string leaderboardId, string profileId);
		IRequest<Score> PrepareGetScoreRequest(string leaderboardId, string profileId);
		IRequest<IList<Score>> PrepareGetScoresRequest(ScoreFilteringParameters parameters);
		IRequest<uint> PrepareGetScoresCountRequest(string leaderboardId);
	}

	public interface IQueryStringFactory
	{
		string FromSimpleParameters(string name, string value);
		string FromCriteria(Criteria criteria);
	}
}
