namespace IxdaLix.Controls;

/// <summary>
/// Entry with an inner padding the caller can set; kept as a plain property for the platform
/// renderer, it does not change the text shown.
/// </summary>
public class BaseEntry : Entry
{
    public static readonly BindableProperty PaddingProperty =
        BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(BaseEntry), default(Thickness));

    public Thickness Padding
    {
        get => (Thickness)GetValue(PaddingProperty);
        set => SetValue(PaddingProperty, value);
    }
}

/// <summary>
/// Search field for filtering lists: no spell check or text prediction.
/// </summary>
public class SearchEntry : BaseEntry
{
    public SearchEntry()
    {
        IsSpellCheckEnabled = false;
        IsTextPredictionEnabled = false;
    }
}

/// <summary>
/// Entry with a small horizontal padding, for codes typed into bordered boxes.
/// </summary>
public class PaddedEntry : BaseEntry
{
    public PaddedEntry()
    {
        Padding = new Thickness(5, 0);
    }
}

/// <summary>
/// Entry for values such as registration numbers: no spell check or text prediction,
/// so what is typed is saved as typed.
/// </summary>
public class SaveEntry : Entry
{
    public SaveEntry()
    {
        IsSpellCheckEnabled = false;
        IsTextPredictionEnabled = false;
    }
}
