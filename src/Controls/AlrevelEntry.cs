using System.Windows.Input;
using IxdaLix.Constants;

namespace IxdaLix.Controls;

/// <summary>
/// Labelled input box: LabelText above an Entry whose text is two-way bound to EntryText. Each
/// change of the text runs TextChangedCommand with the new text. The border turns red while
/// InValidInput is true, otherwise it shows BorderColor. With ClearTextCommand set, a close icon
/// runs it (without a parameter) while there is text.
/// </summary>
public class AlrevelEntry : ContentView
{
    public static readonly BindableProperty LabelTextProperty =
        BindableProperty.Create(nameof(LabelText), typeof(string), typeof(AlrevelEntry), null);

    public static readonly BindableProperty EntryTextProperty =
        BindableProperty.Create(nameof(EntryText), typeof(string), typeof(AlrevelEntry), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((AlrevelEntry)b).UpdateClearIcon());

    public static readonly BindableProperty InValidInputProperty =
        BindableProperty.Create(nameof(InValidInput), typeof(bool), typeof(AlrevelEntry), false,
            propertyChanged: (b, o, n) => ((AlrevelEntry)b).UpdateBorder());

    public static readonly BindableProperty BorderColorProperty =
        BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(AlrevelEntry), AlrevelColors.alrevel_lyseGra,
            propertyChanged: (b, o, n) => ((AlrevelEntry)b).UpdateBorder());

    public static readonly BindableProperty ClearTextCommandProperty =
        BindableProperty.Create(nameof(ClearTextCommand), typeof(ICommand), typeof(AlrevelEntry), null,
            propertyChanged: (b, o, n) => ((AlrevelEntry)b).UpdateClearIcon());

    public static readonly BindableProperty TextChangedCommandProperty =
        BindableProperty.Create(nameof(TextChangedCommand), typeof(ICommand), typeof(AlrevelEntry), null);

    public static readonly BindableProperty EnabledTextFontSizeProperty =
        BindableProperty.Create(nameof(EnabledTextFontSize), typeof(double), typeof(AlrevelEntry), 16d);

    public static readonly BindableProperty EntryEnabledProperty =
        BindableProperty.Create(nameof(EntryEnabled), typeof(bool), typeof(AlrevelEntry), true);

    public static readonly BindableProperty EntryKeyboardProperty =
        BindableProperty.Create(nameof(EntryKeyboard), typeof(Keyboard), typeof(AlrevelEntry), Keyboard.Default);

    readonly NoAutomationImage clearIcon;

    public AlrevelEntry()
    {
        var label = new Label
        {
            FontFamily = "Alrevel-Bold",
            FontSize = 12,
            TextColor = AlrevelColors.alrevel_black
        };
        label.SetBinding(Label.TextProperty, new Binding(nameof(LabelText), source: this));

        var entry = new Entry
        {
            FontFamily = "Alrevel-Medium",
            TextColor = AlrevelColors.alrevel_black,
            BackgroundColor = Colors.Transparent
        };
        entry.SetBinding(Entry.TextProperty, new Binding(nameof(EntryText), BindingMode.TwoWay, source: this));
        entry.SetBinding(Entry.FontSizeProperty, new Binding(nameof(EnabledTextFontSize), source: this));
        entry.SetBinding(IsEnabledProperty, new Binding(nameof(EntryEnabled), source: this));
        entry.SetBinding(InputView.KeyboardProperty, new Binding(nameof(EntryKeyboard), source: this));
        entry.TextChanged += (s, e) =>
        {
            if (TextChangedCommand?.CanExecute(e.NewTextValue) == true)
            {
                TextChangedCommand.Execute(e.NewTextValue);
            }
        };

        clearIcon = new NoAutomationImage
        {
            Source = ImageName.Close,
            WidthRequest = 15,
            HeightRequest = 15,
            VerticalOptions = LayoutOptions.Center,
            IsVisible = false
        };
        clearIcon.GestureRecognizers.Add(new TapGestureRecognizer
        {
            Command = new Command(() =>
            {
                if (ClearTextCommand?.CanExecute(null) == true)
                {
                    ClearTextCommand.Execute(null);
                }
            })
        });

        var box = new Grid
        {
            BackgroundColor = AlrevelColors.alrevel_white,
            Padding = new Thickness(10, 5),
            RowSpacing = 0,
            ColumnSpacing = 6,
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }
        };
        box.Add(label, 0, 0);
        box.Add(entry, 0, 1);
        box.Add(clearIcon, 1, 1);

        Padding = new Thickness(1);
        Content = box;
        UpdateBorder();
    }

    public string LabelText
    {
        get => (string)GetValue(LabelTextProperty);
        set => SetValue(LabelTextProperty, value);
    }

    public string EntryText
    {
        get => (string)GetValue(EntryTextProperty);
        set => SetValue(EntryTextProperty, value);
    }

    public bool InValidInput
    {
        get => (bool)GetValue(InValidInputProperty);
        set => SetValue(InValidInputProperty, value);
    }

    public Color BorderColor
    {
        get => (Color)GetValue(BorderColorProperty);
        set => SetValue(BorderColorProperty, value);
    }

    public ICommand ClearTextCommand
    {
        get => (ICommand)GetValue(ClearTextCommandProperty);
        set => SetValue(ClearTextCommandProperty, value);
    }

    public ICommand TextChangedCommand
    {
        get => (ICommand)GetValue(TextChangedCommandProperty);
        set => SetValue(TextChangedCommandProperty, value);
    }

    public double EnabledTextFontSize
    {
        get => (double)GetValue(EnabledTextFontSizeProperty);
        set => SetValue(EnabledTextFontSizeProperty, value);
    }

    public bool EntryEnabled
    {
        get => (bool)GetValue(EntryEnabledProperty);
        set => SetValue(EntryEnabledProperty, value);
    }

    public Keyboard EntryKeyboard
    {
        get => (Keyboard)GetValue(EntryKeyboardProperty);
        set => SetValue(EntryKeyboardProperty, value);
    }

    /// <summary>
    /// The one-unit padding around the white box is the border, so its colour is the background.
    /// </summary>
    void UpdateBorder()
    {
        BackgroundColor = InValidInput ? AlrevelColors.alrevel_varselRod : BorderColor;
    }

    void UpdateClearIcon()
    {
        clearIcon.IsVisible = ClearTextCommand != null && !string.IsNullOrEmpty(EntryText);
    }
}
