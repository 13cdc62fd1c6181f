using System;
using Belvinia.Entities;

namespace Belvinia.Services
{
	/// <summary>
	/// Topics service interface.
	/// </summary>
	public interface ITopicsService : IService
	{
		/// <summary>
		/// Gets or sets ProfilesService instance used for obtaining current profile data.
		/// </summary>
		/// <value>ProfilesService instance.</value>
		IProfilesService ProfilesService { get; set; }

		/// <summary>
		/// Gets or sets ISessionsService instance used, when push subscribre has been attached to current session.
		/// </summary>
		/// <value>ISessionsService instance.</value>
		ISessionsService SessionsService { get; set; }

		/// <summary>
		/// Gets the topics.
		/// </summary>
		/// <param name="criteria">Criteria.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Get(Criteria criteria, Action<Topic[]> callback = null, Action<Exception> errorCallback = null);

		/// <summary>
		/// Subscribes device of the current session to topic with passed topicId and with specified push properties.
		/// If subscription is already present, then its properties are updated by provided values.
		/// </summary>
		/// <param name="topicId">Topic identifier.</param>
		/// <param name="pushProperties">Push properties which identifies device of current session to which subscription is related.
		/// If not provided, specified parameter is retrieved automatically from device.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Subscribe(string topicId, PushSettings pushProperties = null, Action callback = null, Action<Exception> errorCallback = null);

		/// <summary>
		/// Unsubscribes device of the current session from topic with passed topicId.
		/// </summary>
		/// <param name="topicId">Topic identifier.</param>
		/// <param name="pushProperties">Push properties which identifies device of current session to which subscription is related.
		/// If not provided, specified parameter is retrieved automatically from device.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Unsubscribe(string topicId, PushSettings pushProperties = null, Action callback = null, Action<Exception> errorCallback = null);

		/// <summary>
		/// Modifies subscription of the current profile to the topic with passed topicId.
		/// </summary>
		/// <param name="topicId">Topic identifier.</param>
		/// <param name="devicesToSubscribe">Array of push properties which, for each of them, identifies devices of current session to which are (new) subscriptions related.
		/// If there are already present subscriptions for some of the push properties, then its properties are updated by provided values.</param>
		/// <param name="devicesToUnsubscribe">Array of push properties which, for each of them, identifies devices of current session from which are subscriptions removed.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void ModifySubscription(string topicId, PushSettings[] devicesToSubscribe = null, PushSettings[] devicesToUnsubscribe = null, Action callback = null, Action<Exception> errorCallback = null);

		/// <summary>
		/// Gets the all topics ids which has subscriptions related to the selected profile.
		/// </summary>
		/// <param name="callback">Callback method (required).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetMySubscribedTopics(Action<string[]> callback, Action<Exception> errorCallback = null);
    }
}
