using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

/// <summary>
/// Keeps one interstitial ad loaded across scenes and shows it between levels.
/// </summary>
public class BannerAdController : Singleton<BannerAdController> {

	private const string INTERSTITIAL_AD_UNIT = "interstitial-between-levels";

	private IInterstitialClient interstitial;

	void Awake() {
		DontDestroyOnLoad(this);

		interstitial = new StandInInterstitialClient();
		interstitial.CreateInterstitialAd(INTERSTITIAL_AD_UNIT);
		interstitial.LoadAd(new AdRequest());
	}

	/// <summary>
	/// Shows the ad only when one has loaded, then asks for the next.
	/// </summary>
	public void ShowInterstitial() {
		if (interstitial.IsLoaded()) {
			interstitial.ShowInterstitial();
		}
		interstitial.LoadAd(new AdRequest());
	}
}
