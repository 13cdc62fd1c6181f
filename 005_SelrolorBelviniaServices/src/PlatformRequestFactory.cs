using System;
using System.Collections.Generic;
using Selrolor.Belvinia.EntityFactories;
using Selrolor.Belvinia.Utils;

namespace Selrolor.Belvinia.Services
{
	public static class HttpConstants
	{
		public const string ApplicationHeader = "X-Belvinia-Application";
		public const string SessionHeader = "X-Belvinia-Session";
		public const string IdempotencyHeader = "X-Belvinia-Idempotency-Key";
		public const string PropertiesToRemoveFieldName = "properties_to_remove";
	}

	/// <summary>
	/// Base of the request factories: checks the arguments and prepares the request of each kind of call.
	/// Nothing is sent here.
	/// </summary>
	public abstract class PlatformRequestFactory
	{
		protected readonly IHttpRequestHandlerFactory requestHandlerFactory;
		protected readonly ITextProtocolSerializer serializer;

		protected PlatformRequestFactory()
		{
			requestHandlerFactory = Registry.BelviniaRequestHandlerFactory;
			serializer = Registry.ProtocolSerializer;
		}

		protected void AssertParameterIsNotNull(string name, object value)
		{
			if (value == null)
				throw new ArgumentNullException(name);
		}

		protected void AssertParameterIsNotNullOrEmpty(string name, string value)
		{
			Arg.AssertParameterIsNotNullOrEmpty(name, value);
		}

		protected void AssertParameterIsNotNullOrEmpty<T>(string name, IEnumerable<T> values)
		{
			if (values == null || !values.GetEnumerator().MoveNext())
				throw new ArgumentException(name + " cannot be null or empty");
		}

		protected uint ConvertToUint(string text)
		{
			return Convert.ToUInt32(text.Trim());
		}

		protected IHttpRequestHandler CreateHttpRequestHandler(HttpMethod method, string url)
		{
			var handler = requestHandlerFactory.CreateHttpRequestHandler();
			handler.Method = method;
			handler.URL = url;
			return handler;
		}

		private IHttpRequestHandler CreateHttpRequestHandler(HttpMethod method, string url, IDictionary<string, object> body)
		{
			var handler = CreateHttpRequestHandler(method, url);
			handler.RequestTextBody = serializer.SerializeSingle(body);
			return handler;
		}

		protected void SetIdempotencyHeader(IHttpRequestHandler handler, string idempotencyId)
		{
			handler.RequestHeaders[HttpConstants.IdempotencyHeader] = idempotencyId;
		}

		protected CreateRequest<T> PrepareCreateEntityRequest<T>(string url, IDictConvertable data, IEntityFactory<T> factory, bool withAuthentication = true) where T : Entity
		{
			return PrepareCreateEntityRequest(url, data.ToDictionary(), factory, withAuthentication);
		}

		protected CreateRequest<T> PrepareCreateEntityRequest<T>(string url, IDictionary<string, object> data, IEntityFactory<T> factory, bool withAuthentication = true) where T : Entity
		{
			var request = new CreateRequest<T>();
			request.Handler = CreateHttpRequestHandler(HttpMethods.POST, url, data);
			request.EntityFactory = factory;
			request.RequireSession = withAuthentication;
			return request;
		}

		protected GetSingleEntityRequest<T> PrepareGetSingleEntityRequest<T>(string url, IEntityFactory<T> factory, bool withAuthentication, bool returnsEntity = false) where T : Entity
		{
			var request = new GetSingleEntityRequest<T>();
			request.Handler = CreateHttpRequestHandler(HttpMethods.GET, url);
			request.EntityFactory = factory;
			request.RequireSession = withAuthentication;
			request.ServerReturnsSingle = returnsEntity;
			return request;
		}

