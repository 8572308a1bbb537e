using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the game as the start builds it, with its own PlayerPrefs file; what the stand-ins
/// print goes to output.
/// </summary>
public abstract class Play : IDisposable
{
	static readonly FieldInfo activeBlock = typeof(AssemblylinePedal).GetField("_activeBlock", BindingFlags.Instance | BindingFlags.NonPublic);
	readonly TextWriter console = Console.Out;
	readonly string prefs = Path.GetTempFileName();
	protected readonly StringWriter output = new StringWriter();
	protected GameScene scene;

	protected Play()
	{
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		PlayerPrefs.path = prefs;
		UnityEngine.Random.InitState(7);
		Console.SetOut(output);
	}

	protected static Game game => Game.Instance;
	protected static Data data => Data.Instance;
	protected static StartScreen menu => game.StartScreen.GetComponent<StartScreen>();
	protected static GameObject left => game.leftAssemblyLine;
	protected static GameObject right => game.rightAssemblyLine;
	protected static int score => int.Parse(game.ScoreText.text);

	protected void Launch(Game.ApplicationType type = Game.ApplicationType.Free)
	{
		scene = GameScene.Build(type);
		scene.Wait(2);
	}

	/// <summary>
	/// Where an object is on the screen, in pixels.
	/// </summary>
	protected static Vector2 Pixel(GameObject button)
	{
		float unit = Screen.height / Engine.WorldHeight;
		return new Vector2(Screen.width / 2f + button.transform.position.x * unit, Screen.height / 2f + button.transform.position.y * unit);
	}

	protected void Tap(GameObject button)
	{
		scene.Tap(Pixel(button).x, Pixel(button).y);
	}

	protected void TapSide(GameObject line)
	{
		scene.Tap(line.transform.position.x < 0 ? 100 : 620, 640);
	}

	/// <summary>
	/// The block in a side belt's pedal trigger, or null.
	/// </summary>
	protected static AssemblylineBlock InTrigger(GameObject line)
	{
		return (activeBlock.GetValue(line.GetComponent<AssemblylinePedal>()) as GameObject)?.GetComponent<AssemblylineBlock>();
	}

	protected static bool KittenIn(GameObject line)
	{
		AssemblylineBlock block = InTrigger(line);
		return block != null && block.CanHit && data.IsKitten(block.spriteRenderer.sprite);
	}

	/// <summary>
	/// Steps until done() or the time is up; with save, taps the side whose trigger holds a
	/// kitten, as a player would.
	/// </summary>
	protected void Until(Func<bool> done, float seconds = 60f, bool save = false)
	{
		for (int step = 0; !done(); step++)
		{
			Assert.True(step < seconds * GameScene.StepsPerSecond, "timed out");
			foreach (GameObject line in save ? new[] { left, right } : new GameObject[0])
			{
				if (KittenIn(line)) TapSide(line);
			}
			Engine.Step(1f / GameScene.StepsPerSecond);
		}
	}

	protected void StartAfterTutorial(Game.ApplicationType type = Game.ApplicationType.Free, Func<GameObject> button = null)
	{
		Launch(type);
		Tap(button?.Invoke() ?? menu.ButtonOriginal);
		Until(() => game.TutorialLeft.Complete && game.TutorialRight.Complete, 90, true);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
	}
}

/// <summary>
/// A loopback listener standing in for the http proxy: it keeps each GET's address, decoded,
/// and answers 200.
/// </summary>
public sealed class Proxy : IDisposable
{
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
	readonly List<string> hits = new List<string>();

	public Proxy()
	{
		listener.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		try
		{
			while (true)
			{
				using TcpClient client = listener.AcceptTcpClient();
				var reader = new StreamReader(client.GetStream());
				string request = reader.ReadLine();
				while (!string.IsNullOrEmpty(reader.ReadLine()))
				{
				}
				lock (hits) hits.Add(WebUtility.UrlDecode(request.Split(' ')[1]));
				client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
			}
		}
		catch (SocketException)
		{
		}
	}

	/// <summary>
	/// The hits so far, once there are at least count of them or five seconds have passed.
	/// </summary>
	public string[] Hits(int count)
	{
		for (int i = 0; i < 100 && hits.Count < count; i++) Thread.Sleep(50);
		lock (hits) return hits.ToArray();
	}

	public void Dispose()
	{
		listener.Stop();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
	}
}
