using System;
using Selrolor.Belvinia.Entities;
using Selrolor.Belvinia.EntityFactories;
using Selrolor.Belvinia.Logging;
using Selrolor.Belvinia.Protocol.JSON;
using UnityEngine;

namespace Selrolor.Belvinia.Services
{
	/// <summary>
	/// The waits of the request layer, as yield instructions of the frame loop.
	/// </summary>
	public class DelayFactory
	{
		public object PollDelay()
		{
			return new WaitForSecondsRealtime(0.5f);
		}

		public object RetryDelay()
		{
			return new WaitForSecondsRealtime(1f);
		}
	}

	/// <summary>
	/// Where the game finds the SDK: the server, the application and every request factory.
	/// One setting, BELVINIA_URL (an environment variable read at start, or Configure), names the server and the
	/// application as http://HOST:PORT/APPLICATION_ID.
	/// </summary>
	public static class Registry
	{
		public const string SettingName = "BELVINIA_URL";
		public const string MaintenanceInfoHost = "https://maintenance-info.example";

		public static string ServerUrl { get; private set; }
		public static string ApplicationId { get; private set; }
		public static uint MaxAsyncPoolRequests { get; private set; }

		public static IMultiChannelLogger Log { get; private set; }
		public static RequestLogger RequestLogger { get; private set; }
		public static ITextProtocolSerializer ProtocolSerializer { get; private set; }
		public static PlatformExceptionFactory PlatformExceptionFactory { get; private set; }
		public static DelayFactory DelayFactory { get; private set; }
		public static IHttpRequestHandlerFactory BelviniaRequestHandlerFactory { get; private set; }
		public static IHttpRequestHandlerFactory ExternalRequestHandlerFactory { get; private set; }
		public static ISessionProvider SessionProvider { get; private set; }

		public static IAsyncPollRequestFactory AsyncPollRequestFactory { get; private set; }
		public static IExternalDownloadRequestFactory ExternalDownloadRequestFactory { get; private set; }
		public static IMaintenanceInfoProvider MaintenanceInfoProvider { get; private set; }
		public static IAccountRequestFactory AccountRequestFactory { get; private set; }
		public static ISessionRequestFactory SessionRequestFactory { get; private set; }
		public static IOAuthRequestFactory OAuthRequestFactory { get; private set; }
		public static IAccountPersistenceManager AccountPersistenceManager { get; private set; }
		public static IProfileRequestFactory ProfileRequestFactory { get; private set; }
		public static IScoreRequestFactory ScoreRequestFactory { get; private set; }
		public static ILeaderboardRequestFactory LeaderboardRequestFactory { get; private set; }
		public static IScheduledLeaderboardRequestFactory ScheduledLeaderboardRequestFactory { get; private set; }
		public static ILeaguesRequestFactory LeaguesRequestFactory { get; private set; }
		public static IClanRequestFactory ClanRequestFactory { get; private set; }
		public static IClanInvitationRequestFactory ClanInvitationRequestFactory { get; private set; }
		public static IClanLeaderboardRequestFactory ClanLeaderboardRequestFactory { get; private set; }
		public static IInventoryRequestFactory InventoryRequestFactory { get; private set; }
		public static IExchangeRequestFactory ExchangeRequestFactory { get; private set; }
		public static ITransactionRequestFactory<GenericTransaction> TransactionRequestFactory { get; private set; }
		public static IItemUpgradeRequestFactory ItemUpgradeRequestFactory { get; private set; }
		public static IGachaRequestFactory GachaRequestFactory { get; private set; }
		public static IIAPAppleRequestFactory IAPAppleRequestFactory { get; private set; }
		public static IIAPGoogleRequestFactory IAPGoogleRequestFactory { get; private set; }
		public static IIAPAmazonRequestFactory IAPAmazonRequestFactory { get; private set; }
		public static IPeriodicRewardRequestFactory PeriodicRewardRequestFactory { get; private set; }
		public static IAchievementRequestFactory AchievementRequestFactory { get; private set; }
		public static IMessageRequestFactory MessageRequestFactory { get; private set; }
		public static IRelationRequestFactory RelationRequestFactory { get; private set; }
		public static IFriendListRequestFactory FriendListRequestFactory { get; private set; }
		public static IUtilsRequestFactory UtilsRequestFactory { get; private set; }
		public static IResourceRequestFactory<Setting> SettingResourceRequestFactory { get; private set; }
		public static IResourceRequestFactory<FileHandler> FileResourceRequestFactory { get; private set; }
		public static IResourceRequestFactory<Item> ItemResourceRequestFactory { get; private set; }
		public static IResourceRequestFactory<IAPPackage> IAPPackageResourceRequestFactory { get; private set; }
		public static IResourceRequestFactory<Achievement> AchievementResourceRequestFactory { get; private set; }
		public static IResourceRequestFactory<LeaguesConfiguration> LeaguesConfigurationResourceRequestFactory { get; private set; }

