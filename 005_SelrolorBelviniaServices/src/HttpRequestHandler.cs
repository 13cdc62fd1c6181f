using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Selrolor.Belvinia.Services
{
	public interface IAssetBundleHttpRequestHandler : IHttpRequestHandler
	{
		uint CRC { get; set; }
		AssetBundle ResponseAssetBundle { get; }
	}

	public interface IHttpRequestHandlerFactory
	{
		IHttpRequestHandler CreateHttpRequestHandler();
		IAssetBundleHttpRequestHandler CreateAssetBundleHttpRequestHandler();
	}

	/// <summary>
	/// Makes the HTTP handlers. Redirects maps the start of a URL to another (hosts that a setting moves).
	/// </summary>
	public class HttpRequestHandlerFactory : IHttpRequestHandlerFactory
	{
		public IDictionary<string, string> Redirects { get; private set; }

		public HttpRequestHandlerFactory()
		{
			Redirects = new Dictionary<string, string>();
		}

		public IHttpRequestHandler CreateHttpRequestHandler()
		{
			return new HttpRequestHandler(Redirects);
		}

		public IAssetBundleHttpRequestHandler CreateAssetBundleHttpRequestHandler()
		{
			return new HttpRequestHandler(Redirects);
		}
	}

	/// <summary>
	/// One HTTP exchange through System.Net.Http, stepped as a coroutine: Send() yields a frame at a time
	/// until the answer came.
	/// </summary>
	public class HttpRequestHandler : IAssetBundleHttpRequestHandler
	{
		private static readonly HttpClient client = new HttpClient();
		private readonly IDictionary<string, string> redirects;
		private CancellationTokenSource cancellation;
		private HttpResponseMessage response;

		public HttpMethod Method { get; set; }
		public string URL { get; set; }
		public string RequestTextBody { get; set; }
		public HeaderCollection RequestHeaders { get; private set; }
		public uint CRC { get; set; }

		public uint ResponseStatusCode { get; private set; }
		public string ResponseConnectionErrorMessage { get; private set; }
		public byte[] ResponseBinaryBody { get; private set; }

		public string ResponseTextBody
		{
			get { return ResponseBinaryBody == null ? null : Encoding.UTF8.GetString(ResponseBinaryBody); }
		}

		public AssetBundle ResponseAssetBundle
		{
			get { return ResponseStatusCode == 200 ? AssetBundle.LoadFromMemory(ResponseBinaryBody) : null; }
		}

		public HttpRequestHandler(IDictionary<string, string> redirects)
		{
			this.redirects = redirects;
			RequestHeaders = new HeaderCollection();
		}

		public string GetResponseHeader(string name)
		{
			IEnumerable<string> values;
			if (response != null && (response.Headers.TryGetValues(name, out values) || response.Content.Headers.TryGetValues(name, out values)))
				return values.First();
			return null;
		}

		public void Abort()
		{
			if (cancellation != null)
				cancellation.Cancel();
		}

		public IEnumerator Send()
		{
			ResponseStatusCode = 0;
			ResponseConnectionErrorMessage = null;
			ResponseBinaryBody = null;
			response = null;
			cancellation = new CancellationTokenSource();

			var message = new HttpRequestMessage(new System.Net.Http.HttpMethod(Method.Value), Redirect(URL));
			if (RequestTextBody != null)
				message.Content = new StringContent(RequestTextBody, Encoding.UTF8, "application/json");
			foreach (var header in RequestHeaders)
				message.Headers.TryAddWithoutValidation(header.Key, header.Value);

			var exchange = Exchange(message, cancellation.Token);
			// As a web request of the engine, the answer comes on a later frame, never the one that sent it.
			do
				yield return null;
			while (!exchange.Wait(5));
		}

		private async Task Exchange(HttpRequestMessage message, CancellationToken token)
		{
			try
			{
				var answer = await client.SendAsync(message, token);
				ResponseBinaryBody = await answer.Content.ReadAsByteArrayAsync(token);
				response = answer;
				ResponseStatusCode = (uint)answer.StatusCode;
			}
			catch (Exception e)
			{
				ResponseConnectionErrorMessage = e is OperationCanceledException ? "aborted" : e.Message;
			}
		}

		private string Redirect(string url)
		{
			foreach (var redirect in redirects)
				if (url.StartsWith(redirect.Key, StringComparison.Ordinal))
					return redirect.Value + url.Substring(redirect.Key.Length);
			return url;
		}
	}
}
