// Stand-in for the Belvinia game server: the HTTP side (listener on 127.0.0.1 only, request parsing,
// sessions, idempotency keys, error answers and the optional 202/poll protocol) and the routing table.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Selrolor.Belvinia.ServerStandIn
{
	public partial class BelviniaServer
	{
		private readonly string dataDirectory;
		private readonly object gate = new object();
		private HttpListener listener;
		private Thread loop;
		private string baseUrl;
		private readonly HashSet<string> usedIdempotencyKeys = new HashSet<string>();
		private readonly List<AsyncOperation> asyncOperations = new List<AsyncOperation>();

		/// <summary>When set, creates and edits answer 202 with a Location to poll (see GET /async/{n}).</summary>
		public bool AsyncWrites { get; set; }

		public BelviniaServer(string dataDirectory)
		{
			this.dataDirectory = dataDirectory;
			Seed();
		}

		/// <summary>Starts listening on 127.0.0.1 and returns the base URL; port 0 picks a free port.</summary>
		public string Start(int port = 0)
		{
			for (int attempt = 0; ; attempt++)
			{
				int chosen = port != 0 ? port : FreePort();
				var candidate = new HttpListener();
				candidate.Prefixes.Add("http://127.0.0.1:" + chosen + "/");
				try
				{
					candidate.Start();
				}
				catch (HttpListenerException)
				{
					candidate.Close();
					if (port != 0 || attempt >= 10) throw;
					continue;
				}
				listener = candidate;
				baseUrl = "http://127.0.0.1:" + chosen;
				break;
			}
			loop = new Thread(Serve) { IsBackground = true, Name = "Belvinia stand-in" };
			loop.Start();
			return baseUrl;
		}

		public void Stop()
		{
			if (listener == null) return;
			listener.Close();
			listener = null;
			loop.Join(2000);
		}

		private static int FreePort()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		private void Serve()
		{
			var current = listener;
			while (current.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = current.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception)
				{
					// the client went away; nothing to answer
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			Reply reply;
			lock (gate)
			{
				try
				{
					reply = Dispatch(ReadCall(context.Request));
				}
				catch (Exception error)
				{
					var fail = error as Fail ?? new Fail(500, "/internal-error", error.ToString());
					reply = new Reply(fail.Status, Obj("type", fail.Type, "title", fail.Title, "detail", fail.Message));
				}
			}
			var response = context.Response;
			response.StatusCode = reply.Status;
			if (reply.Location != null) response.Headers["Location"] = reply.Location;
			byte[] bytes = reply.Bytes;
			if (bytes == null && reply.Status != 202)
			{
				bytes = Encoding.UTF8.GetBytes(reply.Text ?? Json.Write(reply.Body ?? new Dictionary<string, object>()));
				response.ContentType = reply.Text != null ? "text/plain; charset=utf-8" : "application/json";
			}
			else if (bytes != null)
				response.ContentType = reply.ContentType;
			if (bytes != null)
			{
				response.ContentLength64 = bytes.Length;
				response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			response.Close();
		}

		private Call ReadCall(HttpListenerRequest request)
		{
			var call = new Call();
			call.Method = request.HttpMethod.ToUpperInvariant();
			string raw = request.RawUrl ?? "/";
			int question = raw.IndexOf('?');
			string path = question < 0 ? raw : raw.Substring(0, question);
			call.Path = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
			if (question >= 0)
			{
				foreach (string pair in raw.Substring(question + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
				{
					int equals = pair.IndexOf('=');
					string key = Uri.UnescapeDataString(equals < 0 ? pair : pair.Substring(0, equals));
					string value = equals < 0 ? "" : Uri.UnescapeDataString(pair.Substring(equals + 1));
					call.Query.Add(new KeyValuePair<string, string>(key, value));
				}
			}
			call.App = request.Headers["X-Belvinia-Application"];
			call.IdempotencyKey = request.Headers["X-Belvinia-Idempotency-Key"];
			string sessionId = request.Headers["X-Belvinia-Session"];
			if (sessionId != null)
			{
				var session = Find("sessions", sessionId);
				if (session == null) throw Fail.Unauthorized("Session " + sessionId + " is not alive");
				call.AccountId = (string)session["account_id"];
			}
			string text;
			using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				text = reader.ReadToEnd();
			}
			if (text.Trim().Length > 0)
			{
				try
				{
					call.Body = Json.Parse(text) as Dictionary<string, object>;
				}
				catch (Exception)
				{
				}
				if (call.Body == null) throw Fail.BadRequest("The body must be a JSON object");
			}
			return call;
		}

		private Reply Dispatch(Call call)
		{
			bool modification = call.Method != "GET";
			if (modification && call.IdempotencyKey != null && usedIdempotencyKeys.Contains(call.IdempotencyKey))
				throw new Fail(412, "/precondition-failed", "Idempotency key " + call.IdempotencyKey + " was already used; nothing was applied again");
			RenewScheduledLeaderboards();
			Reply reply = Route(call);
			if (modification && reply.Status < 300 && call.IdempotencyKey != null)
				usedIdempotencyKeys.Add(call.IdempotencyKey);
			if (!AsyncWrites || !modification || (reply.Status != 200 && reply.Status != 201))
				return reply;
			var operation = new AsyncOperation();
			asyncOperations.Add(operation);
			string pollUrl = baseUrl + "/async/" + asyncOperations.Count;
			operation.Result = reply.Status == 201 ? "[" + Json.Write(reply.Body) + "]" : null;
			operation.Location = reply.Status == 201 ? (reply.Location ?? pollUrl + "/result") : pollUrl + "/success";
			return new Reply(202, null) { Location = pollUrl };
		}

		private Reply AsyncPoll(Call call)
		{
			int number;
			if (!int.TryParse(call.Seg(1), out number) || number < 1 || number > asyncOperations.Count)
				throw Fail.NotFound("No asynchronous operation " + call.Seg(1));
			var operation = asyncOperations[number - 1];
			if (call.Is("GET", 3) && call.Seg(2) == "result" && operation.Result != null)
				return new Reply(200, null) { Text = operation.Result };
			if (!call.Is("GET", 2)) throw Fail.NotFound("Unknown asynchronous resource");
			if (operation.Polls++ == 0)
				return new Reply(200, Obj("status", "pending")) { Location = baseUrl + "/async/" + number };
			return new Reply(200, Obj("status", "ready")) { Location = operation.Location };
		}

		private Reply Route(Call c)
		{
			switch (c.Seg(0))
			{
				case "accounts": return c.Seg(1) == "oauth" ? OAuth(c) : Accounts(c);
				case "sessions": return Sessions(c);
				case "profiles": return Profiles(c);
				case "inventory": return InventoryOperations(c);
				case "transactions": return Transactions(c);
				case "gacha": return Gacha(c);
				case "upgrades": return Upgrades(c);
				case "iap": return Iap(c);
				case "scores": return Scores(c);
				case "leaderboards": return Leaderboards(c);
				case "leagues": return Leagues(c);
				case "clans": return c.Seg(1) == "invitations" ? Invitations(c) : Clans(c);
				case "messages": return Messages(c);
				case "topics": return Topics(c);
				case "relations": return Relations(c);
				case "resources": return Resources(c);
				case "files": return Files(c);
				case "maintenance": return Maintenance(c);
				case "utils":
					if (c.Is("GET", 2) && c.Seg(1) == "time") return new Reply(200, null) { Text = Now() };
					break;
				case "version":
					if (c.Is("GET", 1)) return new Reply(200, Obj("API_VERSION", typeof(BelviniaServer).Assembly.GetName().Version.ToString(), "GIT_COMMIT", "stand-in"));
					break;
				case "async": return AsyncPoll(c);
			}
			throw Unknown(c);
		}

		// ---- answers ----

		private static Fail Unknown(Call c)
		{
			return Fail.NotFound("No endpoint " + c.Method + " /" + string.Join("/", c.Path));
		}

		private static Reply Ok(object body)
		{
			return new Reply(200, body);
		}

		private static Reply Done()
		{
			return new Reply(200, new Dictionary<string, object>());
		}

		/// <summary>201 with the entity; selfUrl (base-relative) is where a poll sends the SDK to read it back.</summary>
		private Reply Created(Dictionary<string, object> entity, string selfUrl)
		{
			return new Reply(201, entity) { Location = selfUrl == null ? null : baseUrl + selfUrl };
		}

		private static string Now()
		{
			return Iso(DateTime.UtcNow);
		}

		private static string Iso(DateTime time)
		{
			return time.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
		}

		private static DateTime Date(object iso)
		{
			return DateTime.Parse((string)iso, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}

		private static string NewId()
		{
			return Guid.NewGuid().ToString("N");
		}

		private static string Url(params string[] segments)
		{
			return "/" + string.Join("/", segments.Select(s => Uri.EscapeDataString(s ?? "")));
		}

		private class AsyncOperation
		{
			public int Polls;
			public string Location;
			public string Result;
		}
	}

	internal class Call
	{
		public string Method;
		public string[] Path;
		public readonly List<KeyValuePair<string, string>> Query = new List<KeyValuePair<string, string>>();
		public Dictionary<string, object> Body;
		public string App;
		public string AccountId;
		public string IdempotencyKey;

		public int Length { get { return Path.Length; } }

		public string Seg(int index)
		{
			return index < Path.Length ? Path[index] : null;
		}

		public bool Is(string method, int length)
		{
			return Method == method && Path.Length == length;
		}

		public string Param(string name)
		{
			string found = null;
			foreach (var pair in Query)
				if (pair.Key == name) found = pair.Value;
			return found;
		}

		/// <summary>The account acting through the session header; 401 without one.</summary>
		public string Caller()
		{
			if (AccountId == null) throw Fail.Unauthorized("This request needs a session (X-Belvinia-Session)");
			return AccountId;
		}

		public Dictionary<string, object> Data
		{
			get { return Body ?? new Dictionary<string, object>(); }
		}
	}

	internal class Reply
	{
		public int Status;
		public object Body;
		public string Text;
		public byte[] Bytes;
		public string ContentType;
		public string Location;

		public Reply(int status, object body)
		{
			Status = status;
			Body = body;
		}
	}

	internal class Fail : Exception
	{
		public readonly int Status;
		public readonly string Type;
		public readonly string Title;

		public Fail(int status, string type, string detail) : base(detail)
		{
			Status = status;
			Type = type;
			Title = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(type.Substring(1).Replace('-', ' '));
		}

		public static Fail BadRequest(string detail) { return new Fail(400, "/bad-request", detail); }
		public static Fail Unauthorized(string detail) { return new Fail(401, "/unauthorized", detail); }
		public static Fail NotFound(string detail) { return new Fail(404, "/undefined-object", detail); }
		public static Fail Conflict(string detail) { return new Fail(409, "/conflict", detail); }
	}
}
