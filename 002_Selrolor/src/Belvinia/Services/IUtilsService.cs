using System;
using Belvinia.Entities;

namespace Belvinia.Services
{
	/// <summary>
	/// Utils service interface.
	/// </summary>
	public interface IUtilsService
	{
		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <param name="callback">Callback method which will be called with platform version as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetVersion(Action<PlatformVersion> callback, Action<Exception> errorCallback = null);

		/// <summary>
		/// Gets the time.
		/// </summary>
		/// <param name="callback">Callback method wchich will be called with current date and time as argument.</param>
		/// <param name="errorCallback">Error callback method (optional).</param>
		void GetTime(Action<DateTime> callback, Action<Exception> errorCallback = null);
    }
}
