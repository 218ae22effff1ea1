/*
 * Requests and shows Google Mobile Ads banner and interstitial ads. RequestBanner builds a bottom
 * smart banner, hooks its events and loads it with createAdRequest; HandleAdLoaded then shows it.
 * RequestInterstitial does the same for a full-screen ad, which ShowInterstitial displays only
 * once it has loaded, and HandleInterstitialClosed destroys it. The bannerView and interstitial
 * fields are the state shared by these methods, so each request method must run before its show or
 * destroy calls use the field.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

/// <summary>
/// Takes a Type but stores nothing, so applying it only marks a method.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
	public MonoPInvokeCallbackAttribute(Type type){}
}

public class AdmobScript : MonoBehaviour {
	public BannerView bannerView;
	public InterstitialAd interstitial;
	
	/// <summary>
	/// Passes option straight through to the current banner, so RequestBanner must have set
	/// bannerView first.
	/// </summary>
	public void ShowBanner(int option){
		bannerView.Show (option);
	}
	
	public void DestroyBanner(){
		bannerView.Destroy ();
	}
	public void RequestBanner() {
		
		string adUnitId = "ca-app-pub-0000000000000000/0000000000"; 
		
		// Create a smart banner at the bottom of the screen.
		bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
		
		// Register for ad events.
		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
		bannerView.AdOpened += HandleAdOpened;
		bannerView.AdClosing += HandleAdClosing;
		bannerView.AdClosed += HandleAdClosed;
		bannerView.AdLeftApplication += HandleAdLeftApplication;
		
		// Load a banner ad.

		bannerView.LoadAd(createAdRequest ());
	}
	
	/// <summary>
	/// Each call creates a new InterstitialAd and replaces the field, attaching handlers only to
	/// the new instance.
	/// </summary>
	public void RequestInterstitial() {
		string adUnitId = "ca-app-pub-0000000000000000/1111111111"; 
		
		// Create an interstitial.
		interstitial = new InterstitialAd(adUnitId);
		
		// Register for ad events.
		interstitial.AdLoaded += HandleInterstitialLoaded;
		interstitial.AdFailedToLoad += HandleInterstitialFailedToLoad;
		interstitial.AdOpened += HandleInterstitialOpened;
		interstitial.AdClosing += HandleInterstitialClosing;
		interstitial.AdClosed += HandleInterstitialClosed;
		interstitial.AdLeftApplication += HandleInterstitialLeftApplication;

		// Load an interstitial ad.
		interstitial.LoadAd(createAdRequest());
	}
	// Returns an ad request with custom ad targeting.
	public AdRequest createAdRequest() {
		// Both loaders use this, so banner and interstitial requests carry the same keyword,
		// child-directed flag (false) and extra key-value pair; a fresh request is built on every
		// call.
		return new AdRequest.Builder()
			.AddKeyword("game")
				.TagForChildDirectedTreatment(false)
				.AddExtra("color_bg","f2a521")
				.Build();
	}
	public void ShowInterstitial() {
		// Showing is skipped, not queued, while the ad is still loading, so a call made too early
		// just logs and does nothing.
		if (interstitial.IsLoaded()) {
			interstitial.Show();
		}
		else
		{
			print("Interstitial is not ready yet.");
		}
	}
	#region Banner callback handlers
	
	public  void HandleAdLoaded(object sender, EventArgs args)
	{
		print("HandleAdLoaded event received.");
		// The banner is shown only from here, so it becomes visible only after a load succeeds; a
		// failed load leaves it hidden.
		ShowBanner (5);
	}
	
	public  void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: "
		                + args.Message);
	}
	
	public  void HandleAdOpened(object sender, EventArgs args)
	{
		print("HandleAdOpened event received");
	}
	void HandleAdClosing(object sender, EventArgs args)
	{
		print("HandleAdClosing event received");
	}
	
	public  void HandleAdClosed(object sender, EventArgs args)
	{
		print("HandleAdClosed event received");
	}
	
	public  void HandleAdLeftApplication(object sender, EventArgs args)
	{
		print("HandleAdLeftApplication event received");
	}
	
	#endregion
	
	#region Interstitial callback handlers
	
	public  void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		print("HandleInterstitialLoaded event received.");
	}
	
	public  void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleInterstitialFailedToLoad event received with message: "
			+ args.Message);
	}
	
	public  void HandleInterstitialOpened(object sender, EventArgs args)
	{
		print("HandleInterstitialOpened event received");
	}
		
	void HandleInterstitialClosing(object sender, EventArgs args)
	{
		print("HandleInterstitialClosing event received");
	}
	
	public  void HandleInterstitialClosed(object sender, EventArgs args)
	{
		print("HandleInterstitialClosed event received");
		// The closed ad is destroyed but the field still points to it, so RequestInterstitial must
		// run again before another ShowInterstitial.
		interstitial.Destroy();
	}
	
	public  void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		print("HandleInterstitialLeftApplication event received");
	}
	#endregion
}
