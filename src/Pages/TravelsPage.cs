using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Pages.Base;
using IxdaLix.Resources.Strings;
using IxdaLix.Views;

namespace IxdaLix.Pages;

/// <summary>
/// My travels: the followed flights as cards grouped by month, pull to refresh syncing them, a
/// remove button under each card, the texts for no travels, and the button that adds a travel.
/// </summary>
public class TravelsPage : BaseContentPage
{
    public TravelsPage()
    {
        BackgroundColor = AlrevelColors.alrevel_lysereGra;
        IconImageSource = ImageSource.FromFile(ImageName.Flights);
        NavigationTitle = Strings.Menu_MyTravels;
        this.SetBinding(ErrorTextProperty, "ErrorMessage");

        var noTravels = new VerticalStackLayout
        {
            Padding = new Thickness(30),
            Spacing = 10,
            Children =
            {
                new LargeLabelBold { Text = Strings.TravelsPage_NoTravelsHeader, HorizontalTextAlignment = TextAlignment.Center },
                new ContentLabel { Text = Strings.TravelsPage_NoTravels, HorizontalTextAlignment = TextAlignment.Center }
            }
        };
        noTravels.SetBinding(IsVisibleProperty, "NoFutureTravels");

        var travels = new CollectionView
        {
            IsGrouped = true,
            SelectionMode = SelectionMode.None,
            GroupHeaderTemplate = new DataTemplate(() =>
            {
                var month = new MediumTitleLabel { Margin = new Thickness(15, 10, 15, 0) };
                month.SetBinding(Label.TextProperty, "Name");
                month.SetBinding(IsVisibleProperty, new Binding("Name", converter: new Converters.NotNullConverter()));
                return month;
            }),
            ItemTemplate = new DataTemplate(CreateTravelCard)
        };
        travels.SetBinding(ItemsView.ItemsSourceProperty, "FutureTravelsWithEmptyElements");

        var refresh = new RefreshView { Content = travels };
        refresh.SetBinding(RefreshView.CommandProperty, "SyncTravelsCommand");
        refresh.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");

        var addTravel = new StandardButton { Text = Strings.TravelsPage_AddNewTravel, Margin = new Thickness(15) };
        addTravel.SetBinding(Button.CommandProperty, "AddTripCommand");

        var grid = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto) }
        };
        grid.Add(noTravels, 0, 0);
        grid.Add(refresh, 0, 1);
        grid.Add(addTravel, 0, 2);
        Content = grid;
    }

    /// <summary>
    /// The card opens the flight page; the button under it stops following the flight. Both
    /// commands are the page model's, reached through the page.
    /// </summary>
    private View CreateTravelCard()
    {
        var card = new TravelCard();
        var openFlight = new TapGestureRecognizer();
        openFlight.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.GoToFlightDetailsCommand", source: this));
        openFlight.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        card.GestureRecognizers.Add(openFlight);

        var remove = new TransparentButton { Text = Strings.FlightPage_Delete, HorizontalOptions = LayoutOptions.End, Margin = new Thickness(15, -10, 15, 0) };
        AutomationProperties.SetName(remove, Strings.FlightPage_Delete_Accessibility);
        remove.SetBinding(Button.CommandProperty, new Binding("BindingContext.DeleteFlightCommand", source: this));
        remove.SetBinding(Button.CommandParameterProperty, ".");

        return new VerticalStackLayout { Spacing = 0, Children = { card, remove } };
    }
}
