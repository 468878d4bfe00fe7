namespace IxdaLix.Controls;

/// <summary>
/// Decorative image that screen readers skip.
/// </summary>
public class NoAutomationImage : Image
{
    public NoAutomationImage()
    {
        AutomationProperties.SetIsInAccessibleTree(this, false);
    }
}

/// <summary>
/// Image with a tint colour for single-colour icons. The colour is kept for a platform handler to
/// apply; none is registered here, so the image shows untinted.
/// </summary>
public class ExtImage : Image
{
    public static readonly BindableProperty TintColorProperty =
        BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(ExtImage), null);

    public Color TintColor
    {
        get => (Color)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }
}

/// <summary>
/// Image for remote pictures in lists; MAUI's own URI image cache keeps them between loads.
/// </summary>
public class CachedListImage : Image
{
}
