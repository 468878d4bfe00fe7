using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Services;
using IxdaLix.Services.Models;
using IxdaLix.ViewModels.Airport;
using Prism.Navigation;

namespace IxdaLix.Pages;

/// <summary>
/// Opens TipsOfferPage: either offers from the tips service (OffersOrTips) or cards already built
/// (Tips, for information and hotels), and the kind of list they make.
/// </summary>
public class TipsAndOfferViewModelDTO
{
    public List<Offer> OffersOrTips { get; set; }

    public List<TipsAndOfferViewModel> Tips { get; set; }

    public TagType TagType { get; set; }
}

public partial class TipsOfferPageModel : BaseContentPageModel
{
    private readonly IDeviceService _deviceService;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(AccessibilityListInfo))]
    private List<TipsAndOfferViewModel> _tips = new();

    [ObservableProperty]
    private string _pageTitle;

    [ObservableProperty]
    private TagType _type;

    public TipsOfferPageModel(IDeviceService deviceService, INavigationService navigationService, IOptimizelyService optimizelyService)
        : base(navigationService, optimizelyService)
    {
        _deviceService = deviceService;
    }

    public string AccessibilityListInfo => Strings.TipsOfferPage_ListOfTips + Tips?.Count;

    public bool ScreenReaderActive => _deviceService.IsScreenReaderActive();

    public override void Initialize(INavigationParameters parameters)
    {
        base.Initialize(parameters);

        var dto = parameters.GetValue<TipsAndOfferViewModelDTO>(NavParamKey.TipsOfferPageDTO);
        if (dto is null) return;

        Type = dto.TagType;
        PageTitle = Type switch
        {
            TagType.TRAVEL_TIPS => Strings.TipsOfferPage_NavBarTipsTitle,
            TagType.PARKING => Strings.TipsOfferPage_NavBarParkingTitle,
            TagType.PRE_ORDER => Strings.TipsOfferPage_NavBarPreOrdersTitle,
            TagType.BAGGAGE_INFO => Strings.TipsOfferPage_NavBarBaggageTitle,
            TagType.TRAVEL_INFO => Strings.OnAirportPage_TravelInfoBrick,
            TagType.HOTELS => Strings.OnAirportPage_HotelBrick,
            _ => Strings.TipsOfferPage_NavBarInformationTitle,
        };
        Tips = dto.OffersOrTips is not null
            ? dto.OffersOrTips.Select(ToViewModel).ToList()
            : dto.Tips;

        if (Type == TagType.TRAVEL_INFO)
            AppCenterAnalytics.TrackTravelInfoUsage(AppCenterEventCategory.OpenedTravelInfoEvent);
        else
            AppCenterAnalytics.TrackEventTipsOffer(AppCenterEventCategory.TipsEventCategory, AppCenterEventCategory.OpenedTipsEvent);
    }

    /// <summary>
    /// Voice-over variant: the whole card is the button while a screen reader is active.
    /// </summary>
    [RelayCommand(CanExecute = nameof(ScreenReaderActive))]
    private async Task GoToServiceVO(TipsAndOfferViewModel tip)
    {
        await TipsOfferOpen(tip);
    }

    [RelayCommand]
    private async Task TipsOfferOpen(TipsAndOfferViewModel tip)
    {
        if (tip.Url.NotPresent()) return;

        if (Type == TagType.TRAVEL_INFO)
            AppCenterAnalytics.TrackTravelInfoUsage(null, tip.Title);
        else
            AppCenterAnalytics.TrackEventTipsOffer(AppCenterEventCategory.TipsEventCategory, AppCenterEventCategory.ReadMoreTips);

        await _deviceService.OpenUrlAsync(tip.Url);
    }

    /// <summary>
    /// An offer as a card: a labelled action becomes a button with its own label, an unlabelled one
    /// the read-more link.
    /// </summary>
    private static TipsAndOfferViewModel ToViewModel(Offer offer)
    {
        var url = offer.Action?.Href;
        var label = url.IsPresent() ? (offer.Action.Label.IsPresent() ? offer.Action.Label : Strings.OffersPage_Facilities_ReadMore) : null;
        return new TipsAndOfferViewModel
        {
            Id = offer.Id,
            ImageUriSource = offer.Cover?.Src,
            Title = offer.Title,
            Description = offer.Description,
            Location = offer.Meta?.Location?.Label,
            Content = offer.Content,
            Url = url,
            UrlLabel = label,
            ShowUrlButton = url.IsPresent() && label == Strings.OffersPage_Facilities_ReadMore,
        };
    }
}
