// Stand-in for the ad service plug-in: it logs what it shows and keeps the banner and interstitial
// state. An interstitial is ready once the service is set up, and another loads on the frame after
// one is shown.
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
	public bool bannerVisible;
	bool initialized;
	bool interstitialReady;

	public bool IsInterstisialsAdReady { get { return interstitialReady; } }

	public void Init()
	{
		initialized = true;
		interstitialReady = true;
	}

	public void ShowInterstitialAd()
	{
		if (!interstitialReady) return;
		interstitialReady = false;
		Debug.Log("ad: interstitial shown");
	}

	public void bannerShow()
	{
		bannerVisible = true;
		Debug.Log("ad: banner shown");
	}

	public void bannerHide()
	{
		if (bannerVisible) Debug.Log("ad: banner hidden");
		bannerVisible = false;
	}

	void Update()
	{
		if (initialized) interstitialReady = true;
	}
}
