// Stand-in for the Belvinia game server: resources by id or label, and the files and maintenance notes
// served from the data folder (a resource "path" may hold {server}, answered as this server's base URL).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Selrolor.Belvinia.ServerStandIn
{
	public partial class BelviniaServer
	{
		private Reply Resources(Call c)
		{
			if (c.Is("GET", 3))
			{
				var resource = Resource(c.Seg(2), c.Param("version"));
				if (resource == null) throw Fail.NotFound("No resource with id or label " + c.Seg(2) + (c.Param("version") == null ? "" : " version " + c.Param("version")));
				return Ok(new[] { Published(resource) });
			}
			if (c.Is("GET", 2))
				return Ok(Select(All("resources"), c).Select(Published));
			throw Unknown(c);
		}

		private Dictionary<string, object> Published(Dictionary<string, object> resource)
		{
			string path = S(resource, "path");
			if (path == null || !path.Contains("{server}")) return resource;
			var copy = Copy(resource);
			copy["path"] = path.Replace("{server}", baseUrl);
			return copy;
		}

		private Reply Files(Call c)
		{
			if (c.Method != "GET" || c.Length < 2) throw Unknown(c);
			return FileAnswer("files", string.Join("/", c.Path.Skip(1)));
		}

		private Reply Maintenance(Call c)
		{
			if (!c.Is("GET", 2)) throw Unknown(c);
			return FileAnswer("maintenance", c.Seg(1));
		}

		private Reply FileAnswer(string folder, string name)
		{
			string file = System.IO.Path.Combine(dataDirectory, folder, name);
			if (name.Split('/').Any(part => part == ".." || part.Length == 0) || name.Contains('\\') || !File.Exists(file))
				throw Fail.NotFound("No file " + folder + "/" + name);
			string extension = System.IO.Path.GetExtension(name).ToLowerInvariant();
			string type = extension == ".json" ? "application/json" : extension == ".txt" || extension == ".csv" ? "text/plain; charset=utf-8"
				: extension == ".png" ? "image/png" : "application/octet-stream";
			return new Reply(200, null) { Bytes = File.ReadAllBytes(file), ContentType = type };
		}
	}
}
