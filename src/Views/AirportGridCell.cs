using System.Windows.Input;
using IxdaLix.Constants;
using IxdaLix.Controls;

namespace IxdaLix.Views;

/// <summary>
/// One tile of the airport overview, bound to a BrickViewModel: its icon above its title on a
/// white square. A tap runs Command with the tile's view model.
/// </summary>
public class AirportGridCell : ContentView
{
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(AirportGridCell), null);

    public AirportGridCell()
    {
        var icon = new NoAutomationImage { HeightRequest = 40, WidthRequest = 40, HorizontalOptions = LayoutOptions.Center };
        icon.SetBinding(Image.SourceProperty, "Icon");
        icon.SetBinding(IsVisibleProperty, "IcontImage");

        var title = new MediumTitleLabel { HorizontalTextAlignment = TextAlignment.Center };
        title.SetBinding(Label.TextProperty, "Title");

        BackgroundColor = AlrevelColors.alrevel_white;
        Padding = new Thickness(8);
        this.SetBinding(AutomationProperties.NameProperty, "AccessibilityString");
        Content = new VerticalStackLayout
        {
            Spacing = 10,
            VerticalOptions = LayoutOptions.Center,
            Children = { icon, title }
        };

        var tap = new TapGestureRecognizer();
        tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(Command), source: this));
        tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        GestureRecognizers.Add(tap);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }
}
