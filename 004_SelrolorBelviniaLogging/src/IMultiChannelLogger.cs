/*
 * Defines a logger contract that routes messages by named channel and severity, with per-channel
 * muting.
 */
namespace Selrolor.Belvinia.Logging
{
    public interface IMultiChannelLogger
    {
        LogSeverity Severity { get; set; }
        void Log(string channel, LogSeverity severity, string message);

        void Log(string channel, LogSeverity severity, string message, params object[] formatArgs);
        void MuteChannel(string channel);
        void UnmuteChannel(string channel);
    }

    /// <summary>
    /// Members rank by declaration order, Debug lowest and Error highest.
    /// </summary>
    public enum LogSeverity
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
