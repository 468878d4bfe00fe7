/*
 * Loads an airport's food-and-drink or shopping facilities, builds location, category and allergy
 * filter options from them, and shows a list narrowed first by location and then by the selected
 * tags. Initialize passes the incoming DTO to LoadData, which fetches the data through
 * LoadFacilities, fills allFacilities and calls FilterFacilities to set the bound Facilities list.
 * OnNavigatedTo handles what comes back from other pages: either the flight list or the filter
 * selections from the filter page. facilitiesForFlight is the shared state: being non-null marks a
 * visit from the flight card, and CheckFacilitesFromFlight syncs each item's AddedToFlight flag
 * against it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Enums;
using IxdaLix.Extensions;
using IxdaLix.Helpers.Comparers;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels;

namespace IxdaLix.Pages;

public partial class FacilitiesPageModel : BaseContentPageModel
{
    /// <summary>
    /// Facilities chosen for the flight. Null when the page was not opened from the flight card.
    /// The same list instance goes to the details page and back to the previous page.
    /// </summary>
    private List<FacilityViewModel> facilitiesForFlight;
    /// <summary>
    /// The full, unfiltered set from the last load. FilterFacilities always starts from this and
    /// never from the currently shown list.
    /// </summary>
    private ObservableCollection<FacilityViewModel> allFacilities = new();
    private string iata;
    /// <summary>
    /// The last location tag passed to FilterFacilities. It is reapplied after a reload or a filter
    /// change so the location choice persists.
    /// </summary>
    private FacilityTag facilityLocation;
    /// <summary>
    /// The selections returned from the filter page. They are separate from FacilityTags and
    /// AllergyTags, which hold the options offered.
    /// </summary>
    private List<FacilityFilter> facilityFilters = new();
    private List<FacilityFilter> allergyFilters = new();

    private readonly IDeviceService _deviceService;
    private readonly IFacilitiesWebService _facilitiesService;
    private readonly IPageDialogService _pageDialogService;

    /// <summary>
    /// The list the view binds to. Replacing it also raises a change for AccessibilityListInfo so
    /// the announced count stays current.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(AccessibilityListInfo))]
    private ObservableCollection<FacilityViewModel> _facilities = new();
    [ObservableProperty]
    private List<FacilityFilter> _facilityTags = new();
    [ObservableProperty]
    private List<FacilityFilter> _allergyTags = new();
    [ObservableProperty]
    private ObservableCollection<FacilityTag> _locationTags;
    [ObservableProperty]
    private string _selectedFacilityImageUrl;
    [ObservableProperty]
    private string _selectedLocationTag;
    /// <summary>
    /// A height of 0 hides the row, and a positive value shows it.
    /// </summary>
    [ObservableProperty]
    private int _locationFilterRowHeight;
    [ObservableProperty]
    private int _categoryFilterRowHeight;
    [ObservableProperty]
    private bool _fromFlightCard;
    [ObservableProperty]
    private bool _hasSelectedFilters;
    [ObservableProperty]
    private bool _showAddFacilityFlight;
    [ObservableProperty]
    private BrickType _type;
    
    public FacilitiesPageModel(IDeviceService deviceService, 
        IFacilitiesWebService facilitiesService,
        IPageDialogService pageDialogService, 
        INavigationService navigationService,
        IOptimizelyService optimizelyService)
        : base(navigationService, optimizelyService)
    {
        _deviceService = deviceService;
        _facilitiesService = facilitiesService;
        _pageDialogService = pageDialogService;
    }

    #region Navigation
        
    public override async void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        var args = parameters.GetValue<FacilityDTO>(NavParamKey.FacilityDTO);
        // Without a DTO nothing is loaded and the page stays empty.
        if (args != null)
        {
            await LoadData(args);
        }
    }

    public override void OnNavigatedTo(INavigationParameters parameters)
    {
        base.OnNavigatedTo(parameters);
        // A flight list takes precedence, so filter selections arriving in the same parameters
        // would be ignored.
        var facilitiesAddedToFlight = parameters.GetValue<List<FacilityViewModel>>(NavParamKey.FacilitiesAddedToFlight);
        if (facilitiesAddedToFlight != null)
        {
            facilitiesForFlight = facilitiesAddedToFlight;
            CheckFacilitesFromFlight();
        }
        else
        {
            var filtersDto = parameters.GetValue<FacilityFilterPageModel.FacilitieFiltersDto>(NavParamKey.FacilityFilters);
            if (filtersDto != null)
            {
                facilityFilters = filtersDto.FacilityTags;
                allergyFilters = filtersDto.AllgeriesTags;
                HasSelectedFilters = facilityFilters.AnyWithNullCheck() || allergyFilters.AnyWithNullCheck();
                // Reapplies the stored location so the new tag selection is combined with the
                // location already chosen.
                FilterFacilities(facilityLocation);
            }
        }
    }
    #endregion
        
    #region Accessebility
    /// <summary>
    /// When Facilities is null, the null count concatenates as empty text, leaving only the label.
    /// </summary>
    public string AccessibilityListInfo => Strings.OffersPage_ShopsListShops + Facilities?.Count;
    public bool ScreenReaderActive => _deviceService.IsScreenReaderActive();
    #endregion

    #region Commands
    [RelayCommand]
    private async Task RefreshFacilities()
    {
        // Unknown means LoadData has not set a type yet, so there is nothing to reload.
        if (Type == BrickType.Unknown) return;
        IsRefreshing = true;
        // Facilities is left unset so LoadFacilities goes to the service. Passing true keeps the
        // existing filter options.
        await LoadData(new FacilityDTO()
        {
            Title = Type == BrickType.FoodDrinks
                ? Strings.OnAirportPage_FoodDrinksBrick
                : Strings.OnAirportPage_ShoppingBrick,
            Iata = iata,
            Type = Type,
            FacilitiesForFlight = facilitiesForFlight,
        }, true);
    }

    [RelayCommand]
    private async Task AddRmvFacilityToFlight(FacilityViewModel facility)
    {
        if (!facility.AddedToFlight)
        {
            facilitiesForFlight.Add(facility);
            facility.AddedToFlight = true;
            AppCenterAnalytics.TrackEventFavouriteFacilities(AppCenterEventCategory.AddedFavouriteFacility, facility?.Name ?? Title, iata);
            await _pageDialogService.DisplayAlertAsync(Strings.OffersPage_OfferAddedDialogTitle,
                Strings.OffersPage_OfferAddedDialogDesc, Strings.Dialogs_OK);
        }
        else
        {
            // Matched by Name rather than by reference, because the list may hold different
            // instances for the same facility.
            var facilityForRmv = facilitiesForFlight.First(f => f.Name.Equals(facility.Name));
            if (facilitiesForFlight.Remove(facilityForRmv))
            {
                facility.AddedToFlight = false;
                AppCenterAnalytics.TrackEventFavouriteFacilities(AppCenterEventCategory.RemovedFavouriteFacility, facility?.Name ?? Title, iata);
                await _pageDialogService.DisplayAlertAsync(Strings.OffersPage_OfferRemovedDialogTitle,
                    Strings.OffersPage_OfferRemovedDialogDesc, Strings.Dialogs_OK);
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync(Strings.OffersPage_OfferRemovedDialogTitle,
                    Strings.OffersPage_OfferRemovedFaileDialogDesc, Strings.OffersPage_OfferAddedDialogBtn);
            }
        }
    }

    /// <summary>
    /// Enabled only while a screen reader is active. It then runs the same path as ReadMore.
    /// </summary>
    [RelayCommand(CanExecute = nameof(ScreenReaderActive))]
    private async Task ReadMoreVo(FacilityViewModel facilityViewModel)
    {
        await ReadMore(facilityViewModel);
    }
    
    [RelayCommand]
    private async Task ReadMore(FacilityViewModel facilityViewModel)
    {
        AppCenterAnalytics.TrackEventFacilities(AppCenterEventCategory.SelectedFacilityEvent,
            Type == BrickType.Shopping);
        // Recorded before navigating so the view can use the selected image during the transition.
        SelectedFacilityImageUrl = facilityViewModel.ImageUrl;
        await NavigateToAsync(PageName.FacilityDetailsPage,
            new NavigationParameters { { NavParamKey.FacilityViewModel, FacilityDetailsPageModelNavParam(facilityViewModel) } });
    }

    [RelayCommand]
    private async Task NavigateBack()
    {
        // Returning the list lets the previous page see the additions and removals. Without a
        // list, it navigates back without parameters.
        if (facilitiesForFlight != null)
        {
            await GoBack(new NavigationParameters
            {
                { NavParamKey.FacilitiesAddedToFlight, facilitiesForFlight}
            });
        }
        else
        {
            await GoBack(null);
        }
    }
    
    [RelayCommand]
    private void FilterFacilities(FacilityTag facilityTag)
    {
        IsBusy = true;
        ObservableCollection<FacilityViewModel> locationFilteredFacilities;
        // With no location tags, or no tag chosen, location filtering is skipped and all
        // facilities pass through.
        if (LocationTags.AnyWithNullCheck() is false || facilityTag is null)
        {
            locationFilteredFacilities = allFacilities;
        }
        else if (facilityTag.Name.Equals(Strings.OffersPage_All))
        {
            locationFilteredFacilities = allFacilities;
            SelectedLocationTag = facilityTag.Name;
        }
        else
        {
            // For example, with tags [All, T1, T2], choosing T2 keeps every facility that has at
            // least one location named T2.
            locationFilteredFacilities = FilterOnSelectedLocation(facilityTag.Name);
            SelectedLocationTag = facilityTag.Name;
        }
        // Stored even when null, so a later reapply also skips location filtering.
        facilityLocation = facilityTag;
        // Tag filtering runs only when some filter is selected. Otherwise the location result is
        // shown as it is, which may be allFacilities itself.
        Facilities = facilityFilters.AnyWithNullCheck() || allergyFilters.AnyWithNullCheck()
            ? FilterOnSelectedFilterTags(locationFilteredFacilities)
            : locationFilteredFacilities;
        IsBusy = false;
    }

    [RelayCommand]
    private async Task GoToFacilitatyFilter()
    {
        // Sends the available options, not the current selections. The chosen filters come back
        // through OnNavigatedTo.
        await NavigateToAsync(PageName.FacilityFilterPage, new NavigationParameters
        {
            {
                NavParamKey.FacilityFilters, new FacilityFilterPageModel.FacilitieFiltersDto
                {
                    AllgeriesTags = AllergyTags,
                    FacilityTags = FacilityTags
                }
            }
        });
    }
    #endregion

    #region Private methods
    private async Task LoadData(FacilityDTO facilityDto, bool isRefreshing = false)
    {
        IsBusy = true;
        // Must be set before LoadFacilities, which uses Type to pick the food list or the shopping
        // list.
        Type = facilityDto.Type;
        var facilities = await LoadFacilities(facilityDto);

        Title = facilityDto.Title;
        iata = facilityDto.Iata;
        
        AppCenterAnalytics.TrackEventFacilities(AppCenterEventCategory.OpenedFacilitiesEvent,
            Type == BrickType.Shopping, iata: iata);

        // On a refresh, the location and filter options are kept as they were and are not rebuilt.
        if (!isRefreshing)
        {
            var locationTags = new List<string>();
            var filterTags = new List<FacilityCategory>();
            var allergyTags = new List<FacilityCategory>();
            foreach (var fac in facilities)
            {
                // Names are collected with duplicates. SetupLocationTags and SetupFacilityFilter
                // remove them.
                locationTags.AddRange(fac.Locations.Select(location => location.AirportLocation.Name));
                allergyTags.AddRange(fac.Tags);
                filterTags.AddRange(fac.FacilityCategories);
            }

            SetupLocationTags(locationTags);
            SetupFacilityFilter(filterTags, allergyTags);
        }
			
        allFacilities = new ObservableCollection<FacilityViewModel>(facilities.Select(f => new FacilityViewModel(f, iata, Title)));
        // The category filter row appears only when there are at least two facilities to choose
        // between.
        CategoryFilterRowHeight = allFacilities.Count > 1 ? 60 : 0;

        // Reapplies the previously chosen location to the fresh data.
        FilterFacilities(facilityLocation);
        // Assigned after Facilities is rebuilt, because CheckFacilitesFromFlight marks items in
        // that rebuilt list.
        facilitiesForFlight = facilityDto.FacilitiesForFlight;
        // Any given list, even an empty one, means the page was opened from the flight card;
        // the overview passes none.
        FromFlightCard = facilitiesForFlight != null;
        ShowAddFacilityFlight = facilitiesForFlight != null || FromFlightCard;
        CheckFacilitesFromFlight();
        // Clears both the busy flag and the pull-to-refresh flag set by RefreshFacilities.
        IsBusy = IsRefreshing = false;
    }

    private async Task<ObservableCollection<Facility>> LoadFacilities(FacilityDTO facilityDTO)
    {
        HeaderUnderlineColor = Colors.Transparent;
        // Resets any error shown by an earlier load before trying again.
        ErrorMessage = ErrorHeader = string.Empty;

        // Facilities supplied in the DTO bypass both the service and the Type selection. They are
        // only sorted by name.
        if (facilityDTO?.Facilities != null)
        {
            return new ObservableCollection<Facility>(facilityDTO.Facilities.OrderBy(fac => fac.Name));
        }

        IsLockingScreen = true;
        var facilities = await _facilitiesService.GetCachedFacilitiesIata(facilityDTO?.Iata);

        // A null result gets exactly one retry, after 200 ms. A second null falls through to the
        // error state.
        if (facilities == null)
        {
            await Task.Delay(200);
            facilities = await _facilitiesService.GetCachedFacilitiesIata(facilityDTO?.Iata);
        }

        IsLockingScreen = false;

        if (facilities != null)
        {
            // FoodDrinks selects the Food list, and any other type selects the Shopping list.
            return new ObservableCollection<Facility>(Type == BrickType.FoodDrinks
                ? facilities.Food.OrderBy(f => f.Name)
                : facilities.Shopping.OrderBy(s => s.Name));
        }

        ErrorHeader = Strings.Error_SomethingWrong_Header;
        ErrorMessage = Strings.Error_CouldNotFetchData;
        HeaderUnderlineColor = AlrevelColors.AlrevelVarselGul;
        // An empty collection lets the caller continue, producing an empty list shown under the
        // error header.
        return new ObservableCollection<Facility>();
    }
    
    private void CheckFacilitesFromFlight()
    {
        // Without the flight card there are no flight flags to show.
        if (!FromFlightCard) return;
        // Clears every flag first, so items removed from the flight list lose their mark.
        Facilities.ForEach(f => f.AddedToFlight = false);
        foreach (var fac in facilitiesForFlight)
        {
            // Items in the flight list are flagged too. The matching shown item, found by Name, is
            // also set. For example, if the list holds "Cafe A", the shown "Cafe A" becomes marked
            // even when it is a different instance.
            fac.AddedToFlight = true;
            var facilityToUpdate = Facilities.FirstOrDefault(f => f.Name.Equals(fac.Name));
            if (facilityToUpdate != null)
            {
                facilityToUpdate.AddedToFlight = true;
            }
        }
    }
    
    private void SetupLocationTags(List<string> tags)
    {
        // With no tags, LocationTags keeps its previous value, which may be null, and
        // FilterFacilities then skips location filtering.
        if (tags.AnyWithNullCheck() is false) return;
        
        LocationTags = new ObservableCollection<FacilityTag>();
        // Duplicates are removed. For example, ["T1","T1","T2"] gives T1 and T2, and then "All" is
        // prepended.
        foreach (var tag in tags.Distinct().ToList())
        {
            LocationTags.Add(new FacilityTag {Name = tag});
        }

        // A single location offers no choice, so its row is hidden and no "All" entry is added.
        if (LocationTags.Count > 1)
        {
            LocationTags.Insert(0, new FacilityTag{Name = Strings.OffersPage_All});
            SelectedLocationTag = LocationTags?.FirstOrDefault()?.Name ?? string.Empty;
            LocationFilterRowHeight = 70;
        }
        else
        {
            LocationFilterRowHeight = 0;
        }
    }

    private void SetupFacilityFilter(List<FacilityCategory> facilityTags, List<FacilityCategory> allgeriesTags)
    {
        // Returns only when both lists are empty. If either has entries, both option lists are
        // rebuilt.
        if (facilityTags.AnyWithNullCheck() is false && allgeriesTags.AnyWithNullCheck() is false) return;
        
        FacilityTags = new List<FacilityFilter>();
        AllergyTags = new List<FacilityFilter>();
        // Groups by Id so each category appears once. For example, Id 3 shared by five facilities
        // yields one filter, named after the first entry in its group.
        var facilitesWithCategoryId = facilityTags?.GroupBy(tag => tag.Id).ToList();
        foreach (var category in facilitesWithCategoryId)
        {
            FacilityTags.Add(new FacilityFilter{Name = category.FirstOrDefault()?.Name, Id = category.Key});
        }
        var allergyCategoryId = allgeriesTags?.GroupBy(tag => tag.Id).ToList();

        foreach (var category in allergyCategoryId)
        {
            AllergyTags.Add(new FacilityFilter{Name = category.FirstOrDefault()?.Name, Id = category.Key});
        }
    }
    
    /// <summary>
    /// Bundles the selected facility with the flight list so the details page can add or remove it.
    /// </summary>
    private FacilityDetailsPageModel.FacilityDetailsDTO FacilityDetailsPageModelNavParam(FacilityViewModel facilityViewModel) 
        => new()
        {
            Facility = facilityViewModel,
            FacilitiesForFlight = facilitiesForFlight,
        };

    #region FilterOnFacilities
    
    private ObservableCollection<FacilityViewModel> FilterOnSelectedLocation(string locationName)
    {
        var facilitiesToDisplay = new ObservableCollection<FacilityViewModel>();
        
        foreach (var facilityViewModel in allFacilities)
        {
            // The match uses exact, case-sensitive string equality, and the original order is
            // preserved.
            if (facilityViewModel.Locations.Any(location => location.AirportLocation.Name.Equals(locationName)))
            {
                facilitiesToDisplay.Add(facilityViewModel);
            }
        }

        return facilitiesToDisplay;
    }

    private ObservableCollection<FacilityViewModel> FilterOnSelectedFilterTags(ObservableCollection<FacilityViewModel> locationFilteredFacilities)
    {
        List<FacilityViewModel> facilitiesWithFilterUnion = new();

        var facilityComparer = new FacilityEqualityComparer();
        // Category filters combine with OR, so at least one matching category is enough. Allergy
        // filters combine with AND, as described next.
        if (facilityFilters.AnyWithNullCheck())
        {
            facilitiesWithFilterUnion.AddRange(locationFilteredFacilities
                .Where(facilityWithFilter =>
                    facilityWithFilter.FacilityCategories.Intersect(facilityFilters, facilityComparer).ToList().Count >= 1)
                .Where(facilityWithFilter => 
                    facilityWithFilter.Tags.Intersect(allergyFilters, facilityComparer).ToList().Count >= allergyFilters.Count));
        }
        else if (allergyFilters.AnyWithNullCheck())
        {
            // This branch handles allergy filters alone, with the same rule that requires all of
            // them.
            facilitiesWithFilterUnion.AddRange(locationFilteredFacilities
                .Where(facility =>
                    facility.Tags.Intersect(allergyFilters, facilityComparer).ToList().Count >= allergyFilters.Count));
        }
        
        // An empty result sets the no-result error, but an empty collection is still returned and
        // shown.
        if (facilitiesWithFilterUnion.Any() is false)
        {
            ErrorHeader = Strings.Error_NoResult_Header;
            ErrorMessage = Strings.OffersPage_Facilities_NoResult;
            HeaderUnderlineColor = AlrevelColors.AlrevelVarselGul;
        }
        
        return new ObservableCollection<FacilityViewModel>(facilitiesWithFilterUnion);
    }
    #endregion
    #endregion
}
