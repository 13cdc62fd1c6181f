using System.Collections;
using UnityEngine;

namespace Selrolor.Belvinia.Services
{
	public interface ITextDownloadRequest : IRequest<string>
	{
	}

	public interface IBinaryDownloadRequest : IRequest<byte[]>
	{
	}

	public interface IAssetBundleDownloadRequest : IRequest<AssetBundle>
	{
	}

	/// <summary>
	/// A download from any host (resource files, bundles, maintenance info): no session, errors as plain HTTP errors.
	/// </summary>
	public abstract class DownloadRequest<T> : PlatformRequest<T>
	{
		protected readonly IExceptionFactory exceptionFactory;

		protected DownloadRequest(IHttpRequestHandler handler, IExceptionFactory exceptionFactory)
		{
			Handler = handler;
			this.exceptionFactory = exceptionFactory;
			ExceptionFactory = exceptionFactory;
		}
	}

	public class TextDownloadRequest : DownloadRequest<string>, ITextDownloadRequest
	{
		public TextDownloadRequest(IHttpRequestHandler handler, IExceptionFactory exceptionFactory)
			: base(handler, exceptionFactory)
		{
		}

		protected override IEnumerator HandleResponse(IHttpRequestHandler handler)
		{
			if (handler.ResponseStatusCode != 200)
			{
				Error = exceptionFactory.FromResponse(handler);
				yield break;
			}
			Result = handler.ResponseTextBody;
		}
	}
}
