namespace GoogleMobileAds.Common
{
  using System;
  using GoogleMobileAds.Api;

  // Represents an interstitial client interface.
  public interface IInterstitialClient
  {
    // Called when an ad request has successfully loaded.
    event EventHandler<EventArgs> OnAdLoaded;

    // Called when an ad request failed to load.
    event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

    // Called when an ad is shown.
    event EventHandler<EventArgs> OnAdOpening;

    // Called when the user is about to return to the application after tapping on an ad.
    event EventHandler<EventArgs> OnAdClosed;

    // Called when the ad click caused the user to leave the application.
    event EventHandler<EventArgs> OnAdLeavingApplication;

    // Creates an interstitial ad.
    void CreateInterstitialAd(string adUnitId);

    // Loads an ad.
    void LoadAd(AdRequest request);

    // Returns true if an ad has been successfully loaded.
    bool IsLoaded();

    // Shows the interstitial ad.
    void ShowInterstitial();

    // Destroys the interstitial ad.
    void DestroyInterstitial();
  }
}
