using System.Diagnostics.CodeAnalysis;
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Converters;
using IxdaLix.DataTemplateSelectors;
using IxdaLix.Models;
using IxdaLix.Pages.Base;
using IxdaLix.Resources;
using IxdaLix.ViewModels;
using IxdaLix.Views;
using Microsoft.Maui.Handlers;
using Strings = IxdaLix.Resources.Strings.Strings;

namespace IxdaLix.Pages;

#pragma warning disable MVVMTK0045
/// <summary>
/// A followed flight, built in code from the bindings FlightPage.cs lists: the status card (flight,
/// date, both airports with their times and new times, duration, gate or belt, flight status), the
/// weather at both ends at flight time, the tiles, when it was last updated, and sharing, the
/// return flight and stopping following. Pull to refresh fetches the flight again.
/// </summary>
public partial class FlightPage : BaseContentPage
{
    public FlightPage()
    {
        BackgroundColor = AlrevelColors.alrevel_lysereGra;
        ShowCloseButton = true;
        this.SetBinding(CloseCommandProperty, "MoveBackCommand");
        this.SetBinding(NavigationTitleProperty, "Card.FlightName");
        this.SetBinding(ErrorTextProperty, "ErrorMessage");

        var page = new VerticalStackLayout { Padding = new Thickness(12), Spacing = 12 };
        page.Children.Add(CreateStatusCard());
        page.Children.Add(CreateWeather());

        var tiles = new VerticalStackLayout { Spacing = 12 };
        BindableLayout.SetItemTemplateSelector(tiles, new FlightInfoTileDataTemplateSelector
        {
            FlightInfoTile = new DataTemplate(CreateFlightInfoTile),
            AddedFavsTile = new DataTemplate(CreateAddedFavsTile),
            WelnovelInfoTile = new DataTemplate(CreateWelnovelTile)
        });
        tiles.SetBinding(BindableLayout.ItemsSourceProperty, "FlightTileList");
        page.Children.Add(tiles);

        var lastUpdated = new SmallTitleLabel { HorizontalOptions = LayoutOptions.Center };
        lastUpdated.SetBinding(Label.TextProperty, "LastUpdatedFlightsFormatted");
        page.Children.Add(lastUpdated);

        var share = new StandardButton { Text = Strings.FlightPage_ShareFlight };
        AutomationProperties.SetHelpText(share, Strings.FlightPage_ShareFlightHelpText);
        share.SetBinding(Button.CommandProperty, "ShareFlightCommand");
        share.SetBinding(Button.CommandParameterProperty, "Card");
        page.Children.Add(share);

        var addReturn = new StandardButton { Text = Strings.FlightPage_AddReturn };
        addReturn.SetBinding(Button.CommandProperty, "FollowReturnFlightCommand");
        page.Children.Add(addReturn);

        var delete = new TransparentButton { Text = Strings.FlightPage_Delete };
        AutomationProperties.SetName(delete, Strings.FlightPage_Delete_Accessibility);
        delete.SetBinding(Button.CommandProperty, "DeleteFlightCommand");
        page.Children.Add(delete);

        var scroll = new ScrollView { Content = page };
        var scrolled = new IxdaLix.Behaviors.EventToCommandBehavior { EventName = nameof(ScrollView.Scrolled) };
        scrolled.SetBinding(IxdaLix.Behaviors.EventToCommandBehavior.CommandProperty, "UserScrolledPageCommand");
        scroll.Behaviors.Add(scrolled);

        var refresh = new RefreshView { Content = scroll };
        refresh.SetBinding(RefreshView.CommandProperty, "PullToUpdateCommand");
        refresh.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
        Content = refresh;
    }

