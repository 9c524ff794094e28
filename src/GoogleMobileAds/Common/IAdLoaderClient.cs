namespace GoogleMobileAds.Common
{
  using System;
  using GoogleMobileAds.Api;

  // Represents a native ad loader interface.
  public interface IAdLoaderClient
  {
    // Called when an custom native ad request failed to load.
    event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

    // Called when a custom native ad is received.
    event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

    // Creates the ad loader.
    void LoadAd(AdRequest request);
  }
}
