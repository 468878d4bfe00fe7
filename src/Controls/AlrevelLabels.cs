/*
 * Defines preset label classes that fix font size, alignment or colour in their constructors, and
 * a compatibility layout, CircleLayout, that centres its children and can run a command when its
 * pressed flag turns on. Because base constructors run first, each subclass's assignment replaces
 * the inherited value, so a chain such as TitleLabel then LargeTitleLabel ends at the subclass's
 * size. CircleLayout's styling values are plain bindable properties; its Radius setter sizes the
 * layout, and OnPropertyChanged links IsPressed to PressedCommand.
 */
using System.Windows.Input;

namespace IxdaLix.Controls;

public class MainLabel : AlrevelBaseLabel
{
    public MainLabel()
    {
        FontSize = 16;
        HorizontalTextAlignment = TextAlignment.Center;
    }
}

public class MainLabelGrey : MainLabel
{
    public MainLabelGrey()
    {
        // Keeps MainLabel's size 16 and centred text; only the colour changes.
        TextColor = Constants.AlrevelColors.alrevel_mellomGra;
    }
}

public class SecondaryContentLabel : ContentLabel
{
    public SecondaryContentLabel()
    {
        TextColor = Constants.AlrevelColors.alrevel_mellomGra;
    }
}

public class SecondaryContentLabelExtraSmall : SecondaryContentLabel
{
    public SecondaryContentLabelExtraSmall()
    {
        // Overrides only the size; the grey colour comes from SecondaryContentLabel.
        FontSize = 10;
    }
}

public class TitleLabel : AlrevelBaseLabel
{
    public TitleLabel()
    {
        FontSize = 24;
    }
}

public class BoldTitleLabel : LabelBold
{
    public BoldTitleLabel()
    {
        FontSize = 22;
    }
}

public class LargeTitleLabel : TitleLabel
{
    public LargeTitleLabel()
    {
        // Runs after TitleLabel's constructor, so the final size is 18, not 24.
        FontSize = 18;
    }
}

public class MediumTitleLabel : TitleLabel
{
    public MediumTitleLabel()
    {
        FontSize = 16;
    }
}

public class SmallTitleLabel : TitleLabel
{
    public SmallTitleLabel()
    {
        FontSize = 14;
    }
}

public class ExtraSmallTitleLabel : TitleLabel
{
    public ExtraSmallTitleLabel()
    {
        FontSize = 12;
    }
}

public class SecondarySmallTitleLabel : TitleLabel
{
    public SecondarySmallTitleLabel()
    {
        // Same size as SmallTitleLabel, but it derives from TitleLabel directly and adds grey
        // text.
        FontSize = 14;
        TextColor = Constants.AlrevelColors.alrevel_mellomGra;
    }
}

public class CircleLayout : Microsoft.Maui.Controls.Compatibility.Layout<View>
{
    // CornerRadius property to control the circle's corners
    public static readonly BindableProperty CornerRadiusProperty =
        BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(CircleLayout), 0.0);

    public double CornerRadius
    {
        get { return (double)GetValue(CornerRadiusProperty); }
        set { SetValue(CornerRadiusProperty, value); }
    }

    // BorderThickness property to control the border thickness
    public static readonly BindableProperty BorderThicknessProperty =
        BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(CircleLayout), 0);

    public int BorderThickness
    {
        get { return (int)GetValue(BorderThicknessProperty); }
        set { SetValue(BorderThicknessProperty, value); }
    }

    // BorderColor property to control the border color
    public static readonly BindableProperty BorderColorProperty =
        BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CircleLayout), Colors.White);

    public Color BorderColor
    {
        get { return (Color)GetValue(BorderColorProperty); }
        set { SetValue(BorderColorProperty, value); }
    }

    public static readonly BindableProperty BorderColorPropertyPressed =
        BindableProperty.Create(nameof(BorderColorPressed), typeof(Color), typeof(CircleLayout), Colors.Transparent);

    public Color BorderColorPressed
    {
        get { return (Color)GetValue(BorderColorPropertyPressed); }
        set { SetValue(BorderColorPropertyPressed, value); }
    }

    public static readonly BindableProperty BackgroundColorPressedProperty =
        BindableProperty.Create(nameof(BackgroundColorPressed), typeof(Color), typeof(CircleLayout), Colors.Transparent);

    public Color BackgroundColorPressed
    {
        get { return (Color)GetValue(BackgroundColorPressedProperty); }
        set { SetValue(BackgroundColorPressedProperty, value); }
    }

    /// <summary>
    /// Write-only: sets CornerRadius and, for a positive value, a square size twice the radius, so
    /// Radius 20 requests 40 by 40. Zero or a negative value still sets CornerRadius but leaves the
    /// size requests unchanged.
    /// </summary>
    public double Radius
    {
        set
        {
            CornerRadius = value;
            if (value > 0)
            {
                HeightRequest = value * 2;
                WidthRequest = value * 2;
            }
        }
    }

    //OTHER PROPERTIES
    public static BindableProperty PressedCommandProperty =
        BindableProperty.Create("PressedCommand", typeof(ICommand), typeof(CircleLayout), null);

    public ICommand PressedCommand
    {
        get { return (ICommand)GetValue(PressedCommandProperty); }
        set { SetValue(PressedCommandProperty, value); }
    }

    public static readonly BindableProperty IsPressedProperty =
        BindableProperty.Create(nameof(IsPressed), typeof(bool), typeof(CircleLayout), false);

    /// <summary>
    /// Setting it raises OnPropertyChanged with the name "IsPressed", which runs the pressed command.
    /// </summary>
    public bool IsPressed
    {
        get { return (bool)GetValue(IsPressedProperty); }
        set { SetValue(IsPressedProperty, value); }
    }

    /// <summary>
    /// Measures each child against the full layout size, margins included, and places it at its
    /// requested size in the centre, so multiple children overlap at the same point.
    /// </summary>
    protected override void LayoutChildren(double x, double y, double width, double height)
    {
        for (int i = 0; i < Children.Count; i++)
        {
            View child = Children[i];
            Microsoft.Maui.SizeRequest sizeRequest = child.Measure(width, height, Microsoft.Maui.Controls.MeasureFlags.IncludeMargins);

            // Center the child horizontally and vertically within the circle
            double left = (width - sizeRequest.Request.Width) / 2;
            // Offsets are half the spare space: in a 40-wide layout a 20-wide child starts at 10;
            // a child larger than the layout gets a negative offset and extends past both edges.
            double top = (height - sizeRequest.Request.Height) / 2;

            Microsoft.Maui.Controls.Compatibility.Layout.LayoutChildIntoBoundingRegion(child, new Rect(left, top, sizeRequest.Request.Width, sizeRequest.Request.Height));
        }
    }

    protected override void OnPropertyChanged(string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // Only a change to true runs the command, with a null parameter, and only if CanExecute
        // allows it; setting false does nothing. A bindable property raises no change when set to
        // its current value, so IsPressed must return to false before another true runs the
        // command again.
        if (propertyName == "IsPressed")
        {
            if (IsPressed)
                if (PressedCommand != null && PressedCommand.CanExecute(null))
                    PressedCommand.Execute(null);
        }
    }
}
