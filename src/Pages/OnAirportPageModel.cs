/*
 * Drives the on-airport page. It picks the airport to show: the user's saved choice, else the
 * airport closest to the device, else the airport whose code is "OSL". It then loads that
 * airport's tips, facilities, information, baggage handlers, hotels, assistant info and parking
 * status in parallel, and turns the results into tappable bricks. Initialize and PageAppearing
 * start the loading. FillBrickView fills the private fields and builds the bricks, and
 * BrickSelected reads the same fields to pass data to the next page. selectedAirportIata is shared
 * by the loaders, and fromServicePages lets a brick tap suppress the reload on the next
 * PageAppearing.
 */
using IxdaLix.Resources.Strings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Devices.Sensors;
using Prism.Navigation;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Enums;
using IxdaLix.Extensions;
using IxdaLix.Helpers;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.Airport;

namespace IxdaLix.Pages
{
    public partial class OnAirportPageModel : BaseContentPageModel
    {
        /// <summary>
        /// Filled by FillBrickView. It decides whether the assistant brick appears and is passed on
        /// when that brick is tapped.
        /// </summary>
        Assistant? assistant;
        /// <summary>
        /// Stays null when the parking call returns nothing, in which case the parking brick is
        /// still shown and ErrorMessage is cleared.
        /// </summary>
        ParkingStatus? parkingStatus;
        /// <summary>
        /// Replaced wholesale by GetBaggageHandlersIataAsync on every brick load; the lost-luggage
        /// brick appears only when it has entries.
        /// </summary>
        List<BaggageHandler> baggageHandlers = new();
        /// <summary>
        /// Replaced by GetDeals only when the facilities call returns a non-null result, otherwise
        /// the previous airport's lists remain until ReInitAirport clears them.
        /// </summary>
        List<Facility>? shopping = new();
        List<Facility>? food = new();
        List<Hotel>? hotels = new();
        List<Information>? information = new();
        /// <summary>
        /// These offer lists are filled by SeparateTipsAndOffers from one cached tips call; an
        /// offer carrying several tag types lands in each matching list.
        /// </summary>
        List<Offer> tips = new();
        List<Offer> parkingOffers = new();
        List<Offer> preOrders = new();
        List<Offer> urgentInformation = new();
        List<Offer> baggage = new();
        List<Offer> coupons = new();
        /// <summary>
        /// Holds the latest status messages; HasStatus and StatusMessageTapped both read it.
        /// </summary>
        List<StatusMessage>? statusMessages = new();
        /// <summary>
        /// Recreated on each PageAppearing and disposed on PageDisappearing; it fires once after
        /// four seconds to flag slow loading.
        /// </summary>
        System.Timers.Timer? dataLoadingTimer;

        /// <summary>
        /// Code of the airport currently shown. Loaders, analytics and navigation parameters read
        /// it, and ReInitAirport compares against it to skip a reload when the airport is
        /// unchanged.
        /// </summary>
        string? selectedAirportIata;
        /// <summary>
        /// Set just before navigating to a service page so the next PageAppearing returns early
        /// instead of reloading everything.
        /// </summary>
        bool fromServicePages;

        /// <summary>
        /// Injected services, assigned once in the constructor and never replaced.
        /// </summary>
        readonly IAppInformationService _appInformationService;
        readonly IAssistantService _assistantService;
        readonly IAlrevelAirportsService _alrevelAirportService;
        readonly IBaggageService _baggageService;
        readonly IConnectivityService _connectivityService;
        readonly IDeviceService _deviceService;
        readonly IFacilitiesWebService _facilitiesService;
        readonly IHotelService _hotelService;
        readonly IInformationService _informationService;
        readonly ILocationService _locationService;
        readonly IProfileCore _profileCore;
        readonly IStatusMessagesWebService _statusMessageWebService;
        readonly ITipsWebService _tipsService;

