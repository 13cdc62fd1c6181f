using System;
using Belvinia.Entities;

namespace Belvinia.Services
{
	/// <summary>
	/// Wrapper for periodic reward services providing reward retrieval and management.
	/// </summary>
	public interface IPeriodicRewardService
	{
		/// <summary>
		/// Gets the daily reward.
		/// </summary>
		/// <param name="callback">Callback method that will be called with PeriodicReward as argument.</param>
		/// <param name="errorCallback">Error callback method (optional)</param>
		void GetDailyReward(Action<PeriodicReward> callback, Action<Exception> errorCallback);

		/// <summary>
		/// Gets the daily reward reset time.
		/// </summary>
		/// <param name="callback">Callback method that will be called with reset info structure as argument.</param>
		/// <param name="errorCallback">Error callback method (optional)</param>
		void GetDailyRewardResetTime(Action<PeriodicRewardResetInfo> callback, Action<Exception> errorCallback);

		/// <summary>
		/// Gets the daily reward progress on consecutive day resulting with 
		/// getting the periodic daily reward.
		/// </summary>
		/// <param name="callback">Callback method that will be called with daily reward progress as argument</param>.
		/// <param name="errorCallback">Error callback method (optional)</param>
		void GetDailyRewardProgress(Action<int> callback, Action<Exception> errorCallback);

		/// <summary>
		/// Gets the hourly reward.
		/// </summary>
		/// <param name="callback">Callback method that will be called with PeriodicReward as argument.</param>
		/// <param name="errorCallback">Error callback method (optional)</param>
		void GetHourlyReward(Action<PeriodicReward> callback, Action<Exception> errorCallback);

		/// <summary>
		/// Gets the hourly reward reset time of next reward and current hour.
		/// </summary>
		/// <param name="callback">Callback method that will be called with reset info structure as argument.</param>
		/// <param name="errorCallback">Error callback method (optional)</param>
		void GetHourlyRewardResetTime(Action<PeriodicRewardResetInfo> callback, Action<Exception> errorCallback);

		/// <summary>
		/// Gets the hourly reward progress which shows how long time is from start of hour and how long time is to end of hour.
		/// </summary>
		/// <param name="callback">Callback method that will be called with hourly reward progress as argument</param>
		/// <param name="errorCallback">Error callback method (optional)</param>
		void GetHourlyRewardProgress(Action<int> callback, Action<Exception> errorCallback);
	}
}
