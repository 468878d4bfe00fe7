/*
 * Builds a two-column list of consent groups, rebuilt from scratch each time ItemsSource is set to
 * a non-null value. Each group gets a 50-high white row with its title on the left and an arrow on
 * the right, and 1-high divider rows separate the groups. Tapping anywhere in a row runs
 * SelectCommand with that group as the parameter. SelectCommand is read only during the rebuild,
 * so it must be set before ItemsSource.
 */
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Extensions.ControlExtensions;
using IxdaLix.Services.Models;
using Microsoft.Maui.Graphics;
using System.Windows.Input;

namespace IxdaLix.Pages.Views;

public class ConsentGroupView : Grid
{
    public ConsentGroupView()
    {
        RowSpacing = 0;
        ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
        // Column 0 takes all remaining width for the title, and column 1 is a fixed 30 wide for
        // the arrow.
        ColumnDefinitions.Add(new ColumnDefinition() { Width = 30 });
    }
    public static BindableProperty SelectCommandProperty =
        BindableProperty.Create(nameof(SelectCommand),
            typeof(ICommand),
            typeof(ConsentGroupView),
            null,
            BindingMode.OneWay);

    public ICommand SelectCommand
    {
        get => (ICommand)GetValue(SelectCommandProperty);
        set => SetValue(SelectCommandProperty, value);
    }

    public static readonly BindableProperty ItemsSourceProperty =
    BindableProperty.Create(
        nameof(ItemsSource),
        typeof(IEnumerable<object>),
        typeof(ConsentGroupView),
        null, propertyChanged: OnItemSourcePropertyChanged);

    public IEnumerable<object> ItemsSource
    {
        get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    static void OnItemSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue) => (bindable as ConsentGroupView).ItemSourcePropertyChanged(oldValue, newValue);

    void ItemSourcePropertyChanged(object oldValue, object newValue)
    {
        // A null source returns early, so the rows already built stay on screen.
        if (newValue is null)
        {
            return;
        }
        Children.Clear();
        RowDefinitions.Clear();
        // The source is expected to be a List<ConsentsGrouped>.
        var items = newValue as List<ConsentsGrouped>;
        var colNumber = 0;

        // This is the top divider. Each later child goes into RowDefinitions.Count - 1, the row
        // just added, so the first group lands in row 1 with its divider in row 2, and the second
        // group lands in row 3.
        RowDefinitions.Add(new RowDefinition() { Height = 1 });
        this.AddChild(new BoxView() { HeightRequest = 1, Color = AlrevelColors.alrevel_lyseGra }, 0, 0, 2, 1);

        foreach (var group in items)
        {
            colNumber = 0;
            RowDefinitions.Add(new RowDefinition() { Height = 50 });
            this.AddChild(new BoxView() { Color = AlrevelColors.alrevel_white }, colNumber, RowDefinitions.Count - 1, 2, 1);
            this.AddChild(new MainLabel() {
                Text = group.Title,
                HorizontalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15,0,0,0)}, colNumber, RowDefinitions.Count - 1, 1, 1);
            NoAutomationImage image = new NoAutomationImage
            {
                Source = "arrow_right.png",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            // The pre-increment moves the arrow into column 1.
            this.AddChild(image, ++colNumber, RowDefinitions.Count - 1, 1, 1);
            TapGestureRecognizer tap = new TapGestureRecognizer();
            // The command's current value is copied in rather than bound, so changing
            // SelectCommand later has no effect until ItemsSource is set again.
            tap.SetValue(TapGestureRecognizer.CommandProperty, SelectCommand);
            tap.SetValue(TapGestureRecognizer.CommandParameterProperty, group);
            BoxView box = new BoxView() { BackgroundColor = Colors.Transparent };
            box.GestureRecognizers.Add(tap);
            // The transparent box is added last and spans both columns, so it sits on top and
            // catches taps anywhere in the row.
            this.AddChild(box, 0, RowDefinitions.Count - 1, 2, 1);

            RowDefinitions.Add(new RowDefinition() { Height = 1 });
            this.AddChild(new BoxView() { HeightRequest = 1, Color = AlrevelColors.alrevel_lyseGra }, 0, RowDefinitions.Count - 1, 2, 1);
        }
    }
}
