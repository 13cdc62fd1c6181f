// Stand-in for the Belvinia game server: the command line. --port N (default 5080), --data DIR (default the
// repository's data folder, else ./data). Runs until killed or until its standard input closes.
using System;
using System.IO;
using System.Threading;

namespace Selrolor.Belvinia.ServerStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 5080;
			string data = null;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[++i]);
				else if (args[i] == "--data") data = args[++i];
			}
			var server = new BelviniaServer(Path.GetFullPath(data ?? DefaultDataDirectory()));
			Console.WriteLine("Belvinia stand-in listening on " + server.Start(port));
			// stdin of a background job is /dev/null: that is no request to stop
			if (Console.IsInputRedirected && new FileInfo("/proc/self/fd/0").LinkTarget == "/dev/null")
				Thread.Sleep(Timeout.Infinite);
			while (Console.In.ReadLine() != null)
			{
			}
			server.Stop();
			return 0;
		}

		private static string DefaultDataDirectory()
		{
			for (var folder = new DirectoryInfo(AppContext.BaseDirectory); folder != null; folder = folder.Parent)
				if (File.Exists(Path.Combine(folder.FullName, "BelviniaServer.csproj")))
					return Path.Combine(folder.FullName, "..", "..", "data");
			return "data";
		}
	}
}
