/*
 * Checks the analytics requests the game sends through the local Proxy, and two helpers used on
 * their own: the texture loader and Singleton. Load runs the engine loop by hand until the
 * loader's listener is called.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Analytics hits through the proxy setting, and the plug-in's classes offered to a caller.
/// </summary>
public class PluginTests : Play
{
	[Fact]
	public void AGameSendsItsHitsWithTheEditionsIdentityOnlyOnTheLocalNetwork()
	{
		using var proxy = new Proxy();
		Launch();
		Tap(menu.ButtonOriginal);
		Until(() => !game.Playing);

		string[] hits = proxy.Hits(5);
		foreach (string hit in new[] { "&cd=Start application&t=screenview", "&cd=Start game Original&t=screenview", "&cd=End game Original&t=screenview", "&t=event&ec=Game&ea=Gameover&el=Original&ev=0" })
		{
			Assert.Contains(hits, h => h.EndsWith(hit));
		}
		GoogleAnalytics analytics = GoogleAnalytics.Instance;
		// Every hit starts with the same prefix carrying the screen size, the edition's id, the
		// app and the device.
		Assert.All(hits, h => Assert.StartsWith("http://www.google-analytics.com/collect?v=1&sr=720x1280&tid=YOUR_FREE_PROPERTY_ID&aid=" + analytics.bundleID
			+ "&av=1.0&an=" + analytics.appName + "&cid=" + SystemInfo.deviceUniqueIdentifier + "&", h));

		// On a carrier network, pausing must send nothing, so the count stays the same after 300
		// ms.
		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		scene.Run("pause");
		Thread.Sleep(300);
		Assert.Equal(hits.Length, proxy.Hits(0).Length);
	}

	static object Load(string url)
	{
		object loaded = null;
		bool heard = false;
		WWWTextureLoader loader = WWWTextureLoader.Create();
		loader.addEventListener("loaded", texture => { loaded = texture; heard = true; });
		loader.LoadTexture(url);
		// Up to 300 steps of 10 ms sleep, about three seconds; it returns null if nothing is
		// heard.
		for (int i = 0; i < 300 && !heard; i++)
		{
			Engine.Step(1f / GameScene.StepsPerSecond);
			Thread.Sleep(10);
		}
		return loaded;
	}

	[Fact]
	public void ATextureLoaderHandsTheLoadedBytesOrNothingOnAFailureToItsListeners()
	{
		string file = Path.GetTempFileName();
		File.WriteAllBytes(file, new byte[] { 137, 80, 78, 71 });
		Engine.Reset();
		// The four bytes come back unchanged.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, ((Texture2D)Load(new Uri(file).AbsoluteUri)).GetRawTextureData());

		File.Delete(file);
		// With the file deleted, the listener receives null.
		Assert.Null(Load(new Uri(file).AbsoluteUri));
	}

	[Fact]
	public void ASingletonIsTheScenesObjectOrANewOneNamedAfterItsType()
	{
		Launch();
		Assert.Same(data, Singleton<Data>.instance);
		// The destroy takes effect on the next step.
		UnityEngine.Object.Destroy(data.gameObject);
		Engine.Step(0.01f);
		Assert.True(Singleton<Data>.IsDestroyed);

		Engine.Reset();
		// After a reset, instance makes a new object named after the type.
		Assert.Equal("Data", Singleton<Data>.instance.gameObject.name);
		Assert.False(Singleton<Data>.IsDestroyed);
	}
}
