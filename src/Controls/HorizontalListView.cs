/*
 * Shows a horizontally scrolling row of white bordered tiles, one per StopViewModel in
 * ItemsSource, rebuilt when a new non-null ItemsSource is assigned. Each tile carries its item as
 * BindingContext, so a tap passes the tile to the SelectedItem setter, which stores that item; the
 * property-changed callback then raises ItemSelected.
 */
using IxdaLix.ViewModels.Entur;

namespace IxdaLix.Controls;

public class HorizontalListView : ScrollView
{
    /// <summary>
    /// Only assigning a different collection triggers a rebuild; items added to or removed from the
    /// same collection are not observed here.
    /// </summary>
    public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create(
            "ItemsSource",
            typeof(System.Collections.IEnumerable),
            typeof(HorizontalListView),
            default(System.Collections.IEnumerable),
            BindingMode.OneWay,
            propertyChanged: OnItemSourcePropertyChanged);

    public IEnumerable<object> ItemsSource
    {
        get => (IEnumerable<object>)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public static readonly BindableProperty SelectedItemProperty =
        BindableProperty.Create(
            nameof(SelectedItem),
            typeof(object),
            typeof(HorizontalListView),
            null,
            BindingMode.TwoWay,
            propertyChanged: OnSelectedItemChanged);

    public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

    public object SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        // Stores the BindingContext of the view it receives, so a tapped tile yields its
        // StopViewModel and any non-View value yields null. A binding sets the property through
        // SetValue, bypassing this setter, so a bound value is stored as given.
        set => SetValue(SelectedItemProperty, (value as View)?.BindingContext);
    }
    private readonly StackLayout horizontalStack;
    public HorizontalListView()
    {
        Orientation = ScrollOrientation.Horizontal;
        var container = new StackLayout()
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Start,
            Orientation = StackOrientation.Horizontal,
            Spacing = 10
        };
        horizontalStack = container;
        Content = container;
    }

    private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // Fires only when the stored value actually changes, so tapping the selected tile again
        // raises nothing; the index is always -1 because no position is tracked.
        if (bindable is HorizontalListView control)
            control.ItemSelected?.Invoke(bindable, new SelectedItemChangedEventArgs(newValue, -1));
    }

    private static void OnItemSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue) =>
        (bindable as HorizontalListView).FillStackLayout();

    private void FillStackLayout()
    {
        // A null source returns before clearing, so the previous tiles stay on screen.
        if (ItemsSource == null)
            return;
        horizontalStack.Children.Clear();

        // The foreach casts each element to StopViewModel, so any other element type throws
        // InvalidCastException.
        foreach (StopViewModel item in ItemsSource)
        {
            // Add a single TapGestureRecognizer and associate it with the control action.
            TapGestureRecognizer itemTap = new TapGestureRecognizer();
            // Each tile gets its own recognizer; sender is the tile frame, whose BindingContext
            // the SelectedItem setter extracts.
            itemTap.Tapped += (sender, e) =>
            {
                SelectedItem = sender;
            };

            // Items with UserPosition set get a positioning icon before the label, inside a
            // left-padded inner stack with a smaller label left margin; other items get the label
            // alone.
            if (item.UserPosition)
            {
                var positioningLabel = new BorderedFrame()
                {
                    BackgroundColor = Constants.AlrevelColors.alrevel_white,
                    BorderColor = Constants.AlrevelColors.alrevel_white,
                    CornerRadius = 3,
                    Padding = new Thickness(1.5),
                    BindingContext = item,
                    GestureRecognizers = { itemTap },
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(10, 0, 0, 0),
                        Spacing = 2,
                        Children =
                            {
                                new NoAutomationImage()
                                {
                                    Source = "positioning.png",
                                    HorizontalOptions = LayoutOptions.Start,
                                    WidthRequest = 25
                                },
                                new MediumTitleLabel()
                                {
                                    Margin = new Thickness(5, 10, 10, 10),
                                    Text = item.Label,
                                    VerticalOptions = LayoutOptions.Center,
                                    LineBreakMode = LineBreakMode.NoWrap
                                }
                            }
                    },
                };

                horizontalStack.Children.Add(positioningLabel);
            }
            else
            {
                // NoWrap keeps each label on one line, so long names widen the tile and the row
                // scrolls instead of wrapping.
                var label = new MediumTitleLabel()
                {
                    Margin = new Thickness(10),
                    Text = item.Label,
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.NoWrap
                };

                var itemLayout = new BorderedFrame()
                {
                    BackgroundColor = Constants.AlrevelColors.alrevel_white,
                    BorderColor = Constants.AlrevelColors.alrevel_white,
                    CornerRadius = 3,
                    Padding = new Thickness(1.5),
                    BindingContext = item,
                    GestureRecognizers = { itemTap },
                    Content = label
                };
                horizontalStack.Children.Add(itemLayout);
            }
        }
    }
}
