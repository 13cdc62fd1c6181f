using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Selrolor.Belvinia
{
	public class HttpMethod : EnumValue<string>
	{
		public HttpMethod(string value) : base(value)
		{
		}
	}

	public static class HttpMethods
	{
		public static readonly HttpMethod GET = new HttpMethod("GET");
		public static readonly HttpMethod POST = new HttpMethod("POST");
		public static readonly HttpMethod PUT = new HttpMethod("PUT");
		public static readonly HttpMethod DELETE = new HttpMethod("DELETE");
	}

	/// <summary>
	/// Request headers by name; printed one per line in the request log.
	/// </summary>
	public class HeaderCollection : Dictionary<string, string>
	{
		public override string ToString()
		{
			var text = new StringBuilder();
			foreach (var header in this)
				text.Append('\n').Append(header.Key).Append(": ").Append(header.Value);
			return text.ToString();
		}
	}

	/// <summary>
	/// One HTTP exchange: the request as the SDK fills it, and the response once Send() has run.
	/// A ResponseStatusCode of 0 means that no response came (see ResponseConnectionErrorMessage).
	/// </summary>
	public interface IHttpRequestHandler
	{
		HttpMethod Method { get; set; }
		string URL { get; set; }
		string RequestTextBody { get; set; }
		HeaderCollection RequestHeaders { get; }

		uint ResponseStatusCode { get; }
		string ResponseConnectionErrorMessage { get; }
		string ResponseTextBody { get; }
		byte[] ResponseBinaryBody { get; }
		string GetResponseHeader(string name);

		IEnumerator Send();
		void Abort();
	}
}
