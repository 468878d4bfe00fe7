/*
 * Message identifiers whose string values equal their field names through nameof.
 */
namespace IxdaLix.Constants
{
    public static class MessageKey
    {
        public static readonly string ProfileTabChangeIcon = nameof(ProfileTabChangeIcon);
        public static readonly string ReloadFlightsOnResume = nameof(ReloadFlightsOnResume);
    }
}
