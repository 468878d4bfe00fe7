/*
 * Base page model for flight pages that follow a flight, unfollow it, build its follow prompt text
 * and share it. Following goes through SubscribeToFlightPush, which checks push permission and
 * subscribes before AddTravelAsync saves the travel and navigates back. Failures are logged
 * through TrackErrorMyTravels and reported in an alert. IsContextDeparture decides whether prompt
 * text describes the departure or the arrival side. The date format used in prompts is fixed once
 * per instance from the language active at construction.
 */
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Models;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.Services.ShareService;
using IxdaLix.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxdaLix.Pages
{
    public partial class TripsBasePageModel : BaseContentPageModel
    {
        /// <summary>
        /// The generated IsContextDeparture property switches PromptDescFollowFlight between
        /// departure and arrival times and statuses.
        /// </summary>
        [ObservableProperty]
        bool _isContextDeparture;

        protected readonly IDeviceService _deviceService;
        protected readonly IPageDialogService _pageDialogService;
        protected readonly IPermissionsService _permissionsService;
        protected readonly IPushService _pushService;
        protected readonly IShareService _shareService;
        protected readonly ITravelService _travelService;

        /// <summary>
        /// Set in the constructor only, so a language change after construction is not reflected in
        /// prompt dates.
        /// </summary>
        private readonly string _dateTimeFormat;

        public TripsBasePageModel(IDeviceService deviceService, IPageDialogService pageDialogService, IPermissionsService permissionsService, IPushService pushService, ITravelService travelService, INavigationService navigationService, IOptimizelyService optimizelyService)
            : base(navigationService, optimizelyService)
        {
            _deviceService = deviceService;
            _pageDialogService = pageDialogService;
            _permissionsService = permissionsService;
            _pushService = pushService;
            _travelService = travelService;
            // For language "no" the pattern puts "kl" before the hours; every other language gets
            // the day, abbreviated month and 24-hour time without it.
            _dateTimeFormat = LanguageHelper.CurrentLanguage().Equals("no") ? "dd. MMM kl HH:mm" : "dd MMM. HH:mm";
        }

        /// <summary>
        /// The permissions service, which this constructor isn't given, comes from the container.
        /// </summary>
        public TripsBasePageModel(IDeviceService deviceService, IPageDialogService pageDialogService, IPushService pushService, IShareService shareService, ITravelService travelService, INavigationService navigationService, IOptimizelyService optimizelyService, IWeatherService weatherService) : base(navigationService, optimizelyService, weatherService)
        {
            _deviceService = deviceService;
            _pageDialogService = pageDialogService;
            _pushService = pushService;
            _shareService = shareService;
            _travelService = travelService;
            // Resolved through Prism's static container at construction, so IPermissionsService
            // must already be registered when this model is created.
            _permissionsService = ContainerLocator.Container.Resolve<IPermissionsService>();
            _dateTimeFormat = LanguageHelper.CurrentLanguage().Equals("no") ? "dd. MMM kl HH:mm" : "dd MMM. HH:mm";
        }

        protected async Task SubscribeToFlightPush(FormattedFlightItem flight, Travel travel, bool scanned = false)
        {
            // Tracked before any permission check, so it counts every attempt, whether or not it
            // succeeds.
            _optimizelyService.TrackQRFollowed();

            string pushErrorMsg = string.Empty;

            try
            {
                //Subscribe or update registred subscription address
                if (await _permissionsService.IsPushPermittedAsync())
                {
                    // PushSubscribed is set only once Subscribe returns without throwing;
                    // DeleteFlightAsync relies on this flag to decide whether to unsubscribe.
                    await _pushService.Subscribe(travel);
                    travel.PushSubscribed = true;
                }
                // The travel is saved even when push is not permitted, just without a
                // subscription.
                await AddTravelAsync(flight, travel, scanned);
            }
            catch (PushNotificationSubscriptionException ex)
            {
                TrackErrorMyTravels(nameof(SubscribeToFlightPush), ex);
                pushErrorMsg = Strings.FlightPage_SaveFlight_Subscribe_Error;
                // A failed subscription still saves the flight, marked unsubscribed so a later
                // delete skips the unsubscribe call.
                travel.PushSubscribed = false;
                await AddTravelAsync(flight, travel, scanned);
            }
            catch (Exception ex)
            {
                // AddTravelAsync catches its own errors, so this branch covers failures from the
                // permission check or other exceptions from Subscribe, and in that case the travel
                // is never saved.
                TrackErrorMyTravels(nameof(SubscribeToFlightPush), ex);
                pushErrorMsg = String.Format(Strings.FlightPage_SaveFlight_Error, flight.Arrival.AirportName);
            }

            if (pushErrorMsg.IsPresent())
            {
                // The alert is posted to the UI thread without being awaited, so this method can
                // return before the dialog appears.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await _pageDialogService.DisplayAlertAsync(Strings.Error_Obs, pushErrorMsg, Strings.Dialogs_OkLower);
                });
            }
        }

        /// <summary>
        /// Add returning false, or throwing, produces the same save-error alert naming the arrival
        /// airport; only a true result navigates away.
        /// </summary>
        private async Task AddTravelAsync(FormattedFlightItem flight, Travel travel, bool scanned = false)
        {
            try
            {
                if (_travelService.Add(travel))
                {
                    // Both conditions are required: with the QR feature on and a scanned flight,
                    // "../../" goes back two pages, presumably past the scan page as well.
                    if (_optimizelyService.IsFeatureEnabled(FeatureConstants.QrScanFeature) && scanned)
                    {
                        await NavigateToAsync("../../", new NavigationParameters { { NavParamKey.FlightAdded, true } });
                    }
                    else
                    {
                        // In every other case it goes back one page; both routes pass FlightAdded
                        // = true so the target page can react.
                        await GoBack(new NavigationParameters { { NavParamKey.FlightAdded, true } });
                    }
                }
                else
                {
                    await _pageDialogService.DisplayAlertAsync(Strings.Error_Obs, String.Format(Strings.FlightPage_SaveFlight_Error, flight.Arrival.AirportName), Strings.Dialogs_OK);
                }
            }
            catch (Exception ex)
            {
                TrackErrorMyTravels(nameof(AddTravelAsync), ex);
                await _pageDialogService.DisplayAlertAsync(Strings.Error_Obs, String.Format(Strings.FlightPage_SaveFlight_Error, flight.Arrival.AirportName), Strings.Dialogs_OK);
            }
        }

        /// <summary>
        /// Returns true if any of the four times is later than three hours before now in UTC.
        /// Example: with an arrival at 10:00 and now at 12:30, the cutoff is 09:30, so the result
        /// is true. At 13:30 the cutoff is 10:30, and the result is false unless another time is
        /// later. A null leg or time compares as false.
        /// </summary>
        protected bool IsflightInFollowTimerange(FormattedFlightItem flight)
        {
            var before3HoursSchedTime = DateTime.UtcNow.AddHours(-3);
            if ((flight.Arrival?.FlightArrivalDate > before3HoursSchedTime) ||
                flight.Arrival?.StatusTime > before3HoursSchedTime ||
                flight.Departure?.FlightDepartureDate > before3HoursSchedTime ||
                flight.Departure?.StatusTime > before3HoursSchedTime)
            {
                return true;
            }

            return false;
        }

        protected bool IsTravelUnique(Travel travel)
        {
            // Checks uniqueness by Id only, scanning every stored travel.
            return !_travelService.Get().Any(item => item.Id.Equals(travel.Id));
        }

        protected Travel FindFollowd(Travel travel)
        {
            // Returns the stored travel with the same Id, or null when it is not followed.
            return _travelService.Get().FirstOrDefault(item => item.Id.Equals(travel.Id));
        }

        protected void TrackErrorMyTravels(string callerName, Exception ex)
        {
            //Log and track error
            this.AppCenterCrashReport(callerName, ex, new Dictionary<string, string> { { "Message", "FollowFlight failed: " + ex.Message } });
        }

        protected string PromptTitleFollowFlight(FormattedLegFlightItem flight)
        {
            // Departure and Arrival are used without null checks here, unlike in
            // PromptDescFollowFlight.
            return $"{Strings.SearchPage_FollowFlightPromtTitle}{Environment.NewLine}{flight.Departure.AirportName} - {flight.Arrival.AirportName}";
        }

        protected string PromptDescFollowFlight(FormattedLegFlightItem flight)
        {
            string promptDesc;
            var statusInfo = string.Empty;
            if (IsContextDeparture)
            {
                // Only status code "E" adds a second line with the status description and its
                // formatted local time.
                if (flight.Departure?.StatusCode?.Equals("E") == true)
                {
                    var departure = flight.Departure;
                    if (departure is not null)
                    {
                        statusInfo = Environment.NewLine + departure.StatusCodeDescription + " " + departure.StatusTimeLocal?.GetFormattedTime();
                    }
                }

                // If the local date is null, promptDesc is null, and the concatenation below then
                // yields just the status line or an empty string.
                promptDesc = flight.Departure?.FlightDepartureDateLocal?.ToString(_dateTimeFormat, System.Globalization.CultureInfo.CurrentUICulture);
            }
            else
            {
                if (flight.Arrival?.StatusCode?.Equals("E") == true)
                {
                    var arrival = flight.Arrival;
                    if (arrival is not null)
                    {
                        statusInfo = Environment.NewLine + arrival.StatusCodeDescription + " " + arrival.StatusTimeLocal?.GetFormattedTime();
                    }
                }

                promptDesc = flight.Arrival?.FlightArrivalDateLocal?.ToString(_dateTimeFormat, System.Globalization.CultureInfo.CurrentUICulture);
            }

            return promptDesc + statusInfo;
        }

        protected async Task<bool> DeleteFlightAsync(Travel travel)
        {
            try
            {
                if (travel.PushSubscribed)
                {
                    // Unsubscribing happens first, so a push failure aborts the local delete and
                    // returns false with the flight still stored.
                    await _pushService.Unsubscribe(travel);
                }
                return _travelService.Delete(travel);
            }
            catch (PushNotificationSubscriptionException)
            {
                await _pageDialogService.DisplayAlertAsync(Strings.Error_Obs, Strings.FlightPNSWebService_Unsubscribe_Error, Strings.Dialogs_OkLower);
                return false;
            }
            catch (Exception)
            {
                // Any other failure, including from Delete, shows a generic could-not-delete alert
                // and returns false.
                await _pageDialogService.DisplayAlertAsync(Strings.Error_Obs, Strings.Error_CouldNotDeleteFlights, Strings.Dialogs_OkLower);
                return false;
            }
        }

        /// <summary>
        /// The toolkit generates ShareFlightCommand from this method, taking the card as its
        /// parameter.
        /// </summary>
        [RelayCommand]
        protected async Task ShareFlightAsync(FlightTravelCardViewModel card)
        {
            // The screen is locked only while the share service runs, and unlocked before any
            // failure alert is shown.
            IsLockingScreen = true;

            var shareCompleted = await _shareService.ShareFlightSimpleSms(card);

            IsLockingScreen = false;

            // A false result shows a failure alert.
            if (!shareCompleted)
            {
                await _pageDialogService.DisplayAlertAsync(Strings.ShareService_FailedTitle, Strings.ShareService_FailedDesc, Strings.Dialogs_OkLower);
            }
        }
    }
}
