/*
 * Forwards channel-tagged messages to a Unity ILogger, dropping those from muted channels or below
 * the Severity threshold. Both Log overloads and the mute methods share one set of muted channel
 * names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Selrolor.Belvinia.Logging
{
    public class MultiChannelLogger : IMultiChannelLogger
    {
        private readonly HashSet<string> mutedChannels;
        private readonly ILogger unityLogger;

        /// <summary>
        /// Defaults to Debug, the lowest value, so severity filters nothing until it is raised.
        /// </summary>
        public LogSeverity Severity { get; set; }

        public MultiChannelLogger(ILogger unityLogger)
        {
            mutedChannels = new HashSet<string>();
            this.unityLogger = unityLogger;
        }

        public void Log(string channel, LogSeverity severity, string message)
        {
            if (mutedChannels.Contains(channel))
                return;
            // Compares enum values; with Severity set to Warning, Debug and Info messages are
            // dropped.
            if (severity < Severity)
                return;
            var type = ToUnityLogType(severity);
            var text = message;
            // A null or empty channel logs the bare message; otherwise channel "net" with message
            // "hi" gives "[net] hi".
            if (!string.IsNullOrEmpty(channel))
                text = string.Format("[{0}] {1}", channel, message);
            unityLogger.Log(type, text);
        }

        public void Log(string channel, LogSeverity severity, string message, params object[] formatArgs)
        {
            // Formatting runs before the mute and severity checks, so it happens even for messages
            // that are then dropped.
            Log(channel, severity, string.Format(message, formatArgs));
        }

        public void MuteChannel(string channel)
        {
            mutedChannels.Add(channel);
        }

        public void UnmuteChannel(string channel)
        {
            mutedChannels.Remove(channel);
        }

        private LogType ToUnityLogType(LogSeverity severity)
        {
            switch (severity)
            {
                // Debug and Info both map to LogType.Log, so Unity shows them alike.
                case LogSeverity.Debug: return LogType.Log;
                case LogSeverity.Info: return LogType.Log;
                case LogSeverity.Warning: return LogType.Warning;
                case LogSeverity.Error: return LogType.Error;
                default: return LogType.Log;
            }
        }
    }
}
