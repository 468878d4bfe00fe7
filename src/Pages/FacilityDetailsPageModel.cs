/*
 * Shows one facility's details and lets the user add it to or remove it from a flight's facility
 * list, open its link, call a location or send an email. Initialize reads a FacilityDetailsDTO
 * from the navigation parameters and copies the facility's fields into bindable properties. It
 * also stores the flight list and flags that the add/remove command later reads and changes. When
 * the page was opened from saved facilities, add/remove navigates back with the changed list;
 * otherwise the page stays open and only the button text flips. Initialize has to run before the
 * commands, because they rely on the fields it sets.
 */
namespace IxdaLix.Pages
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using IxdaLix.AppAnalytics;
    using IxdaLix.Constants;
    using IxdaLix.Extensions;
    using IxdaLix.Pages.Base;
    using IxdaLix.Resources.Strings;
    using IxdaLix.Services;
    using IxdaLix.Services.Models;
    using IxdaLix.ViewModels;
    using CommunityToolkit.Mvvm.ComponentModel;
    using CommunityToolkit.Mvvm.Input;

    using Prism.Navigation;
    using Prism.Services;

    public partial class FacilityDetailsPageModel : BaseContentPageModel
    {
        /// <summary>
        /// Tells whether the facility counts as being in the flight list; it picks the branch of
        /// the add/remove command and the button text.
        /// </summary>
        private bool isAddedToTravel;

        private bool fromSavedFaclities;

        private FacilityViewModel facility;

        /// <summary>
        /// The list received through navigation is changed in place by add/remove and handed back
        /// under NavParamKey.FacilitiesAddedToFlight when going back.
        /// </summary>
        private List<FacilityViewModel> facilitiesForFlight;

        private string facilityUrl;

        private string iata;

        private string category;

        private readonly IDeviceService _deviceService;
        private readonly IEmailService _emailService;
        private readonly IPageDialogService _pageDialogService;
        private readonly IPhoneService _phoneService;

        [ObservableProperty]
        private List<Deal> _dealsList;

        [ObservableProperty]
        private List<Location> _locations;

        [ObservableProperty]
        private string _addRmvBtnText;

        [ObservableProperty]
        private string _description;

        [ObservableProperty]
        private string _email;

        [ObservableProperty]
        private string _fullImageUrl;

        [ObservableProperty]
        private string _linkButtonText;

        [ObservableProperty]
        private double _linkButtonHeight;

        [ObservableProperty]
        private bool _showAddRmvFacilityFlight;

        public FacilityDetailsPageModel(
            IDeviceService deviceService,
            IEmailService emailService,
            IPageDialogService pageDialogService,
            IPhoneService phoneService,
            INavigationService navigationService,
            IOptimizelyService optimizelyService)
            : base(navigationService, optimizelyService)
        {
            _deviceService = deviceService;
            _emailService = emailService;
            _pageDialogService = pageDialogService;
            _phoneService = phoneService;
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            FacilityDetailsDTO facilityDetailsDTO = parameters.GetValue<FacilityDetailsDTO>(NavParamKey.FacilityViewModel);
            // With no DTO in the parameters, every field and property keeps its default.
            if (facilityDetailsDTO != null)
            {
                facility = facilityDetailsDTO.Facility;

                DealsList = facilityDetailsDTO.Facility.Deals;
                Description = facilityDetailsDTO.Facility.Description;
                Email = facilityDetailsDTO.Facility.Email;
                FullImageUrl = facilityDetailsDTO.Facility.FullImageUrl;
                LinkButtonHeight = facilityDetailsDTO.Facility.LinkButtonHeight;
                LinkButtonText = facilityDetailsDTO.Facility.LinkButtonText;
                Locations = facilityDetailsDTO.Facility.Locations;
                Title = facilityDetailsDTO.Facility.Name;
                facilityUrl = facilityDetailsDTO.Facility.LinkButtonUrl;
                iata = facilityDetailsDTO.Facility.Iata;
                category = facilityDetailsDTO.Facility.Category;

                facilitiesForFlight = facilityDetailsDTO.FacilitiesForFlight;
                fromSavedFaclities = facilityDetailsDTO.FromSavedFaclities;
                // Opened from saved facilities, the facility always counts as added; otherwise it
                // counts only if a list entry's Name equals Title, the facility name, and a null
                // list gives false.
                isAddedToTravel = !facilityDetailsDTO.FromSavedFaclities ? facilitiesForFlight?.FirstOrDefault(f => f.Name.Equals(Title)) != null : true;
                // The button also shows with a null list when the facility counts as added, as
                // happens when coming from saved facilities.
                ShowAddRmvFacilityFlight = (facilitiesForFlight != null || isAddedToTravel);
                AddRmvBtnText = isAddedToTravel ? Strings.OffersPage_RmvFromTravel : Strings.OffersPage_AddToTravel;
            }
        }

        public override void PageAppearing(string pageName)
        {
            base.PageAppearing(pageName);
        }

        [RelayCommand]
        private async Task AddRmvFacilityToFlight()
        {
            if (!isAddedToTravel)
            {
                facilitiesForFlight.Add(facility);
                AppCenterAnalytics.TrackEventFavouriteFacilities(AppCenterEventCategory.AddedFavouriteFacility, Title, iata);
                // The alert is awaited first, so the user confirms it before any navigation back
                // happens.
                await _pageDialogService.DisplayAlertAsync(Strings.OffersPage_OfferAddedDialogTitle, Strings.OffersPage_OfferAddedDialogDesc, Strings.Dialogs_OK);
                // Coming from saved facilities, the page closes and returns the updated list;
                // otherwise it stays open and only relabels the button.
                if (fromSavedFaclities)
                {
                    await _navigationService.GoBackAsync(
                        new NavigationParameters
                        {
                            { NavParamKey.FacilitiesAddedToFlight, facilitiesForFlight }
                        });
                }
                else
                {
                    AddRmvBtnText = Strings.OffersPage_RmvFromTravel;
                }

                // The flag is flipped last, so the next tap takes the other branch.
                isAddedToTravel = true;

            }
            else
            {
                // Matching is by name, not by reference, and only the first match is removed; when
                // no entry matches, Find yields null and Remove(null) leaves the list as it was.
                facilitiesForFlight?.Remove(facilitiesForFlight.Find(f => f.Name.Equals(facility.Name)));
                AppCenterAnalytics.TrackEventFavouriteFacilities(AppCenterEventCategory.RemovedFavouriteFacility, Title, iata);
                await _pageDialogService.DisplayAlertAsync(Strings.OffersPage_OfferRemovedDialogTitle, Strings.OffersPage_OfferRemovedDialogDesc, Strings.Dialogs_OK);

                if (fromSavedFaclities)
                {
                    await _navigationService.GoBackAsync(
                        new NavigationParameters
                        {
                            { NavParamKey.FacilitiesAddedToFlight, facilitiesForFlight }
                        });
                }
                else
                {
                    AddRmvBtnText = Strings.OffersPage_AddToTravel;

                }
                isAddedToTravel = false;
            }
        }

        [RelayCommand]
        private async Task CloseDetail()
        {
            // Closing returns the list under the same key as add/remove, so the previous page gets
            // it by either path.
            await _navigationService.GoBackAsync(
                new NavigationParameters
                {
                    { NavParamKey.FacilitiesAddedToFlight, facilitiesForFlight }
                });
        }

        [RelayCommand]
        private async Task OpenUrl()
        {
            // Anything that is not an absolute, well-formed URI is dropped silently; for example
            // "example.org/page" has no scheme and is not absolute, so nothing opens.
            if (facilityUrl.NotPresent() || !Uri.IsWellFormedUriString(facilityUrl, UriKind.Absolute))
                return;

            await _deviceService.OpenUrlAsync(facilityUrl);
        }

        [RelayCommand]
        private void PhoneLocation(string phoneNumber)
        {
            // The analytics event is sent before dialing, with an empty source page name from
            // GetFromPageName.
            AppCenterAnalytics.TrackEventContactPhone(Title, iata, GetFromPageName(), category);
            _phoneService.Call(phoneNumber);
        }

        [RelayCommand]
        private async Task SendEmail()
        {
            AppCenterAnalytics.TrackEventContactEmail(Title, iata, GetFromPageName(), category);
            await _emailService.SendEmail(Email);
        }

        private string GetFromPageName()
        {
            try
            {
                // Every call returns an empty string, so each contact event records an empty
                // source page.
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Carries the facility, the flight list and the saved-facilities flag from the calling
        /// page; Initialize reads it under NavParamKey.FacilityViewModel.
        /// </summary>
        internal class FacilityDetailsDTO
        {
            public FacilityViewModel Facility;

            public List<FacilityViewModel> FacilitiesForFlight;

            public bool FromSavedFaclities;
        }
    }
}