		protected GetMultipleEntitiesRequest<T> PrepareGetMultipleEntitiesRequest<T>(string url, IEntityFactory<T> factory, bool withAuthentication) where T : Entity
		{
			var request = new GetMultipleEntitiesRequest<T>();
			request.Handler = CreateHttpRequestHandler(HttpMethods.GET, url);
			request.EntityFactory = factory;
			request.RequireSession = withAuthentication;
			return request;
		}

		protected GetCountRequest PrepareGetCountRequest(string url, bool withAuthentication)
		{
			var request = new GetCountRequest();
			request.Handler = CreateHttpRequestHandler(HttpMethods.GET, url);
			request.RequireSession = withAuthentication;
			return request;
		}

		protected GetRequest<T> PrepareGetSingleValueRequest<T>(string url, Func<string, T> converter, bool withAuthentication)
		{
			var request = new GetRequest<T>(converter);
			request.Handler = CreateHttpRequestHandler(HttpMethods.GET, url);
			request.RequireSession = withAuthentication;
			return request;
		}

		protected EditRequest PrepareDeleteEntityRequest(string url, bool withAuthentication)
		{
			var request = new EditRequest();
			request.Handler = CreateHttpRequestHandler(HttpMethods.DELETE, url);
			request.RequireSession = withAuthentication;
			return request;
		}

		protected EditRequest PrepareUpdateEntityRequest(string url, string id, IDictConvertable data, bool withAuthentication)
		{
			var dict = data.ToDictionary();
			dict["id"] = id;
			return PrepareUpdateEntityRequest(url, dict, withAuthentication);
		}

		protected EditRequest PrepareUpdateEntityRequest(string url, IDictionary<string, object> data, bool withAuthentication)
		{
			var request = new EditRequest();
			request.Handler = CreateHttpRequestHandler(HttpMethods.PUT, url, data);
			request.RequireSession = withAuthentication;
			return request;
		}

		protected EditRequest PrepareServerIdempotentModificationRequest(HttpMethod method, string url, IDictionary<string, object> data)
		{
			var request = new EditRequest();
			request.Handler = CreateHttpRequestHandler(method, url, data);
			request.RequireSession = true;
			return request;
		}

		protected EditRequest PrepareClientIdempotentModificationRequest(HttpMethod method, string url, IDictionary<string, object> data, string idempotencyId)
		{
			var request = PrepareServerIdempotentModificationRequest(method, url, data);
			SetIdempotencyHeader(request.Handler, idempotencyId);
			return request;
		}
	}

	/// <summary>
	/// Builds a URL of the server: the path with its parameters, then the query string.
	/// The methods change this builder and return it.
	/// </summary>
	public class UrlBuilder
	{
		private string path;
		private readonly List<string> query = new List<string>();
		private static readonly IQueryStringFactory queryStringFactory = new QueryStringFactory();

		public UrlBuilder(string path)
		{
			this.path = path;
		}

		public UrlBuilder WithUrlParameters(params string[] parameters)
		{
			foreach (var parameter in parameters)
				path = path.TrimEnd('/') + "/" + Uri.EscapeDataString(parameter);
			return this;
		}

		public UrlBuilder WithQueryString(Criteria criteria)
		{
			var text = queryStringFactory.FromCriteria(criteria);
			if (text.Length > 0)
				query.Add(text);
			return this;
		}

		public UrlBuilder WithQueryStringParameter(EntityField field, string value)
		{
			query.Add(queryStringFactory.FromSimpleParameters(field.Value, value));
			return this;
		}

		public string BuildFullUrl()
		{
			var url = path;
			if (!url.StartsWith("http://") && !url.StartsWith("https://"))
			{
				if (Registry.ServerUrl == null)
					throw new InvalidSDKUsageException("The server is not set: " + Registry.SettingName + " names it");
				url = Registry.ServerUrl + "/" + url.TrimStart('/');
			}
			if (query.Count > 0)
				url += (url.Contains("?") ? "&" : "?") + string.Join("&", query.ToArray());
			return url;
		}
	}
}
