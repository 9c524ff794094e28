namespace GoogleMobileAds.Api
{
  // Represents a gender.
  public enum Gender
  {
    // Constant representing an unknown gender.
    Unknown = 0,

    // Constant representing a male gender.
    Male = 1,

    // Constant representing a female gender.
    Female = 2
  }
}
