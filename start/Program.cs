// The start: builds the game's scene, then reads commands, one a line, from standard input.
// Options: free or paid (the store build), --seed N (Random's seed), --prefs FILE (PlayerPrefs).
using System;
using UnityEngine;

class Program
{
	static void Main(string[] args)
	{
		// analytics hits go through a proxy on this machine, never to the host that the code names
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
		{
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		}
		Game.ApplicationType appType = Game.ApplicationType.Free;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "free":
					appType = Game.ApplicationType.Free;
					break;
				case "paid":
					appType = Game.ApplicationType.Paid;
					break;
				case "--seed":
					UnityEngine.Random.InitState(int.Parse(args[++i]));
					break;
				case "--prefs":
					PlayerPrefs.path = args[++i];
					break;
				default:
					Console.Error.WriteLine("usage: Start [free|paid] [--seed N] [--prefs FILE] < commands");
					return;
			}
		}

		GameScene scene = GameScene.Build(appType);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try
			{
				scene.Run(line);
			}
			catch (FormatException e)
			{
				Console.Error.WriteLine(e.Message);
			}
		}
		WWW.WaitForPending(TimeSpan.FromSeconds(2));
	}
}
