/*
 * Holds fixed string constants: two payment redirect addresses and the Android and iOS map API key
 * values.
 */
namespace IxdaLix.Constants
{
    public static class Variables
    {
        public const string PaymentRedirectUrl = "https://i-am-coming-back-from-payment.com";

        public const string PaymentParkingRedirectUrl = "https://i-am-coming-back-from-parking-payment.com";

        public const string GOOGLE_MAPS_ANDROID_API_KEY = "<GOOGLE_MAPS_ANDROID_API_KEY>";
        public const string GOOGLE_MAPS_IOS_API_KEY = "<GOOGLE_MAPS_IOS_API_KEY>";

    }
}
