// GameServer.exe 127.0.0.1:PORT [NOTICE] — runs the stand-in game server until the process is stopped. NOTICE is the
// reply of NoticeService.loadv2 (Server.Notice), "pass" when not given.
using System;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static void Main(string[] args)
		{
			if (args.Length < 1 || args.Length > 2)
			{
				Console.WriteLine("usage: GameServer.exe 127.0.0.1:PORT [pass[;reviewUrl] | ok;text;reviewUrl | cancel;text | url;text;updateUrl]");
				return;
			}
			Server server = new Server("http://" + args[0] + "/");
			if (args.Length == 2)
				server.Notice = args[1];
			server.Start();
			Console.WriteLine("GameServer: listening on " + args[0]);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
