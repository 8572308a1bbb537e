// Plain stand-in for the mobile ad service: no ad network; it prints what a user would see.
using System;
using UnityEngine;

public enum GADBannerSize { SMART_BANNER }

public static class GoogleMobileAd
{
	public static void Init(string adUnitId, string secondAdUnitId)
	{
		Console.WriteLine("ads: ready");
	}

	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		Console.WriteLine("ad banner made, hidden: " + anchor);
		return new GoogleMobileAdBanner(anchor);
	}
}

public class GoogleMobileAdBanner
{
	readonly TextAnchor anchor;

	internal GoogleMobileAdBanner(TextAnchor anchor)
	{
		this.anchor = anchor;
	}

	public void Show()
	{
		Console.WriteLine("ad banner shown: " + anchor);
	}

	public void Hide()
	{
		Console.WriteLine("ad banner hidden: " + anchor);
	}
}
