using System;
using Belvinia.Entities;

namespace Belvinia.Services
{
	/// <summary>
	/// Transactions service interface.
	/// </summary>
	public interface ITransactionsService
	{
		/// <summary>
		/// Gets current profile's transactions.
		/// </summary>
		/// <param name="callback">Callback method that will return an array of transactions as argument.</param>
		/// <param name="additionalFilters">Additional filters</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetMyTransactions(Action<Transaction[]> callback, Action<Exception> errorCallback = null, Criteria additionalFilters = null);

		/// <summary>
		/// Buys the non-generic item.
		/// </summary>
		/// <param name="name">Item's name.</param>
		/// <param name="price">Price.</param>
		/// <param name="callback">Callback method that will be called with transaction as parameter.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="promotion">Promotion.</param>
		void BuyItem(string name, Price price, Action<BuyTransaction> callback, Action<Exception> errorCallback = null, int quantity = 1, PromotionPackage promotion = null);

		/// <summary>
		/// Buys the non-generic item.
		/// </summary>
		/// <param name="profileId">Profile id.</param>
		/// <param name="name">Item's name.</param>
		/// <param name="price">Price.</param>
		/// <param name="callback">Callback method that will be called with transaction as parameter.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="promotionLabel">Promotion's label.</param>
		void BuyItem(string profileId, string name, Price price, Action<BuyTransaction> callback, Action<Exception> errorCallback = null, int quantity = 1, string promotionLabel = null);

		/// <summary>
		/// Buys the generic item.
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="price">Price.</param>
		/// <param name="callback">Callback method that will be called with transaction as parameter.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="promotion">Promotion.</param>
		void BuyItem<TItem>(TItem item, Price price, Action<BuyTransaction> callback, Action<Exception> errorCallback = null, int quantity = 1, PromotionPackage promotion = null) where TItem : Item;

		/// <summary>
		/// Buys the generic item.
		/// </summary>
		/// <param name="profileId">Profile id.</param>
		/// <param name="item">Item.</param>
		/// <param name="price">Price.</param>
		/// <param name="callback">Callback method that will be called with transaction as parameter.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="promotion">Promotion.</param>
		void BuyItem<TItem>(string profileId, TItem item, Price price, Action<BuyTransaction> callback, Action<Exception> errorCallback = null, int quantity = 1, PromotionPackage promotion = null) where TItem : Item;

		/// <summary>
		/// Buys the non-generic item package.
		/// </summary>
		/// <param name="name">Item's name.</param>
		/// <param name="price">Price.</param>
		/// <param name="callback">Callback method that will be called with transaction as parameter.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="promotion">Promotion.</param>
		void BuyPackage(string name, Price price, Action<BuyTransaction> callback, Action<Exception> errorCallback = null, int quantity = 1, PromotionPackage promotion = null);

		/// <summary>
		/// Buys the non-generic item package.
		/// </summary>
		/// <param name="profileId">Profile id.</param>
		/// <param name="name">Item's name.</param>
		/// <param name="price">Price.</param>
		/// <param name="callback">Callback method that will be called with transaction as parameter.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="promotionLabel">Promotion's label.</param>
		void BuyPackage(string profileId, string name, Price price, Action<BuyTransaction> callback, Action<Exception> errorCallback = null, int quantity = 1, string promotionLabel = null);

		/// <summary>
		/// Buys the generic item package.
		/// </summary>
		/// <param name="package">Item package.</param>
		/// <param name="price">Price.</param>
		/// <param name="callback">Callback method that will be called with transaction as parameter.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="promotion">Promotion.</param>
		void BuyPackage<TPackage>(TPackage package, Price price, Action<BuyTransaction> callback, Action<Exception> errorCallback = null, int quantity = 1, PromotionPackage promotion = null) where TPackage : ItemPackage;

		/// <summary>
		/// Buys the generic item package.
		/// </summary>
		/// <param name="profileId">Profile id.</param>
		/// <param name="package">Item package.</param>
		/// <param name="price">Price.</param>
		/// <param name="callback">Callback method that will be called with transaction as parameter.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="promotion">Promotion.</param>
		void BuyPackage<TPackage>(string profileId, TPackage package, Price price, Action<BuyTransaction> callback, Action<Exception> errorCallback = null, int quantity = 1, PromotionPackage promotion = null) where TPackage : ItemPackage;
    }
}