		static Registry()
		{
			Configure(Environment.GetEnvironmentVariable(SettingName));
		}

		/// <summary>
		/// Points the SDK at a server and application (http://HOST:PORT/APPLICATION_ID) and makes its factories anew.
		/// </summary>
		public static void Configure(string belviniaUrl)
		{
			ServerUrl = null;
			ApplicationId = null;
			if (!string.IsNullOrEmpty(belviniaUrl))
			{
				var url = belviniaUrl.TrimEnd('/');
				int split = url.LastIndexOf('/');
				ServerUrl = url.Substring(0, split);
				ApplicationId = url.Substring(split + 1);
			}
			MaxAsyncPoolRequests = 10;

			Log = new MultiChannelLogger(Debug.unityLogger) { Severity = LogSeverity.Info };
			RequestLogger = new RequestLogger(Log);
			ProtocolSerializer = new JSONProtocolSerializer();
			PlatformExceptionFactory = new PlatformExceptionFactory();
			DelayFactory = new DelayFactory();
			BelviniaRequestHandlerFactory = new HttpRequestHandlerFactory();
			var external = new HttpRequestHandlerFactory();
			if (ServerUrl != null)
				external.Redirects[MaintenanceInfoHost] = ServerUrl + "/maintenance";
			ExternalRequestHandlerFactory = external;
			SessionProvider = new SessionProvider(new PlayerPrefsCredentialSource());

			AsyncPollRequestFactory = new AsyncPollRequestFactory();
			ExternalDownloadRequestFactory = new ExternalDownloadRequestFactory();
			MaintenanceInfoProvider = new S3MaintenanceInfoProvider(ApplicationId, ExternalDownloadRequestFactory, ProtocolSerializer);
			AccountRequestFactory = new AccountRequestFactory();
			SessionRequestFactory = new SessionRequestFactory();
			OAuthRequestFactory = new OAuthRequestFactory();
			AccountPersistenceManager = new AccountPersistenceManager(OAuthProviders.Facebook, OAuthRequestFactory);
			ProfileRequestFactory = new ProfileRequestFactory();
			ScoreRequestFactory = new ScoreRequestFactory();
			LeaderboardRequestFactory = new LeaderboardRequestFactory();
			ScheduledLeaderboardRequestFactory = new ScheduledLeaderboardRequestFactory();
			LeaguesRequestFactory = new LeaguesRequestFactory();
			ClanRequestFactory = new ClanRequestFactory();
			ClanInvitationRequestFactory = new ClanInvitationRequestFactory();
			ClanLeaderboardRequestFactory = new ClanLeaderboardRequestFactory();
			InventoryRequestFactory = new InventoryRequestFactory();
			ExchangeRequestFactory = new ExchangeRequestFactory();
			TransactionRequestFactory = new TransactionRequestFactory<GenericTransaction>(new GenericTransactionFactory());
			ItemUpgradeRequestFactory = new ItemUpgradeRequestFactory();
			GachaRequestFactory = new GachaRequestFactory();
			IAPAppleRequestFactory = new IAPAppleRequestFactory();
			IAPGoogleRequestFactory = new IAPGoogleRequestFactory();
			IAPAmazonRequestFactory = new IAPAmazonRequestFactory();
			PeriodicRewardRequestFactory = new PeriodicRewardRequestFactory();
			AchievementRequestFactory = new AchievementRequestFactory();
			MessageRequestFactory = new MessageRequestFactory();
			RelationRequestFactory = new RelationRequestFactory();
			FriendListRequestFactory = new FriendListRequestFactory(RelationRequestFactory);
			UtilsRequestFactory = new UtilsRequestFactory();
			SettingResourceRequestFactory = new ResourceRequestFactory<Setting>(new SettingFactory(), Setting.TypeIdentifier);
			FileResourceRequestFactory = new ResourceRequestFactory<FileHandler>(new FileHandlerFactory(ServerUrl == null ? null : new Uri(ServerUrl).Scheme), FileHandler.TypeIdentifier);
			ItemResourceRequestFactory = new ResourceRequestFactory<Item>(new ItemFactory<Item>(), Item.TypeIdentifier);
			IAPPackageResourceRequestFactory = new ResourceRequestFactory<IAPPackage>(new IAPPackageFactory(), IAPPackage.TypeIdentifier);
			AchievementResourceRequestFactory = new ResourceRequestFactory<Achievement>(new AchievementFactory(), Achievement.TypeIdentifier);
			LeaguesConfigurationResourceRequestFactory = new ResourceRequestFactory<LeaguesConfiguration>(new LeaguesConfigurationFactory(), LeaguesConfiguration.TypeIdentifier);
		}
	}
}
