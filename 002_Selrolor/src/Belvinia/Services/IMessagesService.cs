using System;
using Belvinia.Entities;

namespace Belvinia.Services
{
    /// <summary>
	/// Messages service interface.
	/// </summary>
	public interface IMessagesService : IService
	{
		/// <summary>
		/// Gets or sets ProfilesService instance used for obtaining current profile data.
		/// </summary>
		/// <value>ProfilesService instance.</value>
		IProfilesService ProfilesService { get; set; }

		/// <summary>
		/// Creates message.
		/// </summary>
		/// <param name="msg">Message to create.</param>
		/// <param name="callback">Callback method that will be called with created message as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Create(Message msg, Action<Message> callback, Action<Exception> errorCallback = null);

		/// <summary>
		/// Creates message.
		/// </summary>
		/// <param name="destination">Destination.</param>
		/// <param name="body">Body.</param>
		/// <param name="callback">Callback method that will be called with created message as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void Create(string destination, string body, Action<Message> callback, Action<Exception> errorCallback = null);

		/// <summary>
		/// Gets all messages sent to current profile and optionally all broadcast messages.
		/// </summary>
		/// <param name="callback">Callback method that will be called with messages as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="includeBroadcast">If set to <c>true</c> broadcast messages will also be included in results.</param>
		void GetMyMessages(Action<Message[]> callback, Action<Exception> errorCallback = null, bool includeBroadcast = true);

		/// <summary>
		/// Gets messages specified in criteria sent to current profile and optionally all broadcast messages.
		/// </summary>
		/// <param name="criteria">Criteria.</param>
		/// <param name="callback">Callback method that will be called with messages as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="includeBroadcast">If set to <c>true</c> broadcast messages will also be included in results.</param>
		void Get(Criteria criteria, Action<Message[]> callback, Action<Exception> errorCallback = null, bool includeBroadcast = true);

        /// <summary>
        /// Receives the attachment to the passed profile's inventory.
        /// </summary>
        /// <param name="msg">Message.</param>
        /// <param name="profileId">Profile identifier.</param>
        /// <param name="callback">Callback method that will be called after operation successfully finished.</param>
        /// <param name="errorCallback">Error callback method (optional).</param>
        /// <param name="inventoryName">Inventory name. (Optional, if empty this goes to the default inventory.)</param>
        void ReceiveAttachment(Message msg, string profileId, Action callback, Action<Exception> errorCallback, string inventoryName = null);

        /// <summary>
        /// Receives the attachment to the passed profile's inventory.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="profileId">Profile identifier.</param>
        /// <param name="applicationId">Application identifier.</param>
        /// <param name="callback">Callback method that will be called after operation successfully finished.</param>
        /// <param name="errorCallback">Error callback method (optional).</param>
        /// <param name="inventoryName">Inventory name. (Optional, if empty this goes to the default inventory.)</param>
        void ReceiveAttachment(string id, string profileId, string applicationId, Action callback, Action<Exception> errorCallback, string inventoryName = null);
    }
}
