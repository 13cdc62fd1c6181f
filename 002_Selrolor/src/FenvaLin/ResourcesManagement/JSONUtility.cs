using System.Collections.Generic;
using Selrolor.Belvinia.Services;

namespace FenvaLin.ResourcesManagement
{
	public static class JSONUtility
	{
		/// <summary>
		/// A JSON array: its objects come as Dictionary&lt;string, object&gt;, its arrays as List&lt;object&gt;.
		/// </summary>
		public static IList<object> DeserializeMany(string json)
		{
			return Registry.ProtocolSerializer.DeserializeMany(json);
		}
	}
}
