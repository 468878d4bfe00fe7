using System;
using System.Threading.Tasks;
using IxdaLix.Enums;
using IxdaLix.Helpers;
using IxdaLix.Models;
using IxdaLix.Services.Models;

namespace IxdaLix.Services
{
    /// <summary>
    /// Push notifications about followed flights on the operator's push API, for the phone's
    /// registration token: a departure is subscribed at its departure airport, a pickup at its
    /// arrival airport. Failures throw PushNotificationSubscriptionException with the reason.
    /// </summary>
    public class PushService : BaseRestService, IPushService
    {
        private const string baseUrl = "https://api.airportoperator.example/push-api/v1";
        private const string application = "ixdalix";

        private readonly IDeviceService _deviceService;

        public PushService(IDeviceService deviceService)
        {
            _deviceService = deviceService;
        }

        public async Task Subscribe(Travel travel)
        {
            var flight = travel.Flight;
            Flight pushFlight = travel.TravelContext.ToDirection() == Direction.Departure
                ? new DepartureFlight { Id = flight.Id, AirportIata = flight.Departure?.AirportIata, DepartureDate = flight.Departure?.FlightDepartureDate?.ToString("yyyy-MM-ddTHH:mm:ssZ") }
                : new ArrivalFlight { Id = flight.Id, AirportIata = flight.Arrival?.AirportIata, ArrivalDate = flight.Arrival?.FlightArrivalDate?.ToString("yyyy-MM-ddTHH:mm:ssZ") };

            await Send(async () => await PostDataAsync<object>($"{baseUrl}/subscriptions", new FlightPushDTO
            {
                RegistrationToken = _deviceService.FCMToken,
                Application = application,
                Language = LanguageHelper.CurrentLanguage(),
                Flight = pushFlight
            }));
        }

        public async Task Unsubscribe(Travel travel)
        {
            await Send(async () =>
            {
                if (!await DeleteAsync($"{baseUrl}/subscriptions/{Uri.EscapeDataString(travel.Flight.Id)}?application={application}&registrationToken={Uri.EscapeDataString(_deviceService.FCMToken ?? string.Empty)}"))
                    throw new InvalidOperationException("unsubscribe refused");
            });
        }

        public async Task ChangeToken(string oldToken, string newToken)
        {
            await Send(async () =>
            {
                if (!await PutDataAsync($"{baseUrl}/subscriptions/token", new ChangeTokenDTO { OldRegistrationToken = oldToken, NewRegistrationToken = newToken }))
                    throw new InvalidOperationException("token change refused");
            });
        }

        /// <summary>
        /// The registration token comes from the phone's messaging service (Settings.PushToken);
        /// there is nothing to register with the push API itself.
        /// </summary>
        public Task RegisterForPushNotification() => Task.CompletedTask;

        private static async Task Send(Func<Task> call)
        {
            try
            {
                await call();
            }
            catch (Exception ex)
            {
                throw new PushNotificationSubscriptionException { StatusMessage = ex.Message };
            }
        }
    }
}