    private View CreateStatusCard()
    {
        var flightName = new LargeLabelBold();
        flightName.SetBinding(Label.TextProperty, "Card.FlightName");
        var fullDate = new SmallTitleLabel();
        fullDate.SetBinding(Label.TextProperty, "Card.FullDate");

        var duration = new SmallTitleLabel { HorizontalOptions = LayoutOptions.Center };
        duration.SetBinding(Label.TextProperty, "Card.Status.Duration");
        duration.SetBinding(AutomationProperties.NameProperty, "Card.Status.DurationAccessibility");

        var gateBelt = new SmallTitleLabel();
        gateBelt.SetBinding(Label.TextProperty, "Card.GateBelt");
        var gateBeltStatus = new SmallTitleLabel();
        gateBeltStatus.SetBinding(Label.TextProperty, "BeltCheckinGateStatus");

        var flightStatus = new SmallLabelBold { TextColor = AlrevelColors.alrevel_varselRod };
        flightStatus.SetBinding(Label.TextProperty, "FlightStatus");
        flightStatus.SetBinding(IsVisibleProperty, "HasFlightStatus");

        var card = new VerticalStackLayout
        {
            Spacing = 4,
            Children =
            {
                flightName,
                fullDate,
                CreateAirportRow("Card.Status.DepartureIata", "Card.Status.DepartureAirport", "Card.Status.DepartureDate", "Card.Status.IsDepartureNewTime", "Card.Status.StatusDepartureDate"),
                duration,
                CreateAirportRow("Card.Status.ArrivalIata", "Card.Status.ArrivalAirport", "Card.Status.ArrivalDate", "Card.Status.IsArrivalNewTime", "Card.Status.StatusArrivalDate"),
                new HorizontalStackLayout { Spacing = 12, Children = { gateBelt, gateBeltStatus } },
                flightStatus
            }
        };
        AutomationProperties.SetIsInAccessibleTree(card, true);
        card.SetBinding(AutomationProperties.NameProperty, "FlightCardAccessibility");
        return new Border { BackgroundColor = AlrevelColors.alrevel_white, Padding = new Thickness(15), Content = card };
    }

    /// <summary>
    /// An airport's code and name, its scheduled time (struck through when there is a new time)
    /// and the new time.
    /// </summary>
    private static View CreateAirportRow(string iataPath, string airportPath, string datePath, string isNewTimePath, string newTimePath)
    {
        var iata = new LargeLabelBold();
        iata.SetBinding(Label.TextProperty, iataPath);
        var airport = new SmallTitleLabel { VerticalOptions = LayoutOptions.Center };
        airport.SetBinding(Label.TextProperty, airportPath);

        var time = new LargeLabelBold();
        time.SetBinding(Label.TextProperty, new Binding(datePath, stringFormat: "{0:HH:mm}"));
        var struck = new DataTrigger(typeof(Label)) { Binding = new Binding(isNewTimePath), Value = true };
        struck.Setters.Add(new Setter { Property = Label.TextDecorationsProperty, Value = TextDecorations.Strikethrough });
        time.Triggers.Add(struck);

        var newTime = new LargeLabelBold { TextColor = AlrevelColors.AlrevelFiolett };
        newTime.SetBinding(Label.TextProperty, newTimePath);
        newTime.SetBinding(IsVisibleProperty, isNewTimePath);

        var row = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
        row.Add(new HorizontalStackLayout { Spacing = 8, Children = { iata, airport } }, 0);
        row.Add(new HorizontalStackLayout { Spacing = 8, Children = { time, newTime } }, 1);
        return row;
    }