        public OnAirportPageModel(IAppInformationService appInformationService,
                                  IAssistantService assistantService,
                                  IAlrevelAirportsService alrevelAirportService,
                                  IBaggageService baggageService,
                                  IConnectivityService connectivityService,
                                  IDeviceService deviceService,
                                  IFacilitiesWebService offersService,
                                  IHotelService hotelService,
                                  IInformationService informationService,
                                  ILocationService locationService,
                                  IProfileCore profileCore,
                                  IStatusMessagesWebService statusMessageWebService,
                                  ITipsWebService tipsService,
                                  INavigationService navigationService,
                                  IOptimizelyService optimizelyService,
                                  IWeatherService weatherService)
                                  : base(navigationService, optimizelyService, weatherService)
        {
            _appInformationService = appInformationService;
            _assistantService = assistantService;
            _alrevelAirportService = alrevelAirportService;
            _baggageService = baggageService;
            _connectivityService = connectivityService;
            _deviceService = deviceService;
            _facilitiesService = offersService;
            _hotelService = hotelService;
            _informationService = informationService;
            _locationService = locationService;
            _profileCore = profileCore;
            _statusMessageWebService = statusMessageWebService;
            _tipsService = tipsService;

            // Keeps the short no-internet message in sync with connectivity changes: an empty
            // message when connected, the error text when not.
            _connectivityService.OnConnectionChange += (sender, e) =>
                    ErrorMessage = e.IsConnected ? string.Empty : Strings.Error_NoInternet_TextShort;

            // After logout the saved airport choice no longer drives the page, so the closest
            // airport is resolved again and the bricks are rebuilt.
            _profileCore.OnLoggedOut += async (sender, e) => await GetClosestAirport();

            // Placeholder label until an airport is resolved.
            SelectedAirportName = Strings.OnAirportPage_SelectAirport;
        }

        /// <summary>
        /// The toolkit generates a public HasStatus property from this field; it shows whether a
        /// status message is available.
        /// </summary>
        [ObservableProperty]
        bool _hasStatus;

