// Stand-in for the Google Mobile Ads SDK: not the SDK, only the members that AdmobScript calls.
// There is no ad network here: LoadAd serves the ad at once, and what the screen would show is printed.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public enum AdSize { SmartBanner }

	public enum AdPosition { Bottom }

	public class AdFailedToLoadEventArgs : EventArgs { public string Message; }

	public class AdRequest
	{
		public HashSet<string> Keywords = new HashSet<string>();
		public bool? TagForChildDirectedTreatment;
		public Dictionary<string, string> Extras = new Dictionary<string, string>();

		public class Builder
		{
			AdRequest request = new AdRequest();
			public Builder AddKeyword(string keyword) { request.Keywords.Add(keyword); return this; }
			public Builder TagForChildDirectedTreatment(bool tag) { request.TagForChildDirectedTreatment = tag; return this; }
			public Builder AddExtra(string key, string value) { request.Extras[key] = value; return this; }
			public AdRequest Build() => request;
		}
	}

	// What a banner and an interstitial share here: the events, loading and destroying.
	public abstract class Ad
	{
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		protected bool loaded;

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			AdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
			Console.WriteLine($"[ads] {GetType().Name} destroyed");
		}

		// The player looks at the ad and closes it.
		protected void Open()
		{
			AdOpened?.Invoke(this, EventArgs.Empty);
			AdClosing?.Invoke(this, EventArgs.Empty);
			AdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class BannerView : Ad
	{
		public BannerView(string adUnitId, AdSize size, AdPosition position) { }
		public void Show(int option) => Console.WriteLine($"[ads] banner shown ({option})");
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) { }
		public bool IsLoaded() => loaded;
		public void Show()
		{
			if (!loaded) return;
			Console.WriteLine("[ads] interstitial shown");
			Open();
		}
	}
}
