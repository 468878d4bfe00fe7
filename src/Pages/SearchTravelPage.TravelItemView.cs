/*
 * Builds, in code, a white three-column grid that shows one travel item and gets all its text,
 * colours and visibility through bindings to whatever BindingContext the grid receives. The left
 * column stacks a time and a status line, the middle one holds airport and flight, and the right
 * one holds belt or gate. A thin full-width line along the bottom row separates items.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

namespace IxdaLix.Pages;
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Pages.Base;
using IxdaLix.ViewModels;

public partial class SearchTravelPage : BaseContentPage
{
    private Grid CreateTravelItemView()
    {
        // Columns are 110 and 70 units wide at the edges, with the star column between taking the
        // rest. Row 0 stretches, row 1 sizes to its content, and row 2 is a fixed 10-unit strip
        // for the separator.
        var grid = new Grid
        {
            BackgroundColor = Colors.White,
            Padding = new Thickness(8, 0, 8, 1),
            ColumnSpacing = 0,
            RowSpacing = 3,
            HorizontalOptions = LayoutOptions.Fill,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(110)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(70)),
            },
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(new GridLength(10)),
            },
        };

        // This label and timeLabel both bind "Time" and share cell (0,0), so their IsVisible
        // bindings decide which one is seen; this struck-through grey copy shows when
        // IsTimeAdjusted is true.
        var struckTimeLabel = new MediumTitleLabel
        {
            Margin = new Thickness(0, 5, 0, 0),
            TextColor = AlrevelColors.alrevel_mellomGra,
        };
        struckTimeLabel.SetBinding(Label.TextProperty, new Binding("Time"));
        struckTimeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTimeAdjusted"));
        struckTimeLabel.TextDecorations = TextDecorations.Strikethrough;
        grid.Add(struckTimeLabel, 0, 0);

        var timeLabel = new MediumTitleLabel
        {
            Margin = new Thickness(0, 5, 0, 0),
            TextColor = AlrevelColors.alrevel_black,
        };
        timeLabel.SetBinding(Label.TextProperty, new Binding("Time"));
        // The converter stored under the key "not" is looked up in the page's own resources first,
        // then in the application's resources.
        var notConverter = Resources.TryGetValue("not", out var resource)
            ? resource
            : Application.Current?.Resources["not"];
        timeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTimeAdjusted", converter: (IValueConverter)notConverter));
        timeLabel.TextDecorations = TextDecorations.None;
        grid.Add(timeLabel, 0, 0);

        var statusLayout = new HorizontalStackLayout
        {
            Spacing = 3,
        };
        var statusDot = new Ellipse
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            HeightRequest = 9,
            WidthRequest = 9,
        };
        // The nested path reads FlightStatusColor from the item's Status object, and the dot is
        // visible only when IsScheduleChanged is true.
        statusDot.SetBinding(Shape.FillProperty, new Binding("Status.FlightStatusColor"));
        statusDot.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsScheduleChanged"));
        statusLayout.Children.Add(statusDot);
        var statusLabel = new ExtraSmallTitleLabel();
        statusLabel.SetBinding(Label.TextProperty, new Binding("ArrivalDepartureStatus"));
        statusLayout.Children.Add(statusLabel);
        grid.Add(statusLayout, 0, 1);

        var airportLabel = new MediumTitleLabel
        {
            Margin = new Thickness(0, 5, 0, 0),
            LineBreakMode = LineBreakMode.TailTruncation,
            HorizontalOptions = LayoutOptions.Start,
        };
        airportLabel.SetBinding(Label.TextProperty, new Binding("Airport"));
        grid.Add(airportLabel, 1, 0);

        // Tail truncation keeps long flight or airline text within the star column instead of
        // pushing into the 70-unit column.
        var flightLabel = new ExtraSmallTitleLabel
        {
            LineBreakMode = LineBreakMode.TailTruncation,
            HorizontalOptions = LayoutOptions.Start,
        };
        flightLabel.SetBinding(Label.TextProperty, new Binding("FlightIdAirline"));
        grid.Add(flightLabel, 1, 1);

        var beltGateLabel = new ExtraSmallTitleLabel
        {
            HorizontalOptions = LayoutOptions.End,
        };
        beltGateLabel.SetBinding(Label.TextProperty, new Binding("BeltGateStatus"));
        grid.Add(beltGateLabel, 2, 1);

        // The -8 horizontal margin cancels the grid's 8-unit side padding, so the 1-unit line
        // reaches both edges, pinned to the bottom of the 10-unit row.
        var separator = new BoxView
        {
            HeightRequest = 1,
            VerticalOptions = LayoutOptions.End,
            Color = AlrevelColors.alrevel_lyseGra,
            Margin = new Thickness(-8, 0),
        };
        grid.Add(separator, 0, 2);
        // Spanning all three columns lets the separator run under every column.
        Grid.SetColumnSpan(separator, 3);

        return grid;
    }
}
