namespace GoogleMobileAds.Api
{
  // The type of a native ad.
  public enum NativeAdType
  {
    /// <summary>
    /// The only value, and 0 is also what an unset NativeAdType holds.
    /// </summary>
    CustomTemplate = 0
  }
}
