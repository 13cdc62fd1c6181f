using System;
using Belvinia.Entities;
using Belvinia.Entities.Inventory;

namespace Belvinia.Services
{
	/// <summary>
	/// Inventory service interface.
	/// </summary>
	public interface IInventoryService : IService
	{
		/// <summary>
		/// Gets or sets ProfilesService instance used for obtaining current profile data.
		/// </summary>
		/// <value>ProfilesService instance.</value>
		IProfilesService ProfilesService { get; set; }

		/// <summary>
		/// Sets IRelationsService instance.
		/// </summary>
		/// <value>IRelationsService instance.</value>
		IRelationsService RelationsService { get; set; }

		/// <summary>
		/// View profiles inventory used at Add and Remove operations.
		/// </summary>
		/// <param name="callbackWithItems">Set the callback method to be performed after the operation.</param>
		/// <param name="errorCallback">Set the error callback method to be performed after operation error.</param>
		/// <param name="inventoryName">Label of the inventory that you are viewing.</param>
		/// <param name="customHeaders">Custom HTTP headers (optional).</param>
		void GetMyInventory(Action<ItemsCollection> callbackWithItems, Action<Exception> errorCallback = null, string inventoryName = null, HeaderCollection customHeaders = null);

		/// <summary>
		/// View other profiles inventory used at Add and Remove operations.
		/// </summary>
		/// <param name="profileID">Id of the profile you wnat to get inventory from.</param>
		/// <param name="callbackWithItems">Set the callback method to be performed after the operation.</param>
		/// <param name="errorCallback">Set the error callback method to be performed after operation error.</param>
		/// <param name="applicationID">Id of the application that profile comes from.</param>
		/// <param name="inventoryName">Label of the inventory that you are viewing.</param>
		/// <param name="customHeaders">Custom HTTP headers (optional).</param>
		void GetProfileInventory(string profileID, Action<ItemsCollection> callbackWithItems = null, Action<Exception> errorCallback = null, string applicationID = null, string inventoryName = null, HeaderCollection customHeaders = null);

		/// <summary>
		/// Adds an item to current profile's inventory.
		/// </summary>
		/// <param name="itemLabel">Wished item's label.</param>
		/// <param name="quantity">Quantity of the item to add.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="inventoryName">Name of the inventory the item is to be added to (if left blank, the item will be added to the default (first in the provided array) inventory).</param>
		/// <param name="customHeaders">Custom HTTP headers. (optional).</param>
		void AddItemToMyInventory(string itemLabel, uint quantity = 1, Action<bool> callback = null, Action<Exception> errorCallback = null, string inventoryName = null, HeaderCollection customHeaders = null);

		/// <summary>
		/// Adds an item to another profile's inventory.
		/// </summary>
		/// <param name="profileID">Wished profile's id.</param>
		/// <param name="itemLabel">Wished item's label.</param>
		/// <param name="quantity">Quantity of the item to add.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="applicationID">Application id. If empty, current application will be used.</param>
		/// <param name="inventoryName">Name of the inventory the item is to be added to (if left blank, the item will be added to the default (first in the provided array) inventory).</param>
		/// <param name="customHeaders">Custom HTTP headers (optional).</param>
		void AddItemToInventory(string profileID, string itemLabel, uint quantity = 1, Action<bool> callback = null, Action<Exception> errorCallback = null, string applicationID = null, string inventoryName = null, HeaderCollection customHeaders = null);

		/// <summary>
		/// Adds multiple items to current profile's inventory.
		/// </summary>
		/// <param name="items">Collection of items that are to be added.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="inventoryName">Name of the inventory the items are to be added to (if left blank, the item will be added to the default (first in the provided array) inventory).</param>
		/// <param name="customHeaders">Custom HTTP headers (optional).</param>
		void AddItemsToMyInventory(ItemsCollection items, Action<bool> callback = null, Action<Exception> errorCallback = null, string inventoryName = null, HeaderCollection customHeaders = null);

		/// <summary>
		/// Adds multiple items to another profile's inventory.
		/// </summary>
		/// <param name="profileID">Id of a certain profile.</param>
		/// <param name="items">Collection of items that are to be added.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="applicationID">Application id. If empty, current application will be used.</param>
		/// <param name="inventoryName">Name of the inventory the items are to be added to (if left blank, the item will be added to the default (first in the provided array) inventory).</param>
		/// <param name="customHeaders">Custom HTTP headers (optional).</param>
		void AddItemsToInventory(string profileID, ItemsCollection items, Action<bool> callback = null, Action<Exception> errorCallback = null, string applicationID = null, string inventoryName = null, HeaderCollection customHeaders = null);

		/// <summary>
		/// Removes the item from current profile's inventory.
		/// </summary>
		/// <param name="itemLabel">Wished item's label.</param>
		/// <param name="quantity">Quantity of the item to remove.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="inventoryName">Name of the inventory the item is to be removed from (if left blank, the item will be removed from the default (first in the provided array) inventory).</param>
		/// <param name="customHeaders">Custom HTTP headers (optional).</param>
		void RemoveItemFromMyInventory(string itemLabel, uint quantity = 1, Action<bool> callback = null, Action<Exception> errorCallback = null, string inventoryName = null, HeaderCollection customHeaders = null);

		/// <summary>
		/// Removes the item from other profile's inventory.
		/// </summary>
		/// <param name="profileID">Wished profile's id.</param>
		/// <param name="itemLabel">Wished item's label.</param>
		/// <param name="quantity">Quantity of the item to remove.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="applicationID">Application id. If empty, current application will be used.</param>
		/// <param name="inventoryName">Name of the inventory the items are to be removed from (if left blank, the item will be removed from the default (first in the provided array) inventory).</param>
		/// <param name="customHeaders">Custom HTTP headers (optional).</param>
		void RemoveItemFromInventory(string profileID, string itemLabel, uint quantity = 1, Action<bool> callback = null, Action<Exception> errorCallback = null, string applicationID = null, string inventoryName = null, HeaderCollection customHeaders = null);

		/// <summary>
		/// Removes the items from current profile's inventory.
		/// </summary>
		/// <param name="items">Collection of items that are to be hcanged.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="inventoryName">Name of the inventory the items are to be removed from (if left blank, the item will be removed from the default (first in the provided array) inventory).</param>
		/// <param name="customHeaders">Custom HTTP headers (optional).</param>
		void RemoveItemsFromMyInventory(ItemsCollection items, Action<bool> callback = null, Action<Exception> errorCallback = null, string inventoryName = null, HeaderCollection customHeaders = null);

		/// <summary>
		/// Removes the items from current profile's inventory.
		/// </summary>
		/// <param name="profileID">Id of a certain profile.</param>
		/// <param name="items">Collection of items that are to be hcanged.</param>
		/// <param name="callback">Callback method (optional).</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="applicationID">Application id. If empty, current application will be used.</param>
		/// <param name="inventoryName">Name of the inventory the items are to be removed from (if left blank, the item will be removed from the default (first in the provided array) inventory).</param>
		/// <param name="customHeaders">Custom HTTP headers (optional).</param>
		void RemoveItemsFromInventory(string profileID, ItemsCollection items, Action<bool> callback = null, Action<Exception> errorCallback = null, string applicationID = null, string inventoryName = null, HeaderCollection customHeaders = null);
		
		/// <summary>
		/// Create empty inventory for given profile.
		/// </summary>
		/// <param name="profileID">Selected profile id.</param>
		/// <param name="callback">Callback with created Inventory object as argument</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void CreateEmptyInventory(string profileID, Action<Entities.Inventory> callback = null, Action<Exception> errorCallback = null);
    }
}
