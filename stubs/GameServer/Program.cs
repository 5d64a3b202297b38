// GameServer.exe 127.0.0.1:PORT — runs the stand-in game server until the process is stopped.
using System;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static void Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.WriteLine("usage: GameServer.exe 127.0.0.1:PORT");
				return;
			}
			new Server("http://" + args[0] + "/").Start();
			Console.WriteLine("GameServer: listening on " + args[0]);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
