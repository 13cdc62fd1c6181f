using System;
using UnityEngine;

namespace Selrolor.TdF
{
	/// <summary>Writes the game's log lines by priority; errors also go to the analytics as error events.</summary>
	public class LoggingService : ILoggingService
	{
		public void Log(LoggingCategory category, LoggingPiority priority, string message, Exception ex = null)
		{
			string line = "[" + category + "] " + message + (ex != null ? " - " + ex.Message : string.Empty);
			switch (priority)
			{
			case LoggingPiority.ERROR:
				Debug.LogError(line);
				GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, line);
				break;
			case LoggingPiority.WARNING:
				Debug.LogWarning(line);
				break;
			default:
				Debug.Log(line);
				break;
			}
		}
	}
}
