/*
 * Writes HTTP request and response details from an IHttpRequestHandler to the "http" logger
 * channel at Debug severity, and can also append a one-line summary of each to a text file.
 * LogRequest and LogResponse work independently of each other. Each call stamps its output with
 * one UTC timestamp, shared by the log line and the file line.
 */
using System;
using Selrolor.Belvinia.Utils;
using System.IO;

namespace Selrolor.Belvinia.Logging
{
    public class RequestLogger
    {
        public const string CHANNEL_NAME = "http";
        /// <summary>
        /// Relative path, so File.AppendAllText resolves it against the process's current directory
        /// and creates the file if it is absent.
        /// </summary>
        private const string communicationLogFile = "communication.txt";
        private readonly IMultiChannelLogger logger;
        private bool writeCommunicationToFile;

        public RequestLogger(IMultiChannelLogger logger, bool writeCommunicationToFile = false )
        {
            this.logger = logger;
            this.writeCommunicationToFile = writeCommunicationToFile;
        }

        public void LogRequest(IHttpRequestHandler handler, bool withBody = true )
        {
            var body = withBody ? handler.RequestTextBody : string.Empty;
            string time = GetCurrentTime();

            // Placeholders are numbered out of argument order: {4} is the time, so the line starts
            // with the timestamp.
            logger.Log(CHANNEL_NAME, LogSeverity.Debug, "{4} Sending HTTP request: {0} {1}\nHeaders:{2}\n{3}",
                handler.Method,
                handler.URL,
                handler.RequestHeaders,
                body,
                time );

            // File output ignores the logger's mute and severity settings, so it still happens
            // when the http channel is muted.
            if (writeCommunicationToFile)
            {
               string message = string.Format("{0} REQUEST {1} {2} {3}\n", time, handler.Method, handler.URL, body);
               File.AppendAllText(communicationLogFile, message);
            }
        }

        public void LogResponse(IHttpRequestHandler handler, bool withBody = true)
        {
            string time = GetCurrentTime();

            // A status code of 0 is treated as no response, so the connection error message is
            // logged instead of a body.
            if (handler.ResponseStatusCode == 0)
            {
                logger.Log(CHANNEL_NAME, LogSeverity.Debug, "{1} Response was not received due to connection error: {0}", handler.ResponseConnectionErrorMessage, time );

                if (writeCommunicationToFile)
                {
                    string message = string.Format("{0} NO_RESPONSE {1} {2}\n", time, handler.Method, handler.URL);
                    File.AppendAllText(communicationLogFile, message);
                }
            }
            else
            {
                var body = withBody ? handler.ResponseTextBody : string.Empty;
                logger.Log(CHANNEL_NAME, LogSeverity.Debug, "{2} Received HTTP response with status code {0}\n{1}", handler.ResponseStatusCode,
                    body, time );

                if (writeCommunicationToFile)
                {
                    string message = string.Format("{0} RESPONSE {1} {2} {3}\n", time, handler.Method, handler.URL, body);
                    File.AppendAllText(communicationLogFile, message);
                }
            }
        }

        private string GetCurrentTime()
        {
            return Utils.Utils.ToISODateTimeFormat(DateTime.UtcNow);
        }
    }
}
