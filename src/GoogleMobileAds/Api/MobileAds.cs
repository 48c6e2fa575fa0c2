using System;
using System.Reflection;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    // The starting point for all Google Mobile Ads SDK interaction. Initializes
    // the Google Mobile Ads SDK. This class provides methods to get settings and
    // to change settings, such as volume and app mute state, that are applied globally
    // to all ads.
    public class MobileAds
    {
        // This class should not need to be initialized.
        public MobileAds()
        {
        }

        // Initialize the Google Mobile Ads SDK.
        public static void Initialize(String appId)
        {
            // client is built once by the static initializer, on the first use of MobileAds.
            client.Initialize(appId);
        }

        // Returns the platform specific client.
        private static IMobileAdsClient GetMobileAdsClient()
        {
            // Looked up by name in Assembly-CSharp, so the factory type must be compiled there. If
            // it is missing, GetType returns null and the GetMethod call below throws inside the
            // static initializer.
            Type googleMobileAdsFactoryClass = Type.GetType(
                    "GoogleMobileAds.GoogleMobileAdsClientFactory,Assembly-CSharp");

            MethodInfo googleMobileAdsClientProperty =
                googleMobileAdsFactoryClass.GetMethod("MobileAdsInstance",
                                                      BindingFlags.Static
                                                      | BindingFlags.Public);

            // Static method, so it is invoked with no target and no arguments.
            return (IMobileAdsClient)googleMobileAdsClientProperty.Invoke(null, null);
        }

        // The platform specific client.
        private static readonly IMobileAdsClient client = GetMobileAdsClient();
    }
}
