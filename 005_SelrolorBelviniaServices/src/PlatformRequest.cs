using System;
using System.Collections;
using Selrolor.Belvinia.Logging;

namespace Selrolor.Belvinia.Services
{
	/// <summary>
	/// A request to the Belvinia server: it opens a session first where the request requires one, sends the
	/// exchange, repeats it while the connection fails, and hands the answer to the subclass.
	/// </summary>
	public abstract class PlatformRequest<T> : IRequest<T>, IAbortable, IProgressTrackable
	{
		private bool aborted;

		public T Result { get; protected set; }
		public Exception Error { get; protected set; }
		public bool IsFinished { get; protected set; }
		public bool IsSuccessful { get { return IsFinished && Error == null; } }
		public float Progress { get { return IsFinished ? 1f : 0f; } }

		public IHttpRequestHandler Handler { get; set; }
		public bool RequireSession { get; set; }

		public IExceptionFactory ExceptionFactory { get; set; }
		public ITextProtocolSerializer ProtocolSerializer { get; set; }
		public IHttpRequestHandlerFactory RequestHandlerFactory { get; set; }

		public event Action AbortRequested;

		protected PlatformRequest()
		{
			ExceptionFactory = Registry.PlatformExceptionFactory;
			ProtocolSerializer = Registry.ProtocolSerializer;
			RequestHandlerFactory = Registry.BelviniaRequestHandlerFactory;
		}

		public virtual IEnumerator Send()
		{
			Error = null;
			IsFinished = false;
			yield return SendRequest(Handler);
			yield return FilterRetryableErrors(Handler, HandleResponse, 3);
			IsFinished = true;
		}

		public void Abort()
		{
			aborted = true;
			if (AbortRequested != null)
				AbortRequested();
			if (Handler != null)
				Handler.Abort();
		}

		protected abstract IEnumerator HandleResponse(IHttpRequestHandler handler);

		/// <summary>
		/// Sends the exchange: with the application and, where required, the session of the player.
		/// </summary>
		protected IEnumerator SendRequest(IHttpRequestHandler handler)
		{
			if (RequireSession)
			{
				var sessionProvider = Registry.SessionProvider;
				if (!sessionProvider.IsSessionValid)
					yield return sessionProvider.CreateSession();
				if (sessionProvider.IsSessionValid)
					handler.RequestHeaders[HttpConstants.SessionHeader] = sessionProvider.Session.Id;
			}
			handler.RequestHeaders[HttpConstants.ApplicationHeader] = Registry.ApplicationId;
			Registry.RequestLogger.LogRequest(handler);
			yield return handler.Send();
			Registry.RequestLogger.LogResponse(handler);
		}

		/// <summary>
		/// Sends again, up to retries times, while no answer came or the server failed; sends once more with a
		/// new session when the session ran out; then hands the last answer to handleResponse.
		/// </summary>
		protected IEnumerator FilterRetryableErrors(IHttpRequestHandler handler, Func<IHttpRequestHandler, IEnumerator> handleResponse, int retries)
		{
			bool sessionRenewed = false;
			while (!aborted)
			{
				uint status = handler.ResponseStatusCode;
				if (status == 401 && RequireSession && !sessionRenewed)
				{
					sessionRenewed = true;
					yield return Registry.SessionProvider.CreateSession();
				}
				else if ((status == 0 || status >= 500) && retries > 0)
				{
					retries--;
					Registry.Log.Log(RequestLogger.CHANNEL_NAME, LogSeverity.Warning, "Sending {0} {1} again", handler.Method, handler.URL);
					yield return Registry.DelayFactory.RetryDelay();
				}
				else
					break;
				yield return SendRequest(handler);
			}
			yield return handleResponse(handler);
		}
	}
}
