/*
 * Defines a Grid-based navigation row whose icon, name, details, notification flag, position flag
 * and tap command come from bindable properties, so a page can fill it from XAML or bindings. Each
 * CLR property only wraps GetValue and SetValue on its static BindableProperty. All of these are
 * one-way, with null or false defaults. Taps go to a single TapGestureRecognizer, which is rebuilt
 * in the constructor and again whenever the binding context changes. Each rebuild takes the
 * NavigationCommand value present at that moment.
 */
using System.Windows.Input;

namespace IxdaLix.Pages.Views;

public partial class ProfileNavigationItem : Grid
{
    public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(ProfileNavigationItem), default(string), BindingMode.OneWay, null);

    public static readonly BindableProperty HasNotificationProperty = BindableProperty.Create(nameof(HasNotification), typeof(bool), typeof(ProfileNavigationItem), false, BindingMode.OneWay, null);


    public static readonly BindableProperty IsFirstItemProperty = BindableProperty.Create(nameof(IsFirstItem), typeof(bool), typeof(ProfileNavigationItem), false, BindingMode.OneWay, null);


    public static readonly BindableProperty IsExternalNavigationProperty = BindableProperty.Create(nameof(IsExternalNavigation), typeof(bool), typeof(ProfileNavigationItem), false, BindingMode.OneWay, null);

    public static readonly BindableProperty NavigationNameProperty = BindableProperty.Create(nameof(NavigationName), typeof(string), typeof(ProfileNavigationItem), default(string), BindingMode.OneWay, null);

    public static readonly BindableProperty NavigationDetailsProperty = BindableProperty.Create(nameof(NavigationDetails), typeof(string), typeof(ProfileNavigationItem), default(string), BindingMode.OneWay, null);

    public static readonly BindableProperty AutomationNameProperty = BindableProperty.Create(nameof(AutomationName), typeof(string), typeof(ProfileNavigationItem), default(string), BindingMode.OneWay, null);

    public static BindableProperty NavigationCommandProperty = BindableProperty.Create(nameof(NavigationCommand), typeof(ICommand), typeof(ProfileNavigationItem), default(ICommand), BindingMode.OneWay, null);

    public string Icon
    {
        get { return (string)GetValue(IconProperty); }
        set { SetValue(IconProperty, value); }
    }

    public bool HasNotification
    {
        get { return (bool)GetValue(HasNotificationProperty); }
        set { SetValue(HasNotificationProperty, value); }
    }


    public bool IsFirstItem
    {
        get { return (bool)GetValue(IsFirstItemProperty); }
        set { SetValue(IsFirstItemProperty, value); }
    }

    public bool IsExternalNavigation
    {
        get { return (bool)GetValue(IsExternalNavigationProperty); }
        set { SetValue(IsExternalNavigationProperty, value); }
    }

    public string NavigationName
    {
        get { return (string)GetValue(NavigationNameProperty); }
        set { SetValue(NavigationNameProperty, value); }
    }

    public string NavigationDetails
    {
        get { return (string)GetValue(NavigationDetailsProperty); }
        set { SetValue(NavigationDetailsProperty, value); }
    }
    public string AutomationName
    {
        get { return (string)GetValue(AutomationNameProperty); }
        set { SetValue(AutomationNameProperty, value); }
    }

    public ICommand NavigationCommand
    {
        get { return (ICommand)GetValue(NavigationCommandProperty); }
        set { SetValue(NavigationCommandProperty, value); }
    }

    /// <summary>
    /// InitializeComponent builds the XAML content first. At this point no bindings from the
    /// consuming page have been applied, so the recognizer here normally gets NavigationCommand's
    /// null default.
    /// </summary>
    public ProfileNavigationItem()
    {
        InitializeComponent();
        // Clearing first keeps exactly one recognizer on the grid. Without it, repeated setups
        // would stack recognizers that each run on a tap.
        GestureRecognizers.Clear();
        GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = NavigationCommand
        });
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        GestureRecognizers.Clear();
        // The command is read once here and stored in the new recognizer. The recognizer keeps
        // that reference until the next binding context change rebuilds it.
        GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = NavigationCommand
        });
    }
}
