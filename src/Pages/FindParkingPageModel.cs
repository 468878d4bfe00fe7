/*
 * Runs an airport parking search page. InitializeAsync picks one of four entry paths from the
 * navigation parameters: a new search by airport code, a flight card with an optional departure
 * time, a return after a cancel, or a change to an existing booking. Each path sets a from/to date
 * and time window, and generated property-change hooks keep the date and time pickers consistent
 * with each other. FindParking sends the combined window and any discount code to the parking
 * service and fills Parkings, which the sort commands reorder. ParkingSelected adds the old price
 * and search expiry to the chosen parking, then navigates to the extras page or the user-info page
 * with a DTO that carries the window and any change details.
 */
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.ParkingBooking;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Devices;
using Prism.Navigation;
using System.Collections.ObjectModel;
using System.Globalization;

namespace IxdaLix.Pages;

public partial class FindParkingPageModel : BaseContentPageModel
{
    /// <summary>
    /// Set by InitializeAsync according to the entry path; all three are reset to false first, so
    /// at most one is true afterwards. fromFlightCard and changeParking make NavigateBack go back
    /// one page instead of to the root; newParking and changeParking select the analytics call in
    /// TrackParkingEvent.
    /// </summary>
    private bool fromFlightCard;
    private bool changeParking;
    private bool newParking;

    /// <summary>
    /// Price of the booking being changed; zero on other paths, and ParkingSelected copies it only
    /// when it is above zero.
    /// </summary>
    private double oldPrice;
    private string iata;
    /// <summary>
    /// Taken from the booking being changed and passed unchanged into both navigation DTOs; they
    /// stay null on every other entry path.
    /// </summary>
    private string changeReference;
    private string guid;
    private string maskedPan;

    /// <summary>
    /// Taken from ParkingStatus. The new-search window uses leadTimeMinutes converted to whole
    /// hours by integer division, so 150 gives 2 hours and 59 gives 0.
    /// </summary>
    private int leadTimeMinutes;
    /// <summary>
    /// When above zero, ParkingSelected uses it to build the search-expiry message; zero turns the
    /// message off.
    /// </summary>
    private int searchValidMinutes;

    private BookingViewModel parkingBookingToChange;

    private readonly IAppInformationService _appInformationService;
    private readonly IAlrevelAirportsService _airportsService;
    private readonly ILoginService _loginService;
    private readonly IParkingService _parkingService;
    private readonly IProfileCore _profileCore;

    public FindParkingPageModel(
        IAppInformationService appInformationService,
        IAlrevelAirportsService airportsService,
        ILoginService loginService,
        IParkingService parkingService,
        IProfileCore profileCore,
        INavigationService navigationService,
        IOptimizelyService optimizelyService)
        : base(navigationService, optimizelyService)
    {
        _appInformationService = appInformationService;
        _airportsService = airportsService;
        _loginService = loginService;
        _parkingService = parkingService;
        _profileCore = profileCore;
        // Starts true so both discount rows have full height until a search runs without a code.
        HasDiscountWhenSearch = NoErrorParkings = true;
        Parkings = new ObservableCollection<ParkingViewModel>();
    }

