using System;
using System.Collections;

namespace Selrolor.Belvinia.Services
{
	/// <summary>
	/// A prepared call to the server. Nothing is sent until the coroutine returned by Send() runs.
	/// </summary>
	public interface IRequest
	{
		IEnumerator Send();
		Exception Error { get; }
		bool IsSuccessful { get; }
		bool IsFinished { get; }
		IHttpRequestHandler Handler { get; }
		bool RequireSession { get; }
	}

	public interface IRequest<T> : IRequest
	{
		T Result { get; }
		void Abort();
	}

	public interface IAbortable
	{
		void Abort();
	}

	public interface IProgressTrackable
	{
		float Progress { get; }
	}
}
