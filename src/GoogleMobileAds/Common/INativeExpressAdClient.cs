namespace GoogleMobileAds.Common
{
  using System;
  using GoogleMobileAds.Api;

  // Represents a native express ad client interface.
  public interface INativeExpressAdClient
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

    // Creates a native express ad view.
    void CreateNativeExpressAdView(string adUnitId, AdSize adSize, AdPosition position);

    // Creates a native express ad view.
    void CreateNativeExpressAdView(string adUnitId, AdSize adSize, int x, int y);

    // Loads an ad.
    void LoadAd(AdRequest request);

    // Shows the ad.
    void ShowNativeExpressAdView();

    // Hides the ad.
    void HideNativeExpressAdView();

    // Destroys the current ad.
    void DestroyNativeExpressAdView();
  }
}
