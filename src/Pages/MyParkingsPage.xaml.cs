/*
 * Builds the parking bookings page in code: a four-row grid with filter buttons, a pull-to-refresh
 * paged list with an empty view, a find-parking button and a spinner label, all bound by property
 * name to the binding context.
 */
using IxdaLix.Controls;
using IxdaLix.Converters;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using IxdaLix.ViewModels.ParkingBooking;
using Prism.Navigation;
using IxdaLix.Constants;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;

namespace IxdaLix.Pages;

[XamlFilePath("Pages/Parking/MyParkingsPage/MyParkingsPage.xaml")]
public partial class MyParkingsPage : BaseContentPage
{
    private void InitializeComponent()
    {
        var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("myParkingsPage", this);
        if (StyleId == null)
        {
            StyleId = "myParkingsPage";
        }

        Resources = new ResourceDictionary
        {
            { "isNull", new IsNullConverter() }
        };

        SetValue(BaseContentPage.ShowBackButtonProperty, true);
        this.SetBinding(BaseContentPage.ErrorTextProperty, "ErrorMessage");
        NavigationTitle = Translate("ProfilePage.MyParking");
        this.SetBinding(BaseContentPage.CloseCommandProperty, "GoBackCommand");

        var grid = new Grid
        {
            RowSpacing = 0,
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star)
            },
            RowDefinitions =
            {
                new RowDefinition(new GridLength(1)),
                new RowDefinition(new GridLength(40)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(60))
            }
        };

        var countView = new BoxView { Color = Colors.Transparent };
        Grid.SetColumnSpan(countView, 2);
        countView.SetBinding(VisualElement.IsVisibleProperty, "ParkingBookingsListCountVisible");
        AutomationProperties.SetIsInAccessibleTree(countView, true);
        countView.SetBinding(AutomationProperties.NameProperty, "ParkingBookingsListCount");
        grid.Children.Add(countView);

        var filterStack = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.Center };
        Grid.SetRow(filterStack, 1);
        CompressedLayout.SetIsHeadless(filterStack, true);

        var purchasesButton = new FilterButton
        {
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(0, 0, 10, 0)
        };
        purchasesButton.SetBinding(FilterButton.CommandProperty, "SetContextCommand");
        purchasesButton.SetBinding(FilterButton.IsSelectedProperty, "IsContextPurchase");
        purchasesButton.Text = Translate("MyParkingPage.Purchases");
        filterStack.Children.Add(purchasesButton);

        var historyButton = new FilterButton
        {
            HorizontalOptions = LayoutOptions.Start,
            Margin = new Thickness(10, 0, 0, 0)
        };
        historyButton.SetBinding(FilterButton.CommandProperty, "SetContextCommand");
        historyButton.SetBinding(FilterButton.IsSelectedProperty, new Binding("IsContextPurchase", converter: FindConverter("not")));
        historyButton.Text = Translate("MyParkingPage.History");
        filterStack.Children.Add(historyButton);

        grid.Children.Add(filterStack);

        var refreshView = new AlrevelRefreshView
        {
            HorizontalOptions = LayoutOptions.Center,
            RefreshColor = AlrevelColors.alrevel_mellomGra
        };
        Grid.SetRow(refreshView, 2);
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
        refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

        var bookingsView = new CollectionView { RemainingItemsThreshold = 5 };
        AutomationProperties.SetIsInAccessibleTree(bookingsView, false);
        bookingsView.SetBinding(ItemsView.ItemsSourceProperty, "ParkingBookingsList");
        bookingsView.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, "LoadMoreParkingsCommand");

        var emptyView = new VerticalStackLayout { Padding = new Thickness(12, 0) };

        var emptyHeaderStack = new VerticalStackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.End,
            Spacing = 0
        };

        var emptyHeaderLabel = new RegularLabelBold
        {
            TextColor = AlrevelColors.alrevel_mellomGra,
            HorizontalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        emptyHeaderLabel.SetBinding(Label.TextProperty, "EmptyMessageHeader");
        AutomationProperties.SetIsInAccessibleTree(emptyHeaderLabel, true);
        emptyHeaderStack.Children.Add(emptyHeaderLabel);

        var emptyHeaderUnderline = new BoxView { HeightRequest = 2 };
        emptyHeaderUnderline.SetBinding(VisualElement.IsVisibleProperty, new Binding("EmptyMessageHeader", converter: FindConverter("notnull")));
        emptyHeaderUnderline.SetBinding(VisualElement.BackgroundColorProperty, "EmptyMessageUnderline");
        emptyHeaderStack.Children.Add(emptyHeaderUnderline);

        emptyView.Children.Add(emptyHeaderStack);

        var emptyMessageLabel = new ContentLabel
        {
            VerticalOptions = LayoutOptions.Start,
            TextColor = AlrevelColors.alrevel_mellomGra,
            HorizontalTextAlignment = TextAlignment.Center
        };
        emptyMessageLabel.SetBinding(Label.TextProperty, "EmptyMessage");
        AutomationProperties.SetIsInAccessibleTree(emptyMessageLabel, true);
        emptyView.Children.Add(emptyMessageLabel);

        bookingsView.EmptyView = emptyView;
        bookingsView.ItemTemplate = CreateBookingTemplate();

        refreshView.Content = bookingsView;
        grid.Children.Add(refreshView);

        var findParkingButton = new StandardButton
        {
            Margin = new Thickness(0, 10, 0, 20),
            WidthRequest = 300
        };
        Grid.SetRow(findParkingButton, 3);
        findParkingButton.SetBinding(VisualElement.IsVisibleProperty, "CanFindParking");
        findParkingButton.SetBinding(Button.TextProperty, "FindParkingBtnTitle");
        findParkingButton.SetBinding(Button.CommandProperty, "FindBookingCommand");
        grid.Children.Add(findParkingButton);

        var spinnerLabel = new MediumLabelBold
        {
            Text = Translate("General.TakingTime"),
            Margin = new Thickness(0, 90, 0, 0),
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetRow(spinnerLabel, 2);
        Grid.SetColumnSpan(spinnerLabel, 2);
        spinnerLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowSpinnerLabel");
        spinnerLabel.SetBinding(AutomationProperties.IsInAccessibleTreeProperty, "ShowSpinnerLabel");
        grid.Children.Add(spinnerLabel);

        Content = grid;
    }

    private static string Translate(string key)
    {
        return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
    }

    private IValueConverter FindConverter(string key)
    {
        // Page resources only hold "isNull", so "not" and "notnull" come from application
        // resources, or null if absent there.
        if (Resources.TryGetValue(key, out var value) || Application.Current?.Resources.TryGetValue(key, out value) == true)
        {
            return value as IValueConverter;
        }

        return null;
    }
}
