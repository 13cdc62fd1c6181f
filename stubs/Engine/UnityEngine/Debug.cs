// Stand-in for UnityEngine's logging (Debug, ILogger, LogType): writes to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public interface ILogger
    {
        void Log(LogType logType, object message);
    }

    public class Logger : ILogger
    {
        public void Log(LogType logType, object message)
        {
            var line = logType == LogType.Log ? Convert.ToString(message) : logType + ": " + message;
            if (logType == LogType.Log)
                Console.Out.WriteLine(line);
            else
                Console.Error.WriteLine(line);
            Exception exception = message as Exception;
            Application.RaiseLog(exception != null ? exception.GetType().Name + ": " + exception.Message : Convert.ToString(message),
                exception != null ? exception.StackTrace : "", logType);
        }
    }

    public static class Debug
    {
        public static readonly ILogger unityLogger = new Logger();

        public static void Log(object message)
        {
            unityLogger.Log(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            unityLogger.Log(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            unityLogger.Log(LogType.Error, message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            unityLogger.Log(LogType.Error, string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            unityLogger.Log(LogType.Exception, exception);
        }
    }
}
