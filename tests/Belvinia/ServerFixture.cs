using System;
using System.Collections;
using System.IO;
using System.Text.Json.Nodes;
using Selrolor.Belvinia;
using Selrolor.Belvinia.ServerStandIn;
using Selrolor.Belvinia.Services;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selrolor.Tests
{
	/// The server stand-in, started in-process on a free loopback port with the project's data/, and the SDK
	/// pointed at it as the game points it: through the BELVINIA_URL setting's form.
	public class ServerFixture : IDisposable
	{
		public const string ApplicationId = "selrolor";
		public BelviniaServer Server { get; private set; }
		public string Url { get; private set; }

		public static string RepositoryRoot
		{
			get
			{
				var folder = AppContext.BaseDirectory;
				while (!File.Exists(Path.Combine(folder, "Selrolor.csproj")))
					folder = Path.GetDirectoryName(folder);
				return folder;
			}
		}

		/// New players start past the mandatory tutorial (the profile's TutorialStep, from the new-profile template of a
		/// copy of data/), so that the game opens at the hub; the tutorials' tests start from data/ itself.
		public ServerFixture() : this(DataPastTheTutorial)
		{
		}

		protected static string DataPastTheTutorial
		{
			get { return PastTheTutorial.Value; }
		}

		private static readonly Lazy<string> PastTheTutorial = new Lazy<string>(() => EditedData("data", delegate(JsonNode item) {
			if ((string)item["label"] == "default")
				item["content"]["properties"] = new JsonObject { ["TutorialStep"] = (int)GlobalTutorialStep.FINISHED };
		}));

		/// Copies a data folder (a stand-in's seed) file by file into another, and returns that one.
		protected static string CopyData(string source, string target)
		{
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				string copy = Path.Combine(target, Path.GetRelativePath(source, file));
				Directory.CreateDirectory(Path.GetDirectoryName(copy));
				File.Copy(file, copy, true);
			}
			return target;
		}

		/// A copy of data/ in a new temporary folder, each row of its resources/items.json (the templates, by label) passed to edit.
		protected static string EditedData(string name, Action<JsonNode> edit)
		{
			string data = CopyData(Path.Combine(RepositoryRoot, "data"), Path.Combine(Path.GetTempPath(), "selrolor-" + name + "-" + Guid.NewGuid().ToString("N")));
			EditRows(Path.Combine(data, "resources", "items.json"), edit);
			return data;
		}

		/// Each row of a JSON array file of a data folder (a sheet, resources, leaderboards) passed to edit, then written back.
		protected static void EditRows(string file, Action<JsonNode> edit)
		{
			JsonArray rows = JsonNode.Parse(File.ReadAllText(file)).AsArray();
			foreach (JsonNode row in rows)
			{
				edit(row);
			}
			File.WriteAllText(file, rows.ToJsonString());
		}

		protected ServerFixture(string dataDirectory)
		{
			Server = new BelviniaServer(dataDirectory);
			Url = Server.Start();
			Reset();
		}

		/// A new device: no saved temporary account, the SDK made anew.
		public void Reset()
		{
			PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "selrolor-tests-" + Guid.NewGuid().ToString("N"), "playerprefs.json");
			Registry.Configure(Url + "/" + ApplicationId);
		}

		/// Runs a coroutine to its end on the engine's frame loop, as a MonoBehaviour of the game runs it.
		public static void Run(IEnumerator routine)
		{
			bool done = false;
			var host = new GameObject("coroutines").AddComponent<CoroutineHost>();
			host.StartCoroutine(Track(routine, () => done = true));
			bool finished = Engine.RunUntil(() =>
			{
				if (!done)
					System.Threading.Thread.Sleep(1);
				return done;
			}, 20000);
			UnityEngine.Object.Destroy(host.gameObject);
			Assert.True(finished, "coroutine did not end");
		}

		private static IEnumerator Track(IEnumerator routine, Action finished)
		{
			yield return routine;
			finished();
		}

		private class CoroutineHost : MonoBehaviour
		{
		}

		/// Sends a request and returns its result; the request must succeed.
		public static T Send<T>(IRequest<T> request)
		{
			Run(request.Send());
			Assert.True(request.IsFinished);
			Assert.True(request.IsSuccessful, request.Error == null ? null : request.Error.ToString());
			return request.Result;
		}

		/// Sends a request that must fail, and returns its error.
		public static Exception Fail<T>(IRequest<T> request)
		{
			Run(request.Send());
			Assert.False(request.IsSuccessful);
			return request.Error;
		}

		public void Dispose()
		{
			Server.Stop();
		}
	}
}