    /// <summary>
    /// Holds the sorted view models from the latest search and is cleared together with Parkings.
    /// </summary>
    List<ParkingViewModel> localParkings = [];

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DiscountCodeTitleRowHeight),
        nameof(DiscountCodeEntryRowHeight))]
    private bool _hasDiscountWhenSearch;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowCloseButton))]
    private bool _showParkingResult;

    [ObservableProperty]
    private bool _isSortDistance;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowCloseButton))]
    private bool _noParkings;

    [ObservableProperty]
    private bool _noErrorParkings;

    [ObservableProperty]
    private bool _discountNotValid;

    [ObservableProperty]
    private DateTime _toDate;

    [ObservableProperty]
    private DateTime _fromDate;

    /// <summary>
    /// FullFromDateTime and FullToDateTime hold date plus time; their change hooks split them back
    /// into the separate date and time properties.
    /// </summary>
    [ObservableProperty]
    private DateTime _fullFromDateTime;

    [ObservableProperty]
    private DateTime _minimumFromDateTime;

    [ObservableProperty]
    private DateTime _fullToDateTime;

    [ObservableProperty]
    private DateTime _minimumToDateTime;

    /// <summary>
    /// OnFromTimeChanged rounds this value and may raise ToTime.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(FromTimeString))]
    private TimeSpan _fromTime;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ToTimeString))]
    private TimeSpan _toTime;

    [ObservableProperty]
    private ObservableCollection<ParkingViewModel> _parkings;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DiscountCodeError))]
    private string _discountCode;

    [ObservableProperty]
    private string _airportName;

    [ObservableProperty]
    private string _noResultHeader;

    [ObservableProperty]
    private string _noResultMessage;

    /// <summary>
    /// Returns early, before AirportName and the full date-times are set, when none of the
    /// recognized parameters is present.
    /// </summary>
    public override async Task InitializeAsync(INavigationParameters parameters)
    {
        await base.InitializeAsync(parameters);

        // Reset on every initialization so that flags from an earlier entry path do not carry
        // over.
        IsSortDistance = NoParkings = NoErrorParkings = true;
        newParking = changeParking = fromFlightCard = false;

        TrackUsersLoggedInTroughOutParking();

        // The status passed in here may later be replaced by UpdateParkingStatus on the cancel and
        // change paths.
        if (parameters.ContainsKey(NavParamKey.ParkingStatus))
        {
            ParkingStatus status = parameters.GetValue<ParkingStatus>(NavParamKey.ParkingStatus);
            if (status != null)
            {
                ErrorMessage = status.ErrorMessage;
                NoErrorParkings = status.Valid;
                leadTimeMinutes = status.LeadTimeMinutes;
                searchValidMinutes = status.SearchValidMinutes;
            }
        }

        string findParkingValue = parameters.GetValue<string>(NavParamKey.FindParking);
        if (findParkingValue != null)
        {
            newParking = true;

            iata = findParkingValue;
            FromDate = DateTime.Today;
            MinimumFromDateTime = DateTime.Today;
            ToDate = DateTime.Today.AddDays(7);
            // With no lead time this defaults to six hours ahead. Both ends get the same time of
            // day, and ToDate is a week away, so the default window is seven days.
            var roundedTime = DateTime.Now
                .AddHours(leadTimeMinutes > 0 ? leadTimeMinutes / 60 : 6)
                .RoundUpHalfHour();
            FromTime = ToTime = roundedTime.TimeOfDay;
            // FromDate is assigned again because shifting the time by several hours can cross
            // midnight.
            FromDate = roundedTime.Date;

            TrackParkingEvent(AppCenterEventCategory.FindNewParkingEvent);
        }
        else
        {
            FindParkingPageModelDTO findParkingFromFlight = parameters.GetValue<FindParkingPageModelDTO>(NavParamKey.FindParkingFromFlight);
            if (findParkingFromFlight != null)
            {
                fromFlightCard = true;
                iata = findParkingFromFlight.Iata;
                var depDate = findParkingFromFlight.DepDate;
                // The window ends can fall on different days: a departure at 23:00 puts the window
                // end on the next day, so each date comes from its own end.
                if (findParkingFromFlight.DepDate.HasValue)
                {
                    DateTime departure = depDate.GetValueOrDefault();
                    var windowStart = departure.AddHours(-2).RoundUpHalfHour();
                    var windowEnd = departure.AddHours(2).RoundUpHalfHour();
                    // ToDate is set before FromDate so that OnFromDateChanged compares against the
                    // new end date rather than the previous one.
                    ToDate = windowEnd.Date;
                    FromDate = windowStart.Date;
                    MinimumFromDateTime = windowStart.Date;
                    // Window from two hours before departure to two hours after, each rounded up
                    // to the half hour. Each date and time of day comes from its own end of the
                    // window.
                    FromTime = windowStart.TimeOfDay;
                    ToTime = windowEnd.TimeOfDay;
                }
                else
                {
                    // This fallback ignores leadTimeMinutes and always shifts by six hours.
                    var startTime = DateTime.Now.AddHours(6).RoundUpHalfHour();
                    FromDate = startTime.Date;
                    MinimumFromDateTime = DateTime.Today;
                    ToDate = DateTime.Today.AddDays(7);
                    FromTime = ToTime = startTime.TimeOfDay;
                }
            }
            else
            {
                BackToFindParkingDTO findParkingFromCancel = parameters.GetValue<BackToFindParkingDTO>(NavParamKey.FindParkingFromCancel);
                if (findParkingFromCancel != null)
                {
                    // NoErrorParkings stays false until the fetched status arrives; a null status
                    // sets it to true. The earliest start is the cancelled start date, not today.
                    IsBusy = true;
                    NoErrorParkings = false;
                    iata = findParkingFromCancel.Iata;
                    FromDate = MinimumFromDateTime = findParkingFromCancel.FromDate.Date;
                    ToDate = findParkingFromCancel.ToDate.Date;
                    ToTime = findParkingFromCancel.ToDate.TimeOfDay;
                    FromTime = findParkingFromCancel.FromDate.TimeOfDay;
                    await UpdateParkingStatus();
                    IsBusy = false;
                }
                else
                {
                    BookingViewModel findParkingFromChange = parameters.GetValue<BookingViewModel>(NavParamKey.FindParkingFromChange);
                    if (findParkingFromChange != null)
                    {
                        // Cleared again by OnNavigatedFrom on back navigation.
                        Settings.OldParking = findParkingFromChange;
                        iata = findParkingFromChange.AirportIata;
                        MinimumFromDateTime = DateTime.Today;
                        FromDate = findParkingFromChange.From.Date;
                        ToDate = findParkingFromChange.To.Date;
                        ToTime = findParkingFromChange.To.TimeOfDay;
                        FromTime = findParkingFromChange.From.TimeOfDay;
                        changeReference = findParkingFromChange.Reference;
                        guid = findParkingFromChange.Guid;
                        parkingBookingToChange = findParkingFromChange;
                        changeParking = true;
                        maskedPan = findParkingFromChange.MaskedPan;
                        oldPrice = findParkingFromChange.Price;
                        await UpdateParkingStatus();
                        TrackParkingEvent(AppCenterEventCategory.FindNewParkingModifyParkingBookingEvent);
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }

        // AirportName becomes null when the airport lookup finds nothing.
        AirportName = _airportsService.Airport(iata)?.Name;

        // TotalHours keeps fractions, so 14:30 adds 14.5 hours. Assigning here triggers the
        // split-back hooks with the same values.
        FullFromDateTime = FromDate.AddHours(FromTime.TotalHours);
        FullToDateTime = ToDate.AddHours(ToTime.TotalHours);
    }

    public override void PageAppearing(string pageName)
    {
        base.PageAppearing(pageName);
    }

    public override void OnNavigatedFrom(INavigationParameters parameters)
    {
        base.OnNavigatedFrom(parameters);
        // Only back navigation clears OldParking; navigating forward leaves it set.
        if (parameters.GetNavigationMode() == NavigationMode.Back)
        {
            try
            {
                Settings.OldParking = null;
            }
            catch (Exception exception)
            {
                this.AppCenterCrashReport("FindParkingPageModel (OnNavigatedFrom)", exception);
            }
        }
    }

    /// <summary>
    /// True only when a result list is shown and it is not empty.
    /// </summary>
    public bool ShowCloseButton => ShowParkingResult && !NoParkings;

    /// <summary>
    /// True on every platform except iOS.
    /// </summary>
    public bool NoVOiOS => DeviceInfo.Platform != DevicePlatform.iOS;

    public double DiscountCodeTitleRowHeight => HasDiscountWhenSearch ? 24 : 0;

    public double DiscountCodeEntryRowHeight => HasDiscountWhenSearch ? 40 : 0;

    public string FullFromDateTimeAutomation =>
        FullFromDateTime.GetFormattedFullDate() + ". " + Strings.General_AutomationChangeDate;

    public string FullToDateTimeAutomation =>
        FullToDateTime.GetFormattedFullDate() + ". " + Strings.General_AutomationChangeDate;

    /// <summary>
    /// Recomputed whenever DiscountCode changes; with no code the quotes are empty.
    /// </summary>
    public string DiscountCodeError => Strings.FindParkingPage_DiscountCodeError + " '" + DiscountCode + "'";

    /// <summary>
    /// The colon is escaped as TimeSpan format needs, so 9:30 prints as "09:30".
    /// </summary>
    public string FromTimeString => FromTime.ToString(@"hh\:mm");

    public string ToTimeString => ToTime.ToString(@"hh\:mm");

    /// <summary>
    /// A date before today is clamped; the reassignment re-enters this hook once. When the start is
    /// not before the end date, MinimumToDateTime is raised, which moves ToDate through
    /// OnMinimumToDateTimeChanged, and ToTime is pulled up to FromTime. Example: from day 5 at
    /// 15:00 and to day 3 at 09:00 gives a minimum and ToDate of day 5, and ToTime becomes 15:00.
    /// </summary>
    partial void OnFromDateChanged(DateTime value)
    {
        if (FromDate < DateTime.Today)
        {
            FromDate = DateTime.Today;
        }

        if (FromDate.CompareTo(ToDate) < 0)
        {
            return;
        }

        MinimumToDateTime = FromDate;
        if (FromTime.CompareTo(ToTime) > 0)
        {
            ToTime = FromTime;
        }
    }

    partial void OnFullFromDateTimeChanged(DateTime value)
    {
        FromDate = value.Date;
        FromTime = value.TimeOfDay;
    }

    partial void OnFullToDateTimeChanged(DateTime value)
    {
        ToDate = value.Date;
        ToTime = value.TimeOfDay;
    }

    /// <summary>
    /// Moves the end to the new minimum day but keeps its time of day. The generated setter calls
    /// this only when the value actually changes.
    /// </summary>
    partial void OnMinimumToDateTimeChanged(DateTime value)
    {
        FullToDateTime = value.Date.AddHours(ToTime.TotalHours);
    }

    /// <summary>
    /// Writes the backing field so that the rounding does not re-enter the setter. The generated
    /// setter raises PropertyChanged after this hook, so bindings read the rounded value. On the
    /// same day, an end time earlier than the start is raised to the start.
    /// </summary>
    partial void OnFromTimeChanged(TimeSpan value)
    {
        _fromTime = value.RoundToNearestMinutes(30);
        if (FromDate.CompareTo(ToDate) >= 0 && _fromTime.CompareTo(ToTime) > 0)
        {
            ToTime = FromTime;
        }
    }

    partial void OnToTimeChanged(TimeSpan value)
    {
        // Rounded the same way as FromTime; this hook does not compare it with FromTime.
        _toTime = value.RoundToNearestMinutes(30);
    }

    /// <summary>
    /// A null status is treated as parkings being available, and the previous ErrorMessage and
    /// minute values are kept.
    /// </summary>
    private async Task UpdateParkingStatus()
    {
        ParkingStatus status = await _appInformationService.GetParkingStatus(iata);
        if (status is not null)
        {
            ErrorMessage = status.ErrorMessage;
            NoErrorParkings = status.Valid;
            leadTimeMinutes = status.LeadTimeMinutes;
            searchValidMinutes = status.SearchValidMinutes;
        }
        else
        {
            NoErrorParkings = true;
        }
    }

    [RelayCommand]
    private async Task NavigateBack()
    {
        // While results are shown, back returns to the search form and restores the flags to their
        // state before a search, instead of leaving the page.
        if (ShowParkingResult)
        {
            Parkings?.Clear();
            localParkings?.Clear();
            HasDiscountWhenSearch = NoParkings = true;
            ShowParkingResult = DiscountNotValid = false;

            TrackParkingEvent(AppCenterEventCategory.FindNewWrongResultParkingEvent);
        }
        else if (fromFlightCard || changeParking)
        {
            await GoBack();
        }
        else
        {
            // New-search and cancel entries go back to the root.
            await GoBackToRoot();
        }
    }

    [RelayCommand]
    private void SetSortDistannce()
    {
        IsSortDistance = true;
        // Non-numeric or missing transfer times become null, and OrderBy puts null first. A new
        // collection replaces the old one so that the Parkings change notification rebinds the
        // list.
        Parkings = new ObservableCollection<ParkingViewModel>(Parkings.OrderBy(p => int.TryParse(p.TransferTime, out var minutes) ? minutes : (int?)null));
    }

    [RelayCommand]
    private void SetSortPrice()
    {
        IsSortDistance = false;
        // OrderBy is stable, so parkings with equal prices keep their current relative order.
        Parkings = new ObservableCollection<ParkingViewModel>(Parkings.OrderBy(p => p.Parking.Price));
    }

    /// <summary>
    /// Concurrent runs are disallowed, so a second tap cannot start a parallel search while one is
    /// still running.
    /// </summary>
    [RelayCommand(AllowConcurrentExecutions = false)]
    private async Task FindParking()
    {
        TrackParkingEvent(AppCenterEventCategory.FindNewSearcedParkingEvent);

        AppCenterAnalytics.TrackTimeBeforeParking(iata, FromDate.Add(FromTime));

        DiscountNotValid = false;
        IsLockingScreen = true;
        NoResultMessage = NoResultHeader = string.Empty;
        // Collapses the discount rows when no code was entered.
        HasDiscountWhenSearch = DiscountCode.IsPresent();
        Parkings?.Clear();
        localParkings.OrEmptyIfNull().Clear();

        // Anonymous searches send an empty token; for logged-in users the tokens are refreshed
        // first.
        string accessToken = string.Empty;
        if (_profileCore.IsUserLoggedIn())
        {
            await _loginService.UpdateTokensIfExpired();
            accessToken = _loginService.GetAccessToken();
        }

        List<Services.Models.Parking> parkings = await _parkingService.FindParking(
            iata,
            FromDate.Add(FromTime),
            ToDate.Add(ToTime),
            DiscountCode,
            accessToken);

        // ShowParkingResult is set true only at the end, so the result view appears after the list
        // is filled.
        NoParkings = ShowParkingResult = IsLockingScreen = false;

        if (parkings == null || !parkings.Any())
        {
            TrackParkingEvent(AppCenterEventCategory.FindNewNoResultParkingEvent);

            NoParkings = true;
            NoResultHeader = Strings.FindParkingPage_NoResultTitle;
            NoResultMessage = Strings.FindParkingPage_NoResult;
        }
        else if (parkings.Any())
        {
            // Uses the same key as SetSortDistannce, applied to the first transfer; parkings
            // without transfers sort first.
            localParkings = parkings.OrderBy(p => int.TryParse(p.Transfers.FirstOrDefault()?.TransferTime, out var minutes) ? minutes : (int?)null).Select(p => new ParkingViewModel(p)).ToList();
            foreach (ParkingViewModel parking in localParkings)
            {
                Parkings.Add(parking);
            }
        }

        // When a code is entered, the discount is marked invalid if no returned parking has
        // IsPromotionCodeValid, which includes an empty non-null list.
        if (parkings is not null && DiscountCode.IsPresent())
        {
            if (parkings.FirstOrDefault(p => p.IsPromotionCodeValid) is null)
            {
                DiscountNotValid = true;
            }
        }

        ShowParkingResult = true;
    }

    [RelayCommand]
    private async Task ParkingSelected(ParkingViewModel parking)
    {
        // The screen stays locked until the navigation has been awaited.
        IsLockingScreen = true;

        TrackParkingEvent(AppCenterEventCategory.FindNewSelectedParkingEvent);

        // IsPresent guards against a null code before the case-insensitive comparison.
        if (iata.IsPresent() && iata.Equals("OSL", StringComparison.InvariantCultureIgnoreCase))
        {
            AppCenterAnalytics.TrackParkingProductSelected(parking.CarParkName);
        }

        if (oldPrice > 0)
        {
            parking.Parking.OldPrice = oldPrice;
        }

        // Example: 20 minutes at 14:05 formats the message with 20, the minutes word and "14:25".
        if (searchValidMinutes > 0)
        {
            parking.SearchExpires = string.Format(
                Strings.Parking_SearchValidMessage,
                searchValidMinutes,
                Strings.Date_Minutes,
                DateTime.Now.AddMinutes(searchValidMinutes).ToString("HH:mm", CultureInfo.InvariantCulture));
        }

        // When Extras is null or empty, the extras page is skipped.
        if (parking.Extras?.Any() ?? false)
        {
            await NavigateToAsync(
                PageName.ExtrasParkingPage,
                ExtrasParkingNavParam(parking));
        }
        else
        {
            await NavigateToAsync(
                PageName.UserInfoParkingPage,
                StartParkingNavParam(parking));
        }

        IsLockingScreen = false;
    }

    /// <summary>
    /// Combines the date and time for each end; the change fields are null unless this is a change
    /// to an existing booking.
    /// </summary>
    private NavigationParameters ExtrasParkingNavParam(ParkingViewModel parking)
    {
        NavigationParameters parameters = new();
        parameters.Add(
            NavParamKey.ExtrasParkingDTO,
            new ExtrasParkingPageModel.ExtrasParkingPageDTO
            {
                Iata = iata,
                Parking = parking.Parking,
                FromDate = FromDate.Add(FromTime),
                ToDate = ToDate.Add(ToTime),
                SearchExpires = parking.SearchExpires,
                ChangeReference = changeReference,
                Guid = guid,
                ChangeDetails = parkingBookingToChange,
                DiscountCode = DiscountCode
            });
        return parameters;
    }

    /// <summary>
    /// Carries the same payload as ExtrasParkingNavParam under the start-parking key.
    /// </summary>
    private NavigationParameters StartParkingNavParam(ParkingViewModel parking)
    {
        NavigationParameters parameters = new();
        parameters.Add(
            NavParamKey.StartParkingDTO,
            new UserInfoParkingPageModel.StartParkingPageDTO
            {
                Iata = iata,
                Parking = parking.Parking,
                FromDate = FromDate.Add(FromTime),
                ToDate = ToDate.Add(ToTime),
                SearchExpires = parking.SearchExpires,
                ChangeReference = changeReference,
                Guid = guid,
                ChangeDetails = parkingBookingToChange,
                DiscountCode = DiscountCode
            });
        return parameters;
    }

    /// <summary>
    /// Flight-card and cancel entries set neither flag, so they send no event from here.
    /// </summary>
    private void TrackParkingEvent(string eventToTrack)
    {
        if (newParking)
        {
            AppCenterAnalytics.TrackEventBookParking(eventToTrack, iata, _profileCore.IsUserLoggedIn());
        }
        else if (changeParking)
        {
            AppCenterAnalytics.TrackModifyParkingBooking(eventToTrack, iata);
        }
    }

    private void TrackUsersLoggedInTroughOutParking()
    {
        AppCenterAnalytics.TrackUsersLoggedInTroughOutParking(AppCenterEventCategory.ParkingFindParkingPageLoggedInEventName, _profileCore.IsUserLoggedIn());
    }

    /// <summary>
    /// Payload for the flight-card entry; a null DepDate falls back to the six-hour default window.
    /// </summary>
    internal class FindParkingPageModelDTO
    {
        public DateTime? DepDate { get; set; }

        public string Iata { get; set; }
    }

    internal class BackToFindParkingDTO
    {
        public string Iata { get; set; }

        public DateTime ToDate { get; set; }

        public DateTime FromDate { get; set; }

        public string ChangeReference { get; set; }

        public string Guid { get; set; }
    }
}
