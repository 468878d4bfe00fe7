using System.Windows.Input;
using IxdaLix.Constants;

namespace IxdaLix.Controls;

/// <summary>
/// One choice of a two-way switch such as departures/arrivals: a button that is black when
/// selected and white when not. A click runs Command (without a parameter) only when the button
/// is not already selected, so pages may bind one toggling command to both buttons.
/// </summary>
public class FilterButton : ContentView
{
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(FilterButton), null);

    public static readonly BindableProperty IsSelectedProperty =
        BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(FilterButton), false,
            propertyChanged: (b, o, n) => ((FilterButton)b).UpdateLook());

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(FilterButton), null);

    readonly Button button;

    public FilterButton()
    {
        button = new Button
        {
            FontFamily = "Alrevel-Medium",
            FontSize = 14,
            BorderColor = AlrevelColors.alrevel_black,
            BorderWidth = 1,
            CornerRadius = 1,
            Padding = new Thickness(15, 0),
            HeightRequest = 35
        };
        button.SetBinding(Button.TextProperty, new Binding(nameof(Text), source: this));
        button.Clicked += (s, e) =>
        {
            if (!IsSelected && Command?.CanExecute(null) == true)
            {
                Command.Execute(null);
            }
        };

        Content = button;
        UpdateLook();
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public ICommand Command
    {
        get => (ICommand)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    void UpdateLook()
    {
        button.BackgroundColor = IsSelected ? AlrevelColors.alrevel_black : AlrevelColors.alrevel_white;
        button.TextColor = IsSelected ? AlrevelColors.alrevel_white : AlrevelColors.alrevel_black;
    }
}
