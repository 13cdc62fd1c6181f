/*
 * Defines log priority and category enums, and one Log entry point that takes both, a message and
 * an optional exception.
 */
using UnityEngine;

namespace Selrolor.TdF
{
    public enum LoggingPiority
    {
        /// <summary>
        /// NONE, value 0, is the default of both enums.
        /// </summary>
        NONE = 0,

        INFO = 1,
        WARNING = 2,
        ERROR = 3
    }

    public enum LoggingCategory
    {
        NONE = 0,

        OTHER = 1,
        SERVER = 2,
        GAMEPLAY = 3,
        IAP = 4
    }

	public interface ILoggingService
	{
        //-------------LOG----------------

        void Log(LoggingCategory category, LoggingPiority priority, string message, System.Exception ex = null);
    }
}
