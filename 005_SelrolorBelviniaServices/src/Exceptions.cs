using System;
using System.Collections.Generic;

namespace Selrolor.Belvinia.Services
{
	public interface IExceptionFactory
	{
		Exception FromResponse(IHttpRequestHandler handler);
	}

	/// <summary>
	/// An error that the server answered: its status and its problem type, title and detail (the message, as callers compare it).
	/// </summary>
	public class PlatformException : Exception
	{
		public uint StatusCode { get; private set; }
		public string Type { get; private set; }
		public string Title { get; private set; }
		public string Detail { get; private set; }

		public PlatformException(uint statusCode, string type, string title, string detail)
			: base(detail)
		{
			StatusCode = statusCode;
			Type = type;
			Title = title;
			Detail = detail;
		}
	}

	/// <summary>
	/// What was asked for does not exist.
	/// </summary>
	public class UndefinedObjectException : PlatformException
	{
		public UndefinedObjectException(string type, string title, string detail) : base(404, type, title, detail) { }
	}

	/// <summary>
	/// The modification was refused because its idempotency key was used already: it had been applied before.
	/// </summary>
	public class PreconditionFailedException : PlatformException
	{
		public PreconditionFailedException(string type, string title, string detail) : base(412, type, title, detail) { }
	}

	/// <summary>
	/// No answer came: the connection failed or the request was aborted.
	/// </summary>
	public class ConnectionException : Exception
	{
		public ConnectionException(string message) : base(message) { }
	}

	public class MaximumNumberOfPollRequestsReachedException : Exception
	{
		public MaximumNumberOfPollRequestsReachedException() : base("The server's result was not ready after the maximum number of polls") { }
	}

	public class InvalidSDKUsageException : Exception
	{
		public InvalidSDKUsageException(string message) : base(message) { }
	}

	public class ManualMergeRequired : Exception
	{
		public ManualMergeRequired() : base("The progress of the two accounts must be merged by the user") { }
	}

	/// <summary>
	/// Turns the plain HTTP answers of outside hosts into exceptions.
	/// </summary>
	public class HttpExceptionFactory : IExceptionFactory
	{
		public Exception FromResponse(IHttpRequestHandler handler)
		{
			if (handler.ResponseStatusCode == 0)
				return new ConnectionException(handler.ResponseConnectionErrorMessage);
			return new PlatformException(handler.ResponseStatusCode, null, "HTTP error", handler.URL);
		}
	}

	/// <summary>
	/// Turns the Belvinia server's error answers ({type, title, detail}) into the SDK's exceptions.
	/// </summary>
	public class PlatformExceptionFactory : IExceptionFactory
	{
		public Exception FromResponse(IHttpRequestHandler handler)
		{
			if (handler.ResponseStatusCode == 0)
				return new ConnectionException(handler.ResponseConnectionErrorMessage);
			IDictionary<string, object> problem;
			try
			{
				problem = Registry.ProtocolSerializer.DeserializeSingle(handler.ResponseTextBody);
			}
			catch (ProtocolBrokenException e)
			{
				return new ProtocolBrokenException("Unexpected error answer with status " + handler.ResponseStatusCode, e, handler);
			}
			return FromDictionary(problem, handler.ResponseStatusCode);
		}

		public Exception FromDictionary(IDictionary<string, object> problem)
		{
			return FromDictionary(problem, 0);
		}

		private Exception FromDictionary(IDictionary<string, object> problem, uint statusCode)
		{
			var type = Read(problem, "type");
			var title = Read(problem, "title");
			var detail = Read(problem, "detail");
			switch (type)
			{
				case "/undefined-object":
					return new UndefinedObjectException(type, title, detail);
				case "/precondition-failed":
					return new PreconditionFailedException(type, title, detail);
				default:
					return new PlatformException(statusCode, type, title, detail);
			}
		}

		private static string Read(IDictionary<string, object> problem, string key)
		{
			object value;
			return problem.TryGetValue(key, out value) ? value as string : null;
		}
	}
}
