namespace IxdaLix.Controls;

/// <summary>
/// Body text: the light font at 14 points in black. The sizes run Large 18, Medium 16, regular 14,
/// Small 12, XSmall 10 (as SecondaryContentLabelExtraSmall).
/// </summary>
public class ContentLabel : AlrevelBaseLabel
{
    /// <summary>
    /// Line height as a multiple of the font's, e.g. 1.5; it sets Label.LineHeight.
    /// </summary>
    public static readonly BindableProperty LineSpacingProperty =
        BindableProperty.Create(nameof(LineSpacing), typeof(double), typeof(ContentLabel), -1d,
            propertyChanged: (b, o, n) => ((Label)b).LineHeight = (double)n);

    public ContentLabel()
    {
        FontFamily = "Alrevel-Light";
        FontSize = 14;
    }

    public double LineSpacing
    {
        get => (double)GetValue(LineSpacingProperty);
        set => SetValue(LineSpacingProperty, value);
    }
}

public class ContentLabelLarge : ContentLabel
{
    public ContentLabelLarge()
    {
        FontSize = 18;
    }
}

public class ContentLabelMedium : ContentLabel
{
    public ContentLabelMedium()
    {
        FontSize = 16;
    }
}

public class ContentLabelSmall : ContentLabel
{
    public ContentLabelSmall()
    {
        FontSize = 12;
    }
}

public class ContentLabelXSmall : ContentLabel
{
    public ContentLabelXSmall()
    {
        FontSize = 10;
    }
}

/// <summary>
/// Body text in the medium grey, for secondary details such as a location.
/// </summary>
public class FadedLabel : ContentLabel
{
    public FadedLabel()
    {
        TextColor = Constants.AlrevelColors.alrevel_mellomGra;
    }
}
