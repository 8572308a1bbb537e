/*
 * Sends screen views and events to Google Analytics as Measurement Protocol GET requests. Start
 * caches the screen size and device identifier, and baseURL joins them with the public fields.
 * Each Track method appends its hit parameters and fires a WWW request only when the device is
 * reachable over a local area network.
 */
using UnityEngine;

///<summary>
/// Google analytics - use the script to track events in the game
///</summary>

public class GoogleAnalytics : FKSingleton<GoogleAnalytics>
{
	public string propertyID;
	public string bundleID;
	public string appName;
	public string appVersion;
	private string screenRes;
	private string clientID;

	void Start()
	{
		screenRes = Screen.width + "x" + Screen.height;
		clientID = SystemInfo.deviceUniqueIdentifier;
	}

	string baseURL()
	{
		return "http://www.google-analytics.com/collect?v=1" + "&sr=" + screenRes + "&tid=" + propertyID + "&aid=" + bundleID + "&av=" + appVersion + "&an=" + WWW.EscapeURL(appName) + "&cid=" + WWW.EscapeURL(clientID);
	}

	public void TrackScreen(string msg)
	{
		// Nothing is sent on mobile data or offline; such hits are dropped, not queued.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			string track = baseURL();
			track += "&cd=" + WWW.EscapeURL(msg);
			track += "&t=screenview";

			new WWW(track);
		}
	}

	public void TrackEvent(string category, string action, string label, int value = 0)
	{
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			string track = baseURL();

			track += "&t=event";
			track += "&ec=" + WWW.EscapeURL(category);
			// bijv Button
			track += "&ea=" + WWW.EscapeURL(action);
			// bijv Get URL
			track += "&el=" + WWW.EscapeURL(label);
			// bijv Settings Screen
			track += "&ev=" + value.ToString();

			// The WWW object is not kept, so the response is never read.
			new WWW(track);
		}
	}
}