        /// <summary>
        /// Generates SelectedAirportName. Each change also raises a change notice for
        /// SelectAirportAutomationText, which is built from it.
        /// </summary>
        [SuppressMessage("Minor Code Smell", "S4487:Unread \"private\" fields should be removed", Justification = "<Pending>")]
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(SelectAirportAutomationText))]
        string? _selectedAirportName;

        /// <summary>
        /// Set by the timer callback when loading is still busy after four seconds, and reset when
        /// FillBrickView starts.
        /// </summary>
        [ObservableProperty]
        bool _loadingTakingTime;

        /// <summary>
        /// Accessibility text made by appending the airport name to a fixed prompt; with a null
        /// name, only the prompt remains.
        /// </summary>
        public string? SelectAirportAutomationText
            => Strings.OnAirportPage_SearchSelectAirport + SelectedAirportName;

        /// <summary>
        /// The bricks bound to the page, which FillBrickView either updates in place or replaces.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<BrickViewModel> _brickViewModels = new();

        /// <summary>
        /// Runs only when a saved airport exists, and then loads weather, status messages and
        /// bricks together. The parameters are forwarded to the base OnNavigatedTo.
        /// </summary>
        public override async void Initialize(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (Settings.UserSelectedAirport is { } airport)
            {
                SelectedAirportName = airport.ListName;
                selectedAirportIata = airport.Iata;
                // Tags the experimentation service with the airport code before any data loads.
                _optimizelyService.SetIataAttribute(airport.Iata);

                Task weatherTask = GetWeatherForAirport(airport),
                     statusMessageTask = GetStatusMessages(selectedAirportIata),
                     brickViewTask = FillBrickView();

                await Task.WhenAll(weatherTask, statusMessageTask, brickViewTask);
            }
        }

        /// <summary>
        /// Starts the slow-loading timer and refreshes the connectivity message on every
        /// appearance, even when the reload is skipped. Otherwise it reloads the saved airport, or
        /// resolves the closest one when none is saved.
        /// </summary>
        public override async void PageAppearing(string pageName)
        {
            base.PageAppearing(pageName);

            dataLoadingTimer = new System.Timers.Timer(4000);
            dataLoadingTimer.Elapsed += ShowStatusMessage;
            dataLoadingTimer.Start();
            ErrorMessage = _connectivityService.IsConnectedToInternet() ? string.Empty : Strings.Error_NoInternet_TextShort;

            // Coming back from a page opened by a brick or status tap: clear the flag and keep the
            // data already shown.
            if (fromServicePages)
            {
                fromServicePages = false;
                return;
            }

            if (Settings.UserSelectedAirport is { } userSelectedAirport)
            {
                // Resets state only if the saved airport differs from the one shown, then weather,
                // status and bricks load in parallel.
                ReInitAirport(userSelectedAirport);
                await Task.WhenAll(GetWeatherForAirport(userSelectedAirport), GetStatusMessages(userSelectedAirport.Iata), FillBrickView());
            }
            else
            {
                // GetClosestAirport sets selectedAirportIata and builds the bricks itself, so only
                // weather and status messages are loaded afterwards for the airport it picked.
                await GetClosestAirport();
                await Task.WhenAll(GetWeatherForAirport(_alrevelAirportService.Airport(selectedAirportIata)),
                                         GetStatusMessages(selectedAirportIata));
            }
        }

        /// <summary>
        /// Stops and releases the timer so its callback cannot fire after the page has gone.
        /// </summary>
        public override void PageDisappearing()
        {
            base.PageDisappearing();

            dataLoadingTimer?.Stop();
            dataLoadingTimer?.Dispose();
        }

        /// <summary>
        /// Switches the page to another airport: updates the name and code, marks the page busy,
        /// and empties the bricks and offer lists so nothing from the previous airport stays
        /// visible.
        /// </summary>
        void ReInitAirport(AlrevelAirport airport)
        {
            // The comparison is ordinal and case-sensitive, so "osl" and "OSL" would count as
            // different airports.
            if (airport.Iata.Equals(selectedAirportIata))
                return; //If the airport did not change, do not init the airport again.

            SelectedAirportName = airport.ListName;
            selectedAirportIata = airport.Iata;

            IsBusy = true;
            // An empty collection makes FillBrickView take its first branch and assign the new
            // bricks wholesale.
            BrickViewModels = new ObservableCollection<BrickViewModel>();
            tips.Clear();
            urgentInformation.Clear();
            parkingOffers.Clear();
            preOrders.Clear();
            shopping.Clear();
            food.Clear();
        }

        [RelayCommand]
        async Task Refresh()
        {
            IsRefreshing = true;

            if (selectedAirportIata.IsPresent())
            {
                AlrevelAirport? userSelectedAirport = _alrevelAirportService.Airport(selectedAirportIata);

                GetWeatherForAirport(userSelectedAirport).RunForget();
                GetStatusMessages(selectedAirportIata).RunForget();
            }

            await FillBrickView();
            IsRefreshing = false;
        }

        /// <summary>
        /// Loads all per-airport data in parallel and then builds the bricks in a fixed order. The
        /// order is urgent information, tips, transport, parking, lost luggage, travel info,
        /// webcam, store pre-order, food, shopping, hotels, assistant. Most bricks appear only when
        /// their data came back non-empty.
        /// </summary>
        async Task FillBrickView()
        {
            // With no airport yet, GetClosestAirport picks one and calls back into this method
            // with a code set.
            if (selectedAirportIata.NotPresent())
            {
                await GetClosestAirport();
                return;
            }

            // Loading has started, so the slow-loading flag is cleared and the pending timer is
            // stopped before it can raise the flag.
            LoadingTakingTime = false;
            dataLoadingTimer?.Stop();

            // The assistant and parking tasks are kept in variables because their results are read
            // after the join; the other loaders write straight into fields.
            Task<Assistant?> assistantTask = GetAssistantService();
            Task<ParkingStatus?> parkingStatusTask = _appInformationService.GetParkingStatus(selectedAirportIata);

            List<Task> tasks = new()
            {
                GetTips(),
                GetDeals(),
                GetInformation(selectedAirportIata),
                GetBaggageHandlersIataAsync(selectedAirportIata),
                GetHotelsIataAsync(selectedAirportIata),
                assistantTask,
                parkingStatusTask
            };
            await Task.WhenAll(tasks);

            assistant = await assistantTask;
            parkingStatus = await parkingStatusTask; //Has to be assigen after Task.WhenAll

           // Built as a separate collection and then merged into BrickViewModels, so the merge can
           // compare old and new brick types.
           ObservableCollection<BrickViewModel> NewBrickViewModels = new ObservableCollection<BrickViewModel>();

            if (urgentInformation?.Any() is true)
            {
                NewBrickViewModels.Add(new BrickViewModel
                {
                    Icon = "warning.png",
                    Title = Strings.OnAirportPage_InfoBrick,
                    Type = BrickType.UrgentInformation,
                    Command = BrickSelectedCommand
                });
            }

            if (tips?.Any() is true)
            {
                NewBrickViewModels.Add(new BrickViewModel
                {
                    Icon = "bulb.png",
                    Title = Strings.OnAirportPage_TipsBrick,
                    Type = BrickType.Tips,
                    Command = BrickSelectedCommand
                });
            }

            // Transport brick, shown whenever an airport code is set, with no data check.
            if (selectedAirportIata.IsPresent())
            {
                NewBrickViewModels.Add(new BrickViewModel
                {
                    Icon = "bustrain.png",
                    Title = Strings.OnAirportPage_ToFromAirport,
                    Type = BrickType.EnTur,
                    Command = BrickSelectedCommand
                });
            }

            // Parking is shown when there is no status at all or the status is valid; only an
            // invalid status hides it.
            if (parkingStatus == null || parkingStatus.Valid)
            {
                NewBrickViewModels.Add(new BrickViewModel
                {
                    Icon = "parking_block.png",
                    Title = Strings.OnAirportPage_Parking,
                    Type = BrickType.Parking,
                    Command = BrickSelectedCommand
                });
            }

            // A null status clears ErrorMessage. An invalid status with text shows that text. A
            // valid status leaves ErrorMessage as it was.
            if (parkingStatus is null)
            {
                ErrorMessage = string.Empty;
            }
            else if (!parkingStatus.Valid && parkingStatus.ErrorMessage.IsPresent())
            {
                ErrorMessage = parkingStatus.ErrorMessage;
            }

            if (baggageHandlers.AnyWithNullCheck())
            {
                NewBrickViewModels.Add(new BrickViewModel
                {
                    Icon = "luggage_block.png",
                    Title = Strings.OnAirportPage_LostLuggageBrick,
                    Type = BrickType.LostLuggage,
                    Command = BrickSelectedCommand
                });
            }

            if (information?.Any() is true)
            {
                NewBrickViewModels.Add(new BrickViewModel
                {
                    Icon = "info.png",
                    Title = Strings.OnAirportPage_TravelInfoBrick,
                    Type = BrickType.Information,
                    Command = BrickSelectedCommand
                });
            }

            // The webcam brick appears if the airport has only a webcam or has both security-queue
            // data and a webcam, as AirportHelper reports.
            if (AirportHelper.AirportHasWebcamOnly(selectedAirportIata) || AirportHelper.AirportHasSecurityQeueDataAndWebcam(selectedAirportIata))
            {
                NewBrickViewModels.Add(new BrickViewModel
                {
                    Icon = "survellancecamera.png",
                    Title = Strings.OnAirportPage_WebCameraBrick,
                    Type = BrickType.WebCamera,
                    Command = BrickSelectedCommand
                });
            }

            // Shown only when the airport service returns a pre-order URL for this airport.
            if ( _alrevelAirportService.GetStorePreOrderUrl(selectedAirportIata).IsPresent() )
            {
                NewBrickViewModels.Add(new BrickViewModel
                {
                    Icon = "clickcollect.png",
                    Title = Strings.OnAirportPage_ClickAndPickUp,
                    Type = BrickType.StorePreOrder,
                    Command = BrickSelectedCommand
                });
            }

            

            if (food?.Any() is true)
            {
                NewBrickViewModels.Add(new BrickViewModel
                {
                    Icon = "resturant.png",
                    Title = Strings.OnAirportPage_FoodDrinksBrick,
                    Type = BrickType.FoodDrinks,
                    Command = BrickSelectedCommand
                });
            }

            if (shopping?.Any() is true)
            {
                NewBrickViewModels.Add(new BrickViewModel
                {
                    Icon = "shoppingtrolley.png",
                    Title = Strings.OnAirportPage_ShoppingBrick,
                    Type = BrickType.Shopping,
                    Command = BrickSelectedCommand
                });
            }

            if (hotels.AnyWithNullCheck())
            {
                NewBrickViewModels.Add(new BrickViewModel
                {
                    Icon = "hotel.png",
                    Title = Strings.OnAirportPage_HotelBrick,
                    Type = BrickType.Hotel,
                    Command = BrickSelectedCommand
                });
            }

            // The assistant brick needs the assistant info to list an airport whose code matches
            // the selected one, ignoring case. Its title comes from the assistant's service and
            // may be null.
            if (assistant?.Airport?.FirstOrDefault(ap => string.Compare(selectedAirportIata, ap.Iata, StringComparison.OrdinalIgnoreCase) == 0) is not null)
            {
                NewBrickViewModels.Add(new BrickViewModel
                {
                    Icon = "assistance.png",
                    Title = assistant.Service?.Title,
                    Type = BrickType.Assistant,
                    Command = BrickSelectedCommand
                });
            }

            // Merge rule. An empty or null current list is replaced outright. If the new list is
            // at least as long and every new type already exists, each existing brick is updated
            // in place. Example: old [Tips, Parking] and new [Tips, Parking] are updated in place.
            // New [Tips, Parking, Hotel] adds a type, so it replaces. New [Tips] is shorter, so it
            // also replaces.
            if (BrickViewModels?.Any() != true)
                BrickViewModels = NewBrickViewModels;
            else if (NewBrickViewModels.Count >= BrickViewModels.Count && NewBrickViewModels.Where(brick => BrickViewModels.FirstOrDefault(brickVM => brickVM.Type == brick.Type) is null)?.Any() == false)
                foreach (var bvm in BrickViewModels)
                {
                    // Matches by brick type; an existing brick with no counterpart in the new list
                    // keeps its old content.
                    var newBrick = NewBrickViewModels.FirstOrDefault(b => b.Type == bvm.Type);
                    if (newBrick is not null)
                    {
                        bvm.Update(newBrick);
                    }
                }
            else
            {
                // Empties the old instance before swapping, so anything still holding that
                // collection sees it empty.
                BrickViewModels.Clear();
                BrickViewModels = NewBrickViewModels;
            }

            // Cleared here and not in the loaders, so the slow-loading callback reports busy until
            // every brick is built.
            IsBusy = false;
        }

        [RelayCommand]
        async Task BrickSelected(BrickViewModel selectedBrick)
        {
            fromServicePages = true;

            switch (selectedBrick.Type)
            {
                case BrickType.Assistant:
                    // Passes the loaded assistant info and airport code so the assistant page need
                    // not fetch them again.
                    NavigationParameters pageParam = new()
                    {
                        { NavParamKey.AissitantPageDTO, new AssistantPageModel.AissitantPageDTO()
                        {
                            AssistantService = assistant,
                            Iata = selectedAirportIata,
                        }}
                    };
                    await NavigateToAsync(PageName.AssistantPage, pageParam);
                    break;

                case BrickType.Shopping:
                    // Food and shopping share the facilities page; the DTO's Type and Facilities
                    // list tell them apart.
                    TrackEventSerices("Shopping(FacilitiesPage)");
                    AppCenterAnalytics.TrackEventFacilities(null, true, null, PageName.OnAirportPage);

                    NavigationParameters pageParamShop = new()
                    {
                        { NavParamKey.FacilityDTO, new FacilityDTO
                        {
                            Title = selectedBrick.Title,
                            Facilities = shopping!,
                            Iata = selectedAirportIata,
                            Type = BrickType.Shopping,
                        }}
                    };
                    await NavigateToAsync(PageName.FacilitiesPage, pageParamShop);
                    break;

                case BrickType.FoodDrinks:
                    TrackEventSerices("FoodDrinks(FacilitiesPage)");
                    AppCenterAnalytics.TrackEventFacilities(null, false, null, PageName.OnAirportPage);

                    NavigationParameters pageParamFood = new()
                    {
                        { NavParamKey.FacilityDTO, new FacilityDTO
                        {
                            Title = selectedBrick.Title,
                            Facilities = food!,
                            Iata = selectedAirportIata,
                            Type = BrickType.FoodDrinks,
                        }}
                    };
                    await NavigateToAsync(PageName.FacilitiesPage, pageParamFood);
                    break;

                case BrickType.Tips:
                    TrackEventSerices("Tips(TipsOfferPage)");
                    AppCenterAnalytics.TrackEventTipsOffer(AppCenterEventCategory.TipsEventCategory, null, PageName.OnAirportPage, selectedAirportIata);


                    // Tips and urgent information both open the tips page, told apart by TagType
                    // and passing raw offers through OffersOrTips.
                    NavigationParameters pageParamTip = new()
                    {
                        { NavParamKey.TipsOfferPageDTO, new TipsAndOfferViewModelDTO
                        {
                            OffersOrTips = tips,
                            TagType = TagType.TRAVEL_TIPS
                        }}
                    };
                    await NavigateToAsync(PageName.TipsOfferPage, pageParamTip);
                    break;

                case BrickType.UrgentInformation:
                    TrackEventSerices("Information(TipsOfferPage)");

                    NavigationParameters pageParamInformation = new()
                    {
                        { NavParamKey.TipsOfferPageDTO, new TipsAndOfferViewModelDTO
                        {
                            OffersOrTips = urgentInformation,
                            TagType = TagType.INFO_MESSAGE
                        }}
                    };
                    await NavigateToAsync(PageName.TipsOfferPage, pageParamInformation);
                    break;

                case BrickType.Information:
                    // Travel information is converted to view models and sent through Tips rather
                    // than OffersOrTips.
                    List<TipsAndOfferViewModel> informationTips = information.Select(inf => new TipsAndOfferViewModel(inf)).ToList();

                    NavigationParameters pageParamTravelInformation = new()
                    {
                        { NavParamKey.TipsOfferPageDTO, new TipsAndOfferViewModelDTO
                        {
                            Tips = informationTips,
                            TagType = TagType.TRAVEL_INFO
                        }}
                    };
                    await NavigateToAsync(PageName.TipsOfferPage, pageParamTravelInformation);
                    break;

                case BrickType.LostLuggage:
                    TrackEventSerices($"{AppCenterEventCategory.LostLuggage}({PageName.LostLuggagePage})");

                    NavigationParameters pageParamLost = new()
                    {
                        { NavParamKey.LostLuggageBaggageHandlers, new LostLuggagePageModel.LostLuggageNavParameters
                        {
                            BaggageHandlers = baggageHandlers,
                            Iata = selectedAirportIata
                        }}
                    };
                    await NavigateToAsync(PageName.LostLuggagePage, pageParamLost);
                    break;

                case BrickType.Hotel:
                    // Hotels are converted like travel information and navigated to through the
                    // navigation service directly, with an empty name if the page name is null.
                    List<TipsAndOfferViewModel> hotelOffers = hotels.Select(hot => new TipsAndOfferViewModel(hot)).ToList();

                    NavigationParameters pageParamHotel = new()
                    {
                        { NavParamKey.TipsOfferPageDTO, new TipsAndOfferViewModelDTO
                        {
                            Tips = hotelOffers,
                            TagType = TagType.HOTELS
                        }}
                    };
                    await _navigationService.NavigateAsync(PageName.TipsOfferPage ?? string.Empty, pageParamHotel);
                    break;

                case BrickType.WebCamera:
                    TrackEventSerices("WebCamera(WebCameraPage)");

                    // The webcam page gets the airport code as a query parameter in the navigation
                    // URI instead of a parameters object.
                    await NavigateToAsync($"{PageName.WebCameraPage}?{NavParamKey.WebCameraPageIata}={selectedAirportIata}");
                    break;

                case BrickType.EnTur:
                    TrackEventSerices("EnTur(TransportServiceSearchPage)");

                    // Opens the trip planner with the selected airport as arrival and the
                    // direction left at its default value.
                    NavigationParameters pageParams = new()
                    {
                        {NavParamKey.TripPlannerSearchPageDTO, new TripPlannerSearchPageModel.TripPlannerSearchPageDTO
                            {
                                ArrivalIata = selectedAirportIata,
                                Direction = default
                            }
                        }
                    };
                    await NavigateToAsync(PageName.TripPlannerSearchPage ?? string.Empty, pageParams);
                    break;
                case BrickType.Parking:
                    TrackEventSerices("Parking(FindParkingPage)");

                    // Parking receives both the airport code and the already loaded parking
                    // status, which may be null.
                    NavigationParameters pageParametr = new()
                    {
                        { NavParamKey.FindParking, selectedAirportIata },
                        { NavParamKey.ParkingStatus, parkingStatus },
                    };

                    await NavigateToAsync(PageName.FindParkingPage ?? string.Empty, pageParametr);
                    break;
                case BrickType.StorePreOrder:
                    // Only the browser opens, so the next PageAppearing still reloads.
                    fromServicePages = false;
                    TrackEventSerices("StorePreOrder(Browser)");
                    await OpenAirportStorePreOrderWebsite(selectedAirportIata);
                    break;
            }
        }

        /// <summary>
        /// Opens the store pre-order site in the device browser, or shows a link error when the
        /// airport service has no URL for this airport.
        /// </summary>
        async Task OpenAirportStorePreOrderWebsite(string? airportIata)
        {
            string userUrl = _alrevelAirportService.GetStorePreOrderUrl(airportIata);
            if (userUrl.NotPresent())
            {
                ErrorMessage = Strings.Error_FailedToOpenLink;
                return;
            }

            await _deviceService.OpenUrlAsync(userUrl);
        }


        /// <summary>
        /// Resolves the airport to show when the user has saved none. It starts from the airport
        /// coded "OSL", replaces it with the closest airport when a location is available and the
        /// service finds one, and then builds the bricks. IsBusy is raised only when the airport
        /// actually changes, and is cleared at the end.
        /// </summary>
        async Task GetClosestAirport()
        {
            AlrevelAirport airport = _alrevelAirportService.GetAllAirports().FirstOrDefault(airportObj => airportObj.Iata == "OSL");
            Location? location = await _locationService.GetPositionAsync();


            if (location != null)
                airport = _alrevelAirportService.ClosestAirport(location.Latitude, location.Longitude) ?? airport;

            // The compound OR keeps IsBusy true if it was already set, and raises it only for a
            // different airport.
            IsBusy |= !airport.Iata.Equals(selectedAirportIata);

            SelectedAirportName = airport.ListName;
            selectedAirportIata = airport.Iata;

            await FillBrickView();

            IsBusy = false;
        }

        /// <summary>
        /// Stores the messages for later taps. HasStatus is true only when the list is non-null and
        /// its first entry has an Item, so an empty list gives false.
        /// </summary>
        async Task GetStatusMessages(string? iata)
        {
            statusMessages = await _statusMessageWebService.GetStatusMessageFor(iata);
            HasStatus = statusMessages != null && statusMessages.FirstOrDefault()?.Item != null;
        }

        [RelayCommand]
        async Task StatusMessageTapped()
        {
            if (statusMessages?.Count > 0)
            {
                fromServicePages = true;

                NavigationParameters pageparam = new NavigationParameters
                {
                    { NavParamKey.IrrStatusMessages, statusMessages.Take(1).ToList() }
                };

                await NavigateToAsync(PageName.StatusMessagesPage, pageparam);
            }
            else
            {
                //Last try is status message has loaded
                await GetStatusMessages(selectedAirportIata);
            }
        }

        [RelayCommand]
        async Task OpenAirportLink()
        {
            if (string.IsNullOrEmpty(selectedAirportIata))
                return;

            TrackEventSerices("OpenAirportLink(Browser)");
            await _deviceService.OpenUrlAsync($"https://airports.example/flyplass/{selectedAirportIata}/{LanguageHelper.CurrentLanguage()}");
        }

        /// <summary>
        /// Each of these loaders replaces its field with whatever the service returns, including
        /// null.
        /// </summary>
        async Task GetInformation(string? iata)
            => information = await _informationService.GetInformation(iata);

        async Task GetHotelsIataAsync(string? iata)
            => hotels = await _hotelService.GetHotels(iata);

        /// <summary>
        /// Reads cached tips for the selected airport and keeps only offers that have labels. A
        /// null result returns early and keeps the current lists, so a failed reload does not blank
        /// existing bricks.
        /// </summary>
        async Task GetTips()
        {
            List<Offer>? offer = await _tipsService.GetCachedTipsIata(selectedAirportIata);
            offer = offer?.Where(o => o.Labels != null).ToList();

            if (offer == null)
                return;

            //Clear first, because the methode GetTips can be called two times, if the app is started offline
            tips.Clear();
            urgentInformation.Clear();
            baggage.Clear();
            parkingOffers.Clear();
            preOrders.Clear();

            foreach (Offer o in offer)
                SeparateTipsAndOffers(o);
        }

        /// <summary>
        /// Files one offer under every tag it carries; tag types not listed in the switch are
        /// ignored. Labels is non-null here because GetTips filtered out unlabelled offers.
        /// </summary>
        void SeparateTipsAndOffers(Offer offer)
        {
            foreach (Tag tag in offer.Labels!)
            {
                switch (tag.Type)
                {
                    case TagType.TRAVEL_TIPS:
                        tips.Add(offer);
                        break;
                    case TagType.PARKING:
                        parkingOffers.Add(offer);
                        break;
                    case TagType.PRE_ORDER:
                        preOrders.Add(offer);
                        break;
                    case TagType.INFO_MESSAGE:
                        urgentInformation.Add(offer);
                        break;
                    case TagType.BAGGAGE_INFO:
                        baggage.Add(offer);
                        break;
                    case TagType.COUPON:
                        coupons.Add(offer);
                        break;
                }
            }
        }

        /// <summary>
        /// Get food and shopping.
        /// </summary>
        async Task GetDeals()
        {
            // A null result keeps the current shopping and food lists; otherwise both are
            // replaced, possibly with null.
            Facilities? facilities = await _facilitiesService.GetCachedFacilitiesIata(selectedAirportIata);

            if (facilities == null)
                return;

            shopping = facilities.Shopping;
            food = facilities.Food;
        }

        /// <summary>
        /// Stores the handlers in the field the lost-luggage brick reads and also returns them.
        /// </summary>
        async Task<List<BaggageHandler>?> GetBaggageHandlersIataAsync(string? iata)
        {
            var items = await _baggageService.GetCachedBaggageHandlersIata(iata);
            return baggageHandlers = items;
        }

        async Task<Assistant?> GetAssistantService() => await _assistantService.GetAssistantInfo();

        /// <summary>
        /// Every service event is logged under "OnAirport" with the airport code, or an empty
        /// string when none is selected.
        /// </summary>
        void TrackEventSerices(string eventName)
            => AppCenterAnalytics.TrackEventServices(eventName, "OnAirport", selectedAirportIata ?? string.Empty);

        /// <summary>
        /// Timer callback, four seconds after the page appeared. It stops the timer so it fires
        /// once, then raises the slow-loading flag only if the page is still busy.
        /// </summary>
        void ShowStatusMessage(object? sender = null, ElapsedEventArgs? args = null)
        {
            dataLoadingTimer.Stop();
            LoadingTakingTime = IsBusy;
        }
    }
}
