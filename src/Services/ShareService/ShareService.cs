/*
 * Builds an SMS text describing a flight and opens the platform SMS composer with it, logging an
 * analytics sharing event for each outcome. ShareFlightSimpleSms formats the flight details and a
 * share link into a localized template and hands the text to SendSms, which catches and logs its
 * own composer errors.
 */
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Resources.Strings;
using IxdaLix.ViewModels;
using Microsoft.Maui.ApplicationModel.Communication;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace IxdaLix.Services.ShareService
{
    public class ShareService : IShareService
    {
        public ShareService()
        {

        }

        /// <summary>
        /// Base of the share link; the flight link built from it is ShareUri +
        /// "/flight/?flightLegId=" + the flight Id + "&amp;share=true".
        /// </summary>
        private readonly string ShareUri = "https://airportoperator.example";

        public async Task<bool> ShareFlightSimpleSms(FlightTravelCardViewModel flight)
        {
            // A missing flight is logged as its own event and reported as false without opening
            // the composer.
            if (flight == null)
            {
                AppCenterAnalytics.TrackEventSharing(AppCenterEventCategory.SharingTravelMissingFlight);
                return false;
            }

            // Any exception while reading the nested travel data or formatting the text, such as a
            // null local departure date reaching .Value, lands in the catch below and returns
            // false.
            try
            {
                // The status time wins when its text is non-blank; otherwise the scheduled local
                // time is shown, e.g. 14:05, with the colon escaped so it stays literal under any
                // culture's time separator.
                var departureDateTimeString = string.IsNullOrWhiteSpace(flight.Status.StatusDepartureDate?.ToString()) ? flight.Travel.Flight.Departure.FlightDepartureDateLocal.Value.ToString("HH\\:mm") : flight.Status.StatusDepartureDate?.ToString();
                var arrivalDateTimeString = string.IsNullOrWhiteSpace(flight.Status.StatusArrivalDate?.ToString()) ? flight.Travel.Flight.Arrival.FlightArrivalDateLocal.Value.ToString("HH\\:mm") : flight.Status.StatusArrivalDate?.ToString();

                await SendSms(string.Format(Strings.ShareTravel_SMS_Only, flight.Airline + " " + flight.FlightId, flight.Travel.Flight.DepartureMetadata.Name, flight.Travel.Flight.Departure.FlightDepartureDateLocal.Value.ToString("dd.MMM kl.") + " " + departureDateTimeString, flight.Travel.Flight.ArrivalMetadata.Name, flight.Travel.Flight.Arrival.FlightArrivalDateLocal.Value.ToString("dd.MMM kl.") + " " + arrivalDateTimeString, flight.Airline + " " + flight.FlightId, string.Concat(this.ShareUri, "/flight/?flightLegId=", flight.Travel.Flight.Id, "&share=true"), Strings.General_AppStoreApple, Strings.General_AppStoreGoogle));
            }
            catch (Exception ex)
            {
                AppCenterAnalytics.TrackEventSharing(AppCenterEventCategory.SharingTravelStoppedError);
                return false;
            }

            AppCenterAnalytics.TrackEventSharing(AppCenterEventCategory.SharingTravelToSmsClient);
            return true;
        }
        /// <summary>
        /// Opens the contact picker, waits 800 ms after it returns, and gives the first phone
        /// entry's text, or empty when nothing was picked or the contact has no phones.
        /// </summary>
        private async Task<string> GetContactPhoneNumber()
        {
            var contact = await Contacts.PickContactAsync();
            await Task.Delay(800);

            return contact != null && contact.Phones.Any() ? contact.Phones.FirstOrDefault().ToString() : string.Empty;
        }

        private async Task<bool> SendSms(string bodyText)
        {
            try
            {
                // The recipient is left empty so the user chooses it in the composer.
                await Sms.ComposeAsync(new SmsMessage(bodyText, string.Empty));
                return true;
            }
            catch (Exception ex)
            {
                AppCenterAnalytics.TrackEventSharing(AppCenterEventCategory.SharingTravelSMSComposeError);
                return false;
            }
        }
    }
}
