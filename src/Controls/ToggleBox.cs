using System.Windows.Input;
using IxdaLix.Constants;

namespace IxdaLix.Controls;

/// <summary>
/// Check box for accepting terms or saving a card. It shows Toggeled; a tap by the user runs
/// ToggleCommand, which is expected to flip the bound value (without a command the tap sets
/// Toggeled itself). Warning colours the box red.
/// </summary>
public class ToggleBox : ContentView
{
    public static readonly BindableProperty ToggeledProperty =
        BindableProperty.Create(nameof(Toggeled), typeof(bool), typeof(ToggleBox), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ToggleBox)b).ShowToggeled((bool)n));

    public static readonly BindableProperty ToggleCommandProperty =
        BindableProperty.Create(nameof(ToggleCommand), typeof(ICommand), typeof(ToggleBox), null);

    public static readonly BindableProperty WarningProperty =
        BindableProperty.Create(nameof(Warning), typeof(bool), typeof(ToggleBox), false,
            propertyChanged: (b, o, n) => ((ToggleBox)b).UpdateColor());

    readonly CheckBox checkBox;
    bool showing;

    public ToggleBox()
    {
        checkBox = new CheckBox
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        checkBox.CheckedChanged += OnCheckedChanged;
        Content = checkBox;
        UpdateColor();
    }

    public bool Toggeled
    {
        get => (bool)GetValue(ToggeledProperty);
        set => SetValue(ToggeledProperty, value);
    }

    public ICommand ToggleCommand
    {
        get => (ICommand)GetValue(ToggleCommandProperty);
        set => SetValue(ToggleCommandProperty, value);
    }

    public bool Warning
    {
        get => (bool)GetValue(WarningProperty);
        set => SetValue(WarningProperty, value);
    }

    void ShowToggeled(bool value)
    {
        showing = true;
        checkBox.IsChecked = value;
        showing = false;
    }

    void OnCheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // Changes made by ShowToggeled only mirror the bound value.
        if (showing)
        {
            return;
        }

        if (ToggleCommand != null)
        {
            if (ToggleCommand.CanExecute(null))
            {
                ToggleCommand.Execute(null);
            }
        }
        else
        {
            Toggeled = e.Value;
        }
    }

    void UpdateColor()
    {
        checkBox.Color = Warning ? AlrevelColors.alrevel_varselRod : AlrevelColors.alrevel_black;
    }
}
