namespace GoogleMobileAds.Common
{
  // Represents the Mobile Ads SDK client interface.
  public interface IMobileAdsClient
  {
    // Initializes the Google mobile ads SDK.
    void Initialize(string appId);
  }
}
