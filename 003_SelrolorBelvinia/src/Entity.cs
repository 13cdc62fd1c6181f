using System.Collections.Generic;
using Selrolor.Belvinia.Utils;

namespace Selrolor.Belvinia
{
	/// <summary>
	/// Anything that is sent to the server as a dictionary of its fields.
	/// </summary>
	public interface IDictConvertable
	{
		IDictionary<string, object> ToDictionary();
	}

	/// <summary>
	/// Base of every entity stored on the server: it carries the id that the server gave it.
	/// </summary>
	public class Entity : IDictConvertable
	{
		public string Id { get; set; }

		public virtual IDictionary<string, object> ToDictionary()
		{
			IDictionary<string, object> dict = new Dictionary<string, object>();
			dict.SetIfNotNull("id", Id);
			return dict;
		}
	}

	/// <summary>
	/// A value out of a closed set, compared by its value (see ClanRoles, MessageStatuses).
	/// </summary>
	public class EnumValue<T>
	{
		public T Value { get; private set; }

		public EnumValue(T value)
		{
			Value = value;
		}

		public override bool Equals(object obj)
		{
			var other = obj as EnumValue<T>;
			return !ReferenceEquals(other, null) && EqualityComparer<T>.Default.Equals(Value, other.Value);
		}

		public override int GetHashCode()
		{
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override string ToString()
		{
			return Value == null ? null : Value.ToString();
		}

		public static bool operator ==(EnumValue<T> a, EnumValue<T> b)
		{
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(EnumValue<T> a, EnumValue<T> b)
		{
			return !(a == b);
		}
	}

	/// <summary>
	/// The name of an entity's field on the server, and what the server lets a query do with it.
	/// </summary>
	public class EntityField : EnumValue<string>
	{
		public bool IsFilterable { get; private set; }
		public bool IsSearchable { get; private set; }
		public bool IsOrderable { get; private set; }

		public EntityField(string value, bool isFilterable, bool isSearchable, bool isOrderable) : base(value)
		{
			IsFilterable = isFilterable;
			IsSearchable = isSearchable;
			IsOrderable = isOrderable;
		}
	}

	/// <summary>
	/// A session on the server, opened with a login; its id authenticates the requests that require a session.
	/// </summary>
	public class Session : Entity
	{
		public string AccountId { get; set; }
		public string ApplicationId { get; set; }
		public IDictionary<string, object> Properties { get; set; }

		public override IDictionary<string, object> ToDictionary()
		{
			var dict = base.ToDictionary();
			dict.SetIfNotNull("account_id", AccountId);
			dict.SetIfNotNull("application_id", ApplicationId);
			dict.SetIfNotNull("properties", Properties);
			return dict;
		}
	}

	public class OAuthProvider : EnumValue<string>
	{
		public OAuthProvider(string value) : base(value)
		{
		}
	}

	public static class OAuthProviders
	{
		public static OAuthProvider FromString(string value)
		{
			switch (value)
			{
				case "facebook":
					return Facebook;
				default:
					throw new ProtocolBrokenException("Unexpected OAuth provider received: " + value);
			}
		}

		public static readonly OAuthProvider Facebook = new OAuthProvider("facebook");
	}

	/// <summary>
	/// The server answered something that the SDK can't read.
	/// </summary>
	public class ProtocolBrokenException : System.Exception
	{
		public IHttpRequestHandler Handler { get; private set; }

		public ProtocolBrokenException(string message) : base(message)
		{
		}

		public ProtocolBrokenException(string message, IHttpRequestHandler handler) : base(message)
		{
			Handler = handler;
		}

		public ProtocolBrokenException(string message, System.Exception inner, IHttpRequestHandler handler) : base(message, inner)
		{
			Handler = handler;
		}
	}
}
