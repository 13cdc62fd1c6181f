using System;
using System.Collections.Generic;
using Selrolor.Belvinia.Utils;

namespace Selrolor.Belvinia.Entities
{
	public class ResourceField : EntityField
	{
		public ResourceField(string value, bool isFilterable = true, bool isSearchable = true, bool isOrderable = true) : base(value, isFilterable, isSearchable, isOrderable) { }
	}

	public static class ResourceFields
	{
		public static readonly ResourceField Label = new ResourceField("label");
		public static readonly ResourceField Type = new ResourceField("resource_type", true, false);
		public static readonly ResourceField Content = new ResourceField("content", false, false, false);
		public static readonly ResourceField Version = new ResourceField("version", true, false);
		public static readonly ResourceField Mimetype = new ResourceField("mimetype", true, false);
		public static readonly ResourceField Path = new ResourceField("path", false, false, false);
	}

	/// <summary>
	/// A resource of the application (setting, item, file, ...): its subclasses set its type and read its content.
	/// </summary>
	public class BaseResource : Entity
	{
		public string Type { get; set; }
		public string Label { get; set; }
		public string Description { get; set; }
		public string ApplicationId { get; set; }
		public string AuthorAccountId { get; set; }
		public bool? IsPublic { get; set; }
		public DateTime? Created { get; set; }
		public DateTime? Updated { get; set; }
		public IDictionary<string, object> Properties { get; set; }

		public object GetValueFromProperties(string key)
		{
			object value;
			if (Properties != null && Properties.TryGetValue(key, out value))
				return value;
			return null;
		}

		public override IDictionary<string, object> ToDictionary()
		{
			var dict = base.ToDictionary();
			dict.SetIfNotNull(ResourceFields.Type, Type);
			dict.SetIfNotNull(ResourceFields.Label, Label);
			dict.SetIfNotNull("description", Description);
			dict.SetIfNotNull("application_id", ApplicationId);
			dict.SetIfNotNull("created_by", AuthorAccountId);
			dict.SetIfNotNull("is_public", IsPublic);
			dict.SetIfNotNull("creation_time", Created);
			dict.SetIfNotNull("update_time", Updated);
			dict.SetIfNotNull("properties", Properties);
			return dict;
		}
	}
}