    private static View CreateWeather()
    {
        var departure = new WeatherView();
        departure.SetBinding(WeatherView.WeatherIconProperty, "DepartureForecastWeather");
        departure.SetBinding(WeatherView.WeatherNameProperty, "DepartureForecastWeatherName");
        departure.SetBinding(WeatherView.DegreesProperty, "DepartureForecastDegree");
        departure.SetBinding(WeatherView.DegreesAutomationTextProperty, "DepartureForecastDegreesAutomationText");
        var departureName = new SmallTitleLabel { HorizontalOptions = LayoutOptions.Center };
        departureName.SetBinding(Label.TextProperty, "Card.Status.DepartureAirport");

        var arrival = new WeatherView();
        arrival.SetBinding(WeatherView.WeatherIconProperty, "ArrivalForecastWeather");
        arrival.SetBinding(WeatherView.WeatherNameProperty, "ArrivalForecastWeatherName");
        arrival.SetBinding(WeatherView.DegreesProperty, "ArrivalForecastDegree");
        arrival.SetBinding(WeatherView.DegreesAutomationTextProperty, "ArrivalForecastDegreesAutomationText");
        var arrivalName = new SmallTitleLabel { HorizontalOptions = LayoutOptions.Center };
        arrivalName.SetBinding(Label.TextProperty, "Card.Status.ArrivalAirport");

        var weather = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) } };
        weather.Add(new VerticalStackLayout { Children = { departureName, departure } }, 0);
        weather.Add(new VerticalStackLayout { Children = { arrivalName, arrival } }, 1);
        return weather;
    }

    private static View CreateFlightInfoTile()
    {
        var icon = new NoAutomationImage { WidthRequest = 24, HeightRequest = 24 };
        icon.SetBinding(Image.SourceProperty, nameof(FlightInfoTileModel.Icon));
        var title = new MediumTitleLabel { VerticalOptions = LayoutOptions.Center };
        title.SetBinding(Label.TextProperty, nameof(FlightInfoTileModel.Title));

        var info = new LargeLabelBold();
        info.SetBinding(Label.TextProperty, nameof(FlightInfoTileModel.Info));
        info.SetBinding(IsVisibleProperty, new Binding(nameof(FlightInfoTileModel.Info), converter: new NotNullConverter()));
        var desc = new ContentLabel();
        desc.SetBinding(Label.TextProperty, nameof(FlightInfoTileModel.Desc));
        desc.SetBinding(IsVisibleProperty, new Binding(nameof(FlightInfoTileModel.Desc), converter: new NotNullConverter()));

        var offers = new VerticalStackLayout { Spacing = 6 };
        BindableLayout.SetItemTemplate(offers, CreateFlightOfferTemplate());
        offers.SetBinding(BindableLayout.ItemsSourceProperty, nameof(FlightInfoTileModel.Offers));

        return Tile(new VerticalStackLayout
        {
            Spacing = 6,
            Children = { new HorizontalStackLayout { Spacing = 8, Children = { icon, title } }, info, desc, offers }
        });
    }

    private static View CreateAddedFavsTile()
    {
        var icon = new NoAutomationImage { WidthRequest = 24, HeightRequest = 24 };
        icon.SetBinding(Image.SourceProperty, nameof(AddedFavouriteTileModel.Icon));
        var title = new MediumTitleLabel { VerticalOptions = LayoutOptions.Center };
        title.SetBinding(Label.TextProperty, nameof(AddedFavouriteTileModel.Title));

        var offers = new VerticalStackLayout { Spacing = 6 };
        BindableLayout.SetItemTemplate(offers, CreateFlightOfferTemplate());
        offers.SetBinding(BindableLayout.ItemsSourceProperty, nameof(AddedFavouriteTileModel.Offers));

        return Tile(new VerticalStackLayout
        {
            Spacing = 6,
            Children = { new HorizontalStackLayout { Spacing = 8, Children = { icon, title } }, offers }
        });
    }

    /// <summary>
    /// The AI suggestions tile: title, warning, description and the suggestion buttons, each in
    /// a row that closes when it has nothing to show; the buttons sit in the grid cells their
    /// offers name.
    /// </summary>
    private static View CreateWelnovelTile()
    {
        var grid = new Grid { RowSpacing = 6 };
        grid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        foreach (var rowHeight in new[] { FlightInfoTileBindings.WarningRowHeight(), FlightInfoTileBindings.DescRowHeight(), FlightInfoTileBindings.OffersRowHeight() })
        {
            var row = new RowDefinition();
            row.SetBinding(RowDefinition.HeightProperty, rowHeight);
            grid.RowDefinitions.Add(row);
        }

        var title = new MediumTitleLabel();
        title.SetBinding(Label.TextProperty, FlightInfoTileBindings.Title());
        grid.Add(title, 0, 0);

        var warning = new SmallLabelBold { TextColor = AlrevelColors.alrevel_varselRod };
        warning.SetBinding(Label.TextProperty, FlightInfoTileBindings.Warning());
        grid.Add(warning, 0, 1);

        var info = new ContentLabel();
        info.SetBinding(Label.TextProperty, FlightInfoTileBindings.Info());
        grid.Add(info, 0, 2);

        var offers = new Grid
        {
            ColumnSpacing = 6,
            RowSpacing = 6,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) },
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }
        };
        BindableLayout.SetItemTemplate(offers, new DataTemplate(() =>
        {
            var button = (Button)CreateFlightOfferTemplate().CreateContent();
            button.BindingContextChanged += (_, _) =>
            {
                if (button.BindingContext is WelnovelOffer offer)
                {
                    Grid.SetRow(button, (int)offer.Row);
                    Grid.SetColumn(button, (int)offer.Column);
                    Grid.SetColumnSpan(button, (int)offer.ColumnSpan);
                }
            };
            return button;
        }));
        offers.SetBinding(BindableLayout.ItemsSourceProperty, FlightInfoTileBindings.Offers());
        grid.Add(offers, 0, 3);

        return Tile(grid);
    }

    private static View Tile(View content) =>
        new Border { BackgroundColor = AlrevelColors.alrevel_white, Padding = new Thickness(15), Content = content };

    /// <summary>
    /// Each offer is shown as one button whose command, parameter, icon and text are all bound
    /// to that offer's own properties.
    /// </summary>
    static DataTemplate CreateFlightOfferTemplate() => new DataTemplate(() =>
    {
        var offerButton = new Button();
        offerButton.SetBinding(Button.CommandProperty, nameof(FlightOffer.FlightOfferCommand));
        offerButton.SetBinding(Button.CommandParameterProperty, nameof(FlightOffer.FlightOfferCommandParameter));
        offerButton.SetBinding(Button.ImageSourceProperty, nameof(FlightOffer.Icon));
        offerButton.SetBinding(Button.TextProperty, nameof(FlightOffer.Title));
        return offerButton;
    });
}
