using System.Windows.Input;
using IxdaLix.Constants;
using IxdaLix.Enums;

namespace IxdaLix.Controls;

/// <summary>
/// Tappable link text with an optional chevron and an underline. A tap raises Tapped, runs
/// LinkCommand with LinkCommandParameter and flips the expanded state, raising Expanded or
/// Collapsed; a Down or Up chevron turns over while expanded. LinkLabelIsvisible hides the link
/// while the view keeps its place.
/// </summary>
public class LinkLabel : ContentView
{
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(LinkLabel), null);

    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(LinkLabel), AlrevelColors.alrevel_black);

    public static readonly BindableProperty FontSizeProperty =
        BindableProperty.Create(nameof(FontSize), typeof(double), typeof(LinkLabel), 16d);

    public static readonly BindableProperty LineColorProperty =
        BindableProperty.Create(nameof(LineColor), typeof(Color), typeof(LinkLabel), AlrevelColors.alrevel_black);

    public static readonly BindableProperty HideUnderlineProperty =
        BindableProperty.Create(nameof(HideUnderline), typeof(bool), typeof(LinkLabel), false);

    public static readonly BindableProperty ChevronDirectionProperty =
        BindableProperty.Create(nameof(ChevronDirection), typeof(ChevronDirection), typeof(LinkLabel), ChevronDirection.Right,
            propertyChanged: (b, o, n) => ((LinkLabel)b).UpdateChevron());

    public static readonly BindableProperty ChevronVisibleProperty =
        BindableProperty.Create(nameof(ChevronVisible), typeof(bool), typeof(LinkLabel), false);

    public static readonly BindableProperty LinkCommandProperty =
        BindableProperty.Create(nameof(LinkCommand), typeof(ICommand), typeof(LinkLabel), null);

    public static readonly BindableProperty LinkCommandParameterProperty =
        BindableProperty.Create(nameof(LinkCommandParameter), typeof(object), typeof(LinkLabel), null);

    public static readonly BindableProperty LinkLabelIsvisibleProperty =
        BindableProperty.Create(nameof(LinkLabelIsvisible), typeof(bool), typeof(LinkLabel), true);

    public event EventHandler Tapped;
    public event EventHandler Expanded;
    public event EventHandler Collapsed;

    readonly NoAutomationImage chevron;
    bool isExpanded;

    public LinkLabel()
    {
        var label = new Label
        {
            FontFamily = "Alrevel-Medium",
            VerticalOptions = LayoutOptions.Center
        };
        label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
        label.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
        label.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));

        chevron = new NoAutomationImage
        {
            Source = ImageName.Chevron,
            WidthRequest = 12,
            HeightRequest = 12,
            VerticalOptions = LayoutOptions.Center
        };
        chevron.SetBinding(IsVisibleProperty, new Binding(nameof(ChevronVisible), source: this));

        var underline = new BoxView { HeightRequest = 1 };
        underline.SetBinding(BoxView.ColorProperty, new Binding(nameof(LineColor), source: this));
        underline.SetBinding(IsVisibleProperty, new Binding(nameof(HideUnderline), source: this, converter: new Converters.InverseBoolConverter()));

        var link = new VerticalStackLayout
        {
            Spacing = 1,
            HorizontalOptions = LayoutOptions.Start,
            Children =
            {
                new HorizontalStackLayout { Spacing = 6, Children = { label, chevron } },
                underline
            }
        };
        link.SetBinding(IsVisibleProperty, new Binding(nameof(LinkLabelIsvisible), source: this));
        Content = link;

        GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnTapped) });
        UpdateChevron();
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public Color TextColor
    {
        get => (Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }

    public double FontSize
    {
        get => (double)GetValue(FontSizeProperty);
        set => SetValue(FontSizeProperty, value);
    }

    public Color LineColor
    {
        get => (Color)GetValue(LineColorProperty);
        set => SetValue(LineColorProperty, value);
    }

    public bool HideUnderline
    {
        get => (bool)GetValue(HideUnderlineProperty);
        set => SetValue(HideUnderlineProperty, value);
    }

    public ChevronDirection ChevronDirection
    {
        get => (ChevronDirection)GetValue(ChevronDirectionProperty);
        set => SetValue(ChevronDirectionProperty, value);
    }

    public bool ChevronVisible
    {
        get => (bool)GetValue(ChevronVisibleProperty);
        set => SetValue(ChevronVisibleProperty, value);
    }

    public ICommand LinkCommand
    {
        get => (ICommand)GetValue(LinkCommandProperty);
        set => SetValue(LinkCommandProperty, value);
    }

    public object LinkCommandParameter
    {
        get => GetValue(LinkCommandParameterProperty);
        set => SetValue(LinkCommandParameterProperty, value);
    }

    public bool LinkLabelIsvisible
    {
        get => (bool)GetValue(LinkLabelIsvisibleProperty);
        set => SetValue(LinkLabelIsvisibleProperty, value);
    }

    void OnTapped()
    {
        if (!LinkLabelIsvisible)
        {
            return;
        }

        Tapped?.Invoke(this, EventArgs.Empty);

        if (LinkCommand?.CanExecute(LinkCommandParameter) == true)
        {
            LinkCommand.Execute(LinkCommandParameter);
        }

        isExpanded = !isExpanded;
        UpdateChevron();
        (isExpanded ? Expanded : Collapsed)?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The enum values are the rotation in degrees (Right 0, Down 90, Up -90, Left 180).
    /// </summary>
    void UpdateChevron()
    {
        bool turnsOver = ChevronDirection == ChevronDirection.Down || ChevronDirection == ChevronDirection.Up;
        chevron.Rotation = (int)ChevronDirection + (isExpanded && turnsOver ? 180 : 0);
    }
}
