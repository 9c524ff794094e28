namespace GoogleMobileAds.Common
{
  using System.Collections.Generic;
  using GoogleMobileAds.Api;

  // Represents a custom native template ad client interface.
  public interface ICustomNativeTemplateClient
  {
    string GetTemplateId();

    byte[] GetImageByteArray(string key);

    /// <summary>
    /// Names of the assets this ad holds, matching the key and assetName parameters.
    /// </summary>
    List<string> GetAvailableAssetNames();

    string GetText(string key);

    void PerformClick(string assetName);

    void RecordImpression();
  }
}
