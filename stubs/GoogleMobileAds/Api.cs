// Stand-in for the mobile ads SDK's types that the first commit's client interfaces name.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }

    public class AdSize { }

    public enum AdPosition { }
}
