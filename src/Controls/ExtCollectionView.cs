namespace IxdaLix.Controls;

/// <summary>
/// CollectionView that scrolls to ScrollToItem whenever the bound item changes, e.g. to the
/// first flight after the chosen time.
/// </summary>
public class ExtCollectionView : CollectionView
{
    public static readonly BindableProperty ScrollToItemProperty =
        BindableProperty.Create(nameof(ScrollToItem), typeof(object), typeof(ExtCollectionView), null,
            propertyChanged: OnScrollToItemChanged);

    public object ScrollToItem
    {
        get => GetValue(ScrollToItemProperty);
        set => SetValue(ScrollToItemProperty, value);
    }

    static void OnScrollToItemChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (newValue != null)
        {
            ((ExtCollectionView)bindable).ScrollTo(newValue, position: ScrollToPosition.Start, animate: false);
        }
    }
}
