using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using IxdaLix.Enums;
using IxdaLix.Models;
using Microsoft.Maui;

namespace IxdaLix.ViewModels
{
    /// <summary>
    /// A tile of the flight page; its type picks the tile's template.
    /// </summary>
    public partial class FlightPageTileModel : ObservableObject
    {
        public FlightTileType FlightTileType { get; set; }
    }

    /// <summary>
    /// A tile with a title, an icon, a short info, a description and offer buttons; the flight
    /// page changes Info, Desc and Offers in place on each refresh.
    /// </summary>
    public partial class FlightInfoTileModel : FlightPageTileModel
    {
        [ObservableProperty]
        string _title;

        [ObservableProperty]
        string _icon;

        [ObservableProperty]
        string _info;

        [ObservableProperty]
        string _desc;

        [ObservableProperty]
        List<FlightOffer> _offers;
    }

    /// <summary>
    /// The tile of the facilities saved to the flight.
    /// </summary>
    public partial class AddedFavouriteTileModel : FlightPageTileModel
    {
        [ObservableProperty]
        string _title;

        [ObservableProperty]
        string _icon;

        [ObservableProperty]
        List<FlightOffer> _offers;
    }

    /// <summary>
    /// The tile of the AI suggestions for the trip: one offer button per kind of suggestion. A row
    /// without text is closed (height 0).
    /// </summary>
    public partial class WelnovelFlightInfoTileModel : FlightPageTileModel
    {
        [ObservableProperty]
        string _title;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(WarningRowHeight))]
        string _warning;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(DescRowHeight))]
        string _info;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(OffersRowHeight))]
        List<FlightOffer> _offers;

        public GridLength WarningRowHeight => string.IsNullOrEmpty(Warning) ? new GridLength(0) : GridLength.Auto;

        public GridLength DescRowHeight => string.IsNullOrEmpty(Info) ? new GridLength(0) : GridLength.Auto;

        public GridLength OffersRowHeight => Offers is { Count: > 0 } ? GridLength.Auto : new GridLength(0);
    }
}
