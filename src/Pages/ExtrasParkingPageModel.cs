/*
 * Drives a page where the user adds optional extras to a chosen parking offer before going on to
 * the user-info step. Initialize unpacks a navigation DTO into private fields, starts the running
 * total at the parking price and builds the grouped extras list. The select and unselect commands
 * then change that total, the selected list and each offer's quantity, and lock or unlock the
 * other offers in the same group. GotoStartParking stops navigation until terms are accepted if
 * any extra is selected, then packs the fields and the selected extras, grouped by extra id, into
 * the next page's DTO.
 */
using IxdaLix.Extensions;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.ParkingBooking;
using System.Collections.ObjectModel;
using System.Windows.Input;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Helpers;
using Strings = IxdaLix.Resources.Strings;
using Prism.Navigation;
using Prism.Services;

namespace IxdaLix.Pages;

public class ExtrasParkingPageModel : ParkingBasePageModel
{
    Parking? parking;
    string? iata;
    string? changeReference;
    string? guid;
    string? discountCode;
    
    double totalSum;
    /// <summary>
    /// True when no change reference came in; TrackBookParkingEvent uses it to choose between the
    /// booking event and the modify event.
    /// </summary>
    bool newParking;

    DateTime fromDate, toDate;
    /// <summary>
    /// Assigned only in Initialize, after a DTO has been found.
    /// </summary>
    List<OfferlineViewmodel> selectedExtras = null!;
    
        
    BookingViewModel? parkingBookingToChange;
    private readonly IDeviceService _deviceService;
    
    
    public ExtrasParkingPageModel(IDeviceService deviceService, INavigationService navigationService, IOptimizelyService optimizelyService) : base(navigationService, optimizelyService)
    {
        _deviceService = deviceService;
    }

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);
        
        var dto = parameters.GetValue<ExtrasParkingPageDTO>(NavParamKey.ExtrasParkingDTO);
        // With no DTO the method returns here, so every field, Extras and TotalSum keep their
        // defaults.
        if (dto is null) return;
        iata = dto.Iata;    
        parking = dto.Parking;
        fromDate = dto.FromDate;
        toDate = dto.ToDate;
        ParkingExpires = dto.SearchExpires;
            
        // totalSum is the numeric running total and TotalSum its display text: a price of 150
        // shows as "kr 150".
        totalSum = parking.Price;
        
        TotalSum = $"kr {totalSum}";

        selectedExtras = new List<OfferlineViewmodel>();
        
        changeReference = dto.ChangeReference;
        newParking = changeReference.NotPresent();
        guid = dto.Guid;
        parkingBookingToChange = dto.ChangeDetails;
        discountCode = dto.DiscountCode;

        SetUpExtraList(parking);
        TrackBookParkingEvent(AppCenterEventCategory.ExtrasParkingEvent);
        // The page's properties are plain ones: tell the bindings that they all changed.
        OnPropertyChanged(string.Empty);
    }

    internal class ExtrasParkingPageDTO
    {
        public string Iata { get; set; }
        public Parking Parking { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string SearchExpires { get; set; }
        
        public string ChangeReference { get; set; }
        
        public string Guid { get; set; }
        public BookingViewModel ChangeDetails { get; set; }
        
        public string DiscountCode { get; set; }
    }

    public bool HasConsented { get; set; }
    public bool HasSelectedExtras { get; set; }
    
    public bool MissingTerms { get; set; }
    
    /// <summary>
    /// Reserves 20 units of height for the terms error text only while MissingTerms is set.
    /// </summary>
    public double HasTermsErrorHeight => MissingTerms ? 20 : 0;
    
    public string ConsentDesc { get; set; }

    public string TotalSumStr => "" + Strings.Strings.ExtrasParkingPage_TotalAmoumt + ": " + TotalSum;

    public string TotalSum { get; set; }

    public string TermsCheckBoxAutomationName => 
        !HasConsented? 
            Strings.Strings.General_AutomationTermsConditionsCheckBox + " " + Strings.Strings.General_NotSelected: 
            Strings.Strings.General_AutomationTermsConditionsCheckBox + " " + Strings.Strings.General_Selected;

    public ObservableCollection<ExtrasGroup> Extras { get; set; }

    public ICommand ExtraSelectedCommand => new Command<OfferlineViewmodel>(ExtraSelected);
    public ICommand ExtraUnSelectedCommand => new Command<OfferlineViewmodel>(ExtraUnSelected);
    public ICommand GotoStartParkingCommand => new Command(async () => await GotoStartParking());
    public ICommand GoToTermsConditionCommand => new Command(async () => await GoToTermsCondition());
    public ICommand UserHasConsentedCommand => new Command(UserHasConsented);

    
    /// <summary>
    /// Adds the offer and its price to the running total inside the interpolation: 150 plus an
    /// extra of 40 shows "kr 190". It raises the offer's Quantity, flips Selected, and marks every
    /// other offer in the same group as not selectable, so a group allows one chosen offer at a
    /// time.
    /// </summary>
    void ExtraSelected(OfferlineViewmodel parkingExtra)
    {
        TrackBookParkingEvent(AppCenterEventCategory.ExtrasAddParkingEvent);
        
        selectedExtras.Add(parkingExtra);

        HasSelectedExtras = selectedExtras.Any();

        TotalSum = $"kr {totalSum += parkingExtra.Price}";
        parkingExtra.Offer.Quantity += 1;
        parkingExtra.Selected = !parkingExtra.Selected;

        // OrEmptyIfNull covers the case where FindExtraGroup finds no group, so the loop then does
        // nothing.
        foreach (var extra in FindExtraGroup(parkingExtra)
                     .OrEmptyIfNull()
                     .Where(extra => extra.OfferId != parkingExtra.OfferId))
        {
            extra.CanBeSelected = false;
        }
        OnPropertyChanged(string.Empty);
    }
    
    /// <summary>
    /// Mirrors ExtraSelected: it removes the offer, subtracts its price, lowers Quantity and flips
    /// Selected back. It then makes every offer in the group selectable again, the removed one
    /// included.
    /// </summary>
    void ExtraUnSelected(OfferlineViewmodel parkingExtra)
    {
        TrackBookParkingEvent(AppCenterEventCategory.ExtrasRmvParkingEvent);
            
        selectedExtras.Remove(parkingExtra);
            
        HasSelectedExtras = selectedExtras.Any();

        TotalSum = $"kr {totalSum -= parkingExtra.Price}";
        parkingExtra.Offer.Quantity -= 1;
        parkingExtra.Selected = !parkingExtra.Selected;
            
        foreach (var extra in FindExtraGroup(parkingExtra).OrEmptyIfNull())
        {
            extra.CanBeSelected = true;
        }
        OnPropertyChanged(string.Empty);
    }
    
    /// <summary>
    /// Returns the first group that holds any offer with the same ExtraId, or null when there is
    /// none.
    /// </summary>
    ExtrasGroup? FindExtraGroup(OfferlineViewmodel parkingExtra) => Extras
            .FirstOrDefault(extra => extra.Any(offer => offer.ExtraId == parkingExtra.ExtraId));

    async Task GoToTermsCondition()
    {
        // Picks one of two terms pages by whether the current language code is "no".
        var url =  LanguageHelper.CurrentLanguage().Equals("no") ? 
            "https://parking.example/ExtraTermsAndConditions/svg/82" : "https://parking.example/en/ExtraTermsAndConditions/svg/82"; 
        
        await _deviceService.OpenUrlAsync(url);
    }

    void UserHasConsented()
    {
        HasConsented = !HasConsented;
        OnPropertyChanged(string.Empty);
    }

    async Task GotoStartParking()
    {
        // Consent is required only when at least one extra is chosen; with none chosen, navigation
        // goes ahead without it. Setting MissingTerms makes HasTermsErrorHeight reserve room for
        // the error.
        if (selectedExtras.Any() && !HasConsented)
        {
            MissingTerms = true;
            OnPropertyChanged(string.Empty);
            return;
        }

        await _navigationService.NavigateAsync(PageName.UserInfoParkingPage ?? "", StartParkingNavParam(parking));
    }
    
    /// <summary>
    /// Groups the selected offers by ExtraId into Extra objects, each holding its offer lines. Two
    /// offers of extra 5 and one of extra 7 give two Extra entries, with 2 and 1 offer lines.
    /// </summary>
    NavigationParameters StartParkingNavParam(Parking parking)
    {
        var navigationParams = new NavigationParameters
        {
            { NavParamKey.StartParkingDTO,    new UserInfoParkingPageModel.StartParkingPageDTO
            {
                Iata = iata,
                Parking = parking, 
                Extra = selectedExtras.GroupBy(o => o.ExtraId)
                    .Select(grp => new Extra
                    {
                        Id = grp.Key, 
                        OfferLines = grp.Select(ol => ol.Offer).ToList()
                    }).ToList(), 
                FromDate = fromDate, 
                ToDate = toDate,
                SearchExpires = ParkingExpires,
                ChangeReference = changeReference,
                Guid = guid,
                ChangeDetails = parkingBookingToChange,
                DiscountCode = discountCode
            }
        },
        };
        return navigationParams;
    }

    /// <summary>
    /// Replaces Extras with one ExtrasGroup per parking extra, named after that extra. Each group
    /// wraps the extra's offer lines in view models that carry the extra's logo and id.
    /// </summary>
    void SetUpExtraList(Parking parkingParam)
    {
        Extras = new ObservableCollection<ExtrasGroup>(
            parkingParam.Extras.Select(extra => new
                {
                    extra, 
                    offers = extra.OfferLines.Select(offer =>
                        new OfferlineViewmodel(offer, extra.Logo, extra.Id, default)).ToList()
                })
                .Select(a => new ExtrasGroup(a.extra.Name, a.offers)).ToList());
    }

    /// <summary>
    /// New bookings report the booking event and change flows report the modify event, both with
    /// the iata value.
    /// </summary>
    void TrackBookParkingEvent(string eventToTrack)
    {
        if (newParking)
            AppCenterAnalytics.TrackEventBookParking(eventToTrack, iata);
        else if(changeReference.IsPresent())
            AppCenterAnalytics.TrackModifyParkingBooking(eventToTrack, iata);
    }
}
