/*
 * Loads one interstitial for the component's ad unit id when it starts, logs a failed load, and
 * shows the ad on request only once it has loaded.
 */
using UnityEngine;
using GoogleMobileAds.Api;

//Full-screen ads shown between levels
public class AdsManager : MonoBehaviour
{
	public string adUnitId;
	private InterstitialAd interstitial;

	void Start ()
	{
		interstitial = new InterstitialAd (adUnitId);
		interstitial.OnAdFailedToLoad += HandleAdFailedToLoad;
		interstitial.LoadAd (new AdRequest.Builder ().Build ());
	}

	void HandleAdFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		Debug.Log ("Interstitial failed to load: " + args.Message);
	}

	public void ShowFullScreenAd ()
	{
		if (interstitial.IsLoaded ())
			interstitial.Show ();
	}
}
