/*
 * Builds the parking search screen in code: a two-column grid holding a description, arrival and
 * exit date/time frames, an optional discount code field with its error line, a search button,
 * sort buttons and a result list with an empty view, all bound by property name to the binding
 * context. Tapping a date or time frame shows a full-page selector overlay holding one date-time
 * picker, and Done or a tap above the picker hides it. Visibility changes on the result list drive
 * DateParamStackPropertyChanged, which greys out and disables the search inputs while results
 * show. ShowSelectDateGrid checks the frames' IsEnabled, so selectors cannot open then.
 */
using System.ComponentModel;
using System.Diagnostics;
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;

namespace IxdaLix.Pages;

public partial class FindParkingPage : BaseContentPage
{
    private FindParkingPage findParkingPage;
    /// <summary>
    /// These controls are kept as fields because the tap, hide and visibility handlers reach them
    /// after InitializeComponent has returned.
    /// </summary>
    private BorderedFrame fromDateGrid;
    private TimePicker fromTimePicker;
    private DatePicker fromDatePicker;
    private BorderedFrame toDateGrid;
    private TimePicker toTimePicker;
    private DatePicker toDatePicker;
    private BorderedFrame discountEntry;
    private PaddedEntry discountCodeEntry;
    private FilterButton sortDistanceBtn;
    private RegularLabelBold titleLabel;
    private Grid selectFromDateGrid;
    private Grid selectToDateGrid;

    public FindParkingPage()
    {
        this.InitializeComponent();
        // This runs after InitializeComponent because titleLabel is created there; pixels divided
        // by density give device-independent units, e.g. 1080 px at density 2.75 gives about
        // 392.7.
        titleLabel.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
    }

    /// <summary>
    /// Row 9 is shared: the search button spans both columns while NoParkings is true, and the two
    /// sort buttons take its columns otherwise, since their visibility bindings are opposite. Rows
    /// 6 and 7 take their heights from bindings so the discount rows can collapse.
    /// </summary>
    private void InitializeComponent()
    {
        findParkingPage = this;

        this.SetBinding(CloseCommandProperty, "NavigateBackCommand");
        this.SetBinding(ErrorTextProperty, "ErrorMessage");
        NavigationTitle = Translate("FindParkingPage.PageTitle");
        SetBinding(ShowBackButtonProperty, new Binding("ShowCloseButton", converter: GetConverter("not")));
        this.SetBinding(ShowCloseButtonProperty, "ShowCloseButton");

        var mainGrid = new Grid
        {
            Padding = new Thickness(12, 0),
            RowSpacing = 10,
            ColumnSpacing = 40,
            VerticalOptions = LayoutOptions.Fill
        };
        mainGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        mainGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        mainGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(21)));
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(15)));
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(60)));
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(24)));
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(60)));
        var discountTitleRow = new RowDefinition();
        discountTitleRow.SetBinding(RowDefinition.HeightProperty, "DiscountCodeTitleRowHeight");
        mainGrid.RowDefinitions.Add(discountTitleRow);
        var discountEntryRow = new RowDefinition();
        discountEntryRow.SetBinding(RowDefinition.HeightProperty, "DiscountCodeEntryRowHeight");
        mainGrid.RowDefinitions.Add(discountEntryRow);
        mainGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(70)));
        mainGrid.RowDefinitions.Add(new RowDefinition(new GridLength(1)));
        mainGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));

        // Description
        var descriptionLabel = new ContentLabel
        {
            Margin = new Thickness(5, 0, 5, 10),
            HorizontalTextAlignment = TextAlignment.Center
        };
        Grid.SetColumn(descriptionLabel, 0);
        Grid.SetRow(descriptionLabel, 0);
        Grid.SetColumnSpan(descriptionLabel, 2);
        descriptionLabel.SetBinding(IsVisibleProperty, "NoParkings");
        descriptionLabel.Text = Translate("FindParkingPage.Desc");
        mainGrid.Children.Add(descriptionLabel);

        // Airport name
        var airportLabel = new MediumLabelBold { HorizontalOptions = LayoutOptions.Center };
        Grid.SetColumn(airportLabel, 0);
        Grid.SetRow(airportLabel, 1);
        airportLabel.SetBinding(Label.TextProperty, "AirportName");
        Grid.SetColumnSpan(airportLabel, 2);
        mainGrid.Children.Add(airportLabel);

        // Arrival
        var arrivalLabel = new SmallLabelBold();
        Grid.SetColumn(arrivalLabel, 0);
        Grid.SetRow(arrivalLabel, 2);
        Grid.SetColumnSpan(arrivalLabel, 2);
        arrivalLabel.Text = Translate("FindParkingPage.ParkingArrival");
        arrivalLabel.Margin = new Thickness(16, 0);
        mainGrid.Children.Add(arrivalLabel);

        fromDateGrid = new BorderedFrame
        {
            BorderColor = AlrevelColors.alrevel_lyseGra,
            BackgroundColor = AlrevelColors.alrevel_white,
            Padding = new Thickness(10)
        };
        Grid.SetRow(fromDateGrid, 3);
        Grid.SetColumn(fromDateGrid, 0);
        Grid.SetColumnSpan(fromDateGrid, 2);
        AutomationProperties.SetIsInAccessibleTree(fromDateGrid, true);
        fromDateGrid.SetBinding(AutomationProperties.HelpTextProperty, "FullFromDateTimeAutomation");

        var fromContentGrid = CreateDateTimeGrid();

        var fromCalendarImage = new ExtImage
        {
            Source = "calendar.png",
            HeightRequest = 25,
            WidthRequest = 25,
            HorizontalOptions = LayoutOptions.End
        };
        Grid.SetColumn(fromCalendarImage, 0);
        fromCalendarImage.SetValue(ExtImage.TintColorProperty, AlrevelColors.alrevel_black);
        var fromCalendarTap = new TapGestureRecognizer();
        fromCalendarTap.Tapped += FromDateTapped;
        fromCalendarImage.GestureRecognizers.Add(fromCalendarTap);
        fromContentGrid.Children.Add(fromCalendarImage);

        var fromDateLabel = new MediumTitleLabel
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(fromDateLabel, 1);
        fromDateLabel.SetBinding(Label.TextProperty, new Binding("FromDate", stringFormat: "{0:dd. MMM yyyy}"));
        fromDateLabel.SetBinding(AutomationProperties.IsInAccessibleTreeProperty, "NoVOiOS");
        fromContentGrid.Children.Add(fromDateLabel);

        var fromDateTapArea = new BoxView { Color = Colors.Transparent };
        Grid.SetColumn(fromDateTapArea, 0);
        Grid.SetColumnSpan(fromDateTapArea, 2);
        var fromDateTap = new TapGestureRecognizer();
        fromDateTap.Tapped += FromDateTapped;
        fromDateTapArea.GestureRecognizers.Add(fromDateTap);
        fromContentGrid.Children.Add(fromDateTapArea);

        var fromSeparator = new Line
        {
            Stroke = new SolidColorBrush(AlrevelColors.alrevel_lyseGra),
            Y2 = 650
        };
        Grid.SetColumn(fromSeparator, 2);
        fromContentGrid.Children.Add(fromSeparator);

        var fromTimeLabel = new MediumTitleLabel
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(fromTimeLabel, 3);
        fromTimeLabel.SetBinding(Label.TextProperty, "FromTimeString");
        fromTimeLabel.SetBinding(AutomationProperties.IsInAccessibleTreeProperty, "NoVOiOS");
        fromContentGrid.Children.Add(fromTimeLabel);

        var fromTimeTapArea = new BoxView { Color = Colors.Transparent };
        Grid.SetColumn(fromTimeTapArea, 3);
        var fromTimeTap = new TapGestureRecognizer();
        fromTimeTap.Tapped += FromTimeTapped;
        fromTimeTapArea.GestureRecognizers.Add(fromTimeTap);
        fromContentGrid.Children.Add(fromTimeTapArea);

        fromTimePicker = new TimePicker { IsVisible = false };
        Grid.SetColumn(fromTimePicker, 0);
        fromTimePicker.SetBinding(TimePicker.TimeProperty, "FromTime");
        AutomationProperties.SetIsInAccessibleTree(fromTimePicker, false);
        fromContentGrid.Children.Add(fromTimePicker);

        fromDatePicker = new DatePicker { IsVisible = false };
        Grid.SetColumn(fromDatePicker, 0);
        fromDatePicker.SetBinding(DatePicker.DateProperty, "FromDate");
        fromDatePicker.SetBinding(DatePicker.MinimumDateProperty, "MinimumFromDateTime");
        AutomationProperties.SetIsInAccessibleTree(fromDatePicker, false);
        fromContentGrid.Children.Add(fromDatePicker);

        fromDateGrid.Content = fromContentGrid;
        mainGrid.Children.Add(fromDateGrid);

        // Exit
        var exitLabel = new SmallLabelBold();
        Grid.SetColumn(exitLabel, 0);
        Grid.SetRow(exitLabel, 4);
        Grid.SetColumnSpan(exitLabel, 2);
        exitLabel.Text = Translate("FindParkingPage.ParkingExit");
        exitLabel.Margin = new Thickness(16, 9, 16, 0);
        mainGrid.Children.Add(exitLabel);

        toDateGrid = new BorderedFrame
        {
            BorderColor = AlrevelColors.alrevel_lyseGra,
            BackgroundColor = AlrevelColors.alrevel_white,
            Padding = new Thickness(10)
        };
        Grid.SetColumn(toDateGrid, 0);
        Grid.SetRow(toDateGrid, 5);
        Grid.SetColumnSpan(toDateGrid, 2);
        AutomationProperties.SetIsInAccessibleTree(toDateGrid, true);
        toDateGrid.SetBinding(AutomationProperties.HelpTextProperty, "FullToDateTimeAutomation");

        var toContentGrid = CreateDateTimeGrid();

        var toCalendarImage = new ExtImage
        {
            Source = "calendar.png",
            HeightRequest = 25,
            WidthRequest = 25,
            HorizontalOptions = LayoutOptions.End
        };
        Grid.SetColumn(toCalendarImage, 0);
        toCalendarImage.SetValue(ExtImage.TintColorProperty, AlrevelColors.AlrevelBlackTwo);
        var toCalendarTap = new TapGestureRecognizer();
        toCalendarTap.Tapped += ToDateTapped;
        toCalendarImage.GestureRecognizers.Add(toCalendarTap);
        toContentGrid.Children.Add(toCalendarImage);

        var toDateLabel = new MediumTitleLabel
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(toDateLabel, 1);
        toDateLabel.SetBinding(Label.TextProperty, new Binding("ToDate", stringFormat: "{0:dd. MMM yyyy}"));
        toContentGrid.Children.Add(toDateLabel);

        var toDateTapArea = new BoxView { Color = Colors.Transparent };
        Grid.SetColumn(toDateTapArea, 0);
        Grid.SetColumnSpan(toDateTapArea, 2);
        var toDateTap = new TapGestureRecognizer();
        toDateTap.Tapped += ToDateTapped;
        toDateTapArea.GestureRecognizers.Add(toDateTap);
        toContentGrid.Children.Add(toDateTapArea);

        var toSeparator = new BoxView { Color = AlrevelColors.alrevel_lyseGra };
        Grid.SetColumn(toSeparator, 2);
        toContentGrid.Children.Add(toSeparator);

        var toTimeLabel = new MediumTitleLabel
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(toTimeLabel, 3);
        toTimeLabel.SetBinding(Label.TextProperty, "ToTimeString");
        toContentGrid.Children.Add(toTimeLabel);

        var toTimeTapArea = new BoxView { Color = Colors.Transparent };
        Grid.SetColumn(toTimeTapArea, 3);
        var toTimeTap = new TapGestureRecognizer();
        toTimeTap.Tapped += ToTimeTapped;
        toTimeTapArea.GestureRecognizers.Add(toTimeTap);
        toContentGrid.Children.Add(toTimeTapArea);

        toTimePicker = new TimePicker { IsVisible = false };
        Grid.SetColumn(toTimePicker, 0);
        toTimePicker.SetBinding(TimePicker.TimeProperty, "ToTime");
        AutomationProperties.SetIsInAccessibleTree(toTimePicker, true);
        toContentGrid.Children.Add(toTimePicker);

        toDatePicker = new DatePicker { IsVisible = false };
        Grid.SetColumn(toDatePicker, 0);
        toDatePicker.SetBinding(DatePicker.DateProperty, "ToDate");
        toDatePicker.SetBinding(DatePicker.MinimumDateProperty, "MinimumToDateTime");
        AutomationProperties.SetIsInAccessibleTree(toDatePicker, true);
        toContentGrid.Children.Add(toDatePicker);

        toDateGrid.Content = toContentGrid;
        mainGrid.Children.Add(toDateGrid);

        // Discount code
        var discountLabel = new SmallLabelBold();
        Grid.SetColumn(discountLabel, 0);
        Grid.SetRow(discountLabel, 6);
        Grid.SetColumnSpan(discountLabel, 2);
        discountLabel.SetBinding(IsVisibleProperty, "HasDiscountWhenSearch");
        discountLabel.Text = Translate("FindParkingPage.DiscountCode");
        discountLabel.Margin = new Thickness(16, 9, 16, 0);
        mainGrid.Children.Add(discountLabel);

        discountEntry = new BorderedFrame
        {
            BorderColor = AlrevelColors.alrevel_lyseGra,
            BackgroundColor = Colors.White,
            Padding = new Thickness(10, 5)
        };
        Grid.SetColumn(discountEntry, 0);
        Grid.SetRow(discountEntry, 7);
        Grid.SetColumnSpan(discountEntry, 2);
        discountEntry.SetBinding(IsVisibleProperty, "HasDiscountWhenSearch");
        discountCodeEntry = new PaddedEntry { TextColor = AlrevelColors.alrevel_black };
        discountCodeEntry.SetBinding(Entry.TextProperty, "DiscountCode");
        discountEntry.Content = discountCodeEntry;
        mainGrid.Children.Add(discountEntry);

        var discountErrorGrid = new Grid { ColumnSpacing = 6 };
        Grid.SetColumn(discountErrorGrid, 0);
        Grid.SetRow(discountErrorGrid, 8);
        Grid.SetColumnSpan(discountErrorGrid, 2);
        discountErrorGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(20)));
        discountErrorGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        discountErrorGrid.SetBinding(IsVisibleProperty, "DiscountNotValid");

        var alertImage = new ExtImage
        {
            Source = "alert.png",
            HeightRequest = 20,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(alertImage, 0);
        alertImage.SetValue(ExtImage.TintColorProperty, AlrevelColors.alrevel_varselRod);
        discountErrorGrid.Children.Add(alertImage);

        var discountErrorLabel = new ContentLabelSmall
        {
            VerticalOptions = LayoutOptions.Center,
            TextColor = AlrevelColors.alrevel_varselRod
        };
        Grid.SetColumn(discountErrorLabel, 1);
        discountErrorLabel.SetBinding(Label.TextProperty, "DiscountCodeError");
        discountErrorGrid.Children.Add(discountErrorLabel);
        mainGrid.Children.Add(discountErrorGrid);

        // Search
        var findParkingButton = new StandardButton
        {
            Padding = new Thickness(50, 8),
            Margin = new Thickness(0, 10),
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(findParkingButton, 0);
        Grid.SetColumnSpan(findParkingButton, 2);
        Grid.SetRow(findParkingButton, 9);
        findParkingButton.SetBinding(Button.CommandProperty, "FindParkingCommand");
        findParkingButton.SetBinding(IsEnabledProperty, "NoErrorParkings");
        findParkingButton.SetBinding(IsVisibleProperty, "NoParkings");
        findParkingButton.Text = Translate("FindParkingPage.BtnFindParking");
        mainGrid.Children.Add(findParkingButton);

        // Sorting
        sortDistanceBtn = new FilterButton
        {
            Margin = new Thickness(0, 15, 0, 0),
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetColumn(sortDistanceBtn, 0);
        Grid.SetRow(sortDistanceBtn, 9);
        sortDistanceBtn.SetBinding(FilterButton.CommandProperty, "SetSortDistannceCommand");
        sortDistanceBtn.SetBinding(FilterButton.IsSelectedProperty, "IsSortDistance");
        sortDistanceBtn.SetBinding(IsVisibleProperty, new Binding("NoParkings", converter: GetConverter("not")));
        sortDistanceBtn.Text = Translate("FindParkingPage.FilterDistance");
        mainGrid.Children.Add(sortDistanceBtn);

        var sortPriceBtn = new FilterButton
        {
            Margin = new Thickness(0, 15, 0, 0),
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Start
        };
        Grid.SetRow(sortPriceBtn, 9);
        Grid.SetColumn(sortPriceBtn, 1);
        sortPriceBtn.SetBinding(FilterButton.CommandProperty, "SetSortPriceCommand");
        sortPriceBtn.SetBinding(FilterButton.IsSelectedProperty, new Binding("IsSortDistance", converter: GetConverter("not")));
        sortPriceBtn.SetBinding(IsVisibleProperty, new Binding("NoParkings", converter: GetConverter("not")));
        sortPriceBtn.Text = Translate("FindParkingPage.FilterPrice");
        mainGrid.Children.Add(sortPriceBtn);

        var resultSeparator = new Line
        {
            HeightRequest = 1,
            Margin = new Thickness(-12, 0),
            Stroke = new SolidColorBrush(AlrevelColors.alrevel_lyseGra)
        };
        Grid.SetColumn(resultSeparator, 0);
        Grid.SetRow(resultSeparator, 10);
        Grid.SetColumnSpan(resultSeparator, 2);
        resultSeparator.SetBinding(IsVisibleProperty, new Binding("NoParkings", converter: GetConverter("not")));
        resultSeparator.X2 = 650;
        mainGrid.Children.Add(resultSeparator);

        // Results
        var parkingList = new CollectionView { Margin = new Thickness(-40, -10, -40, 0) };
        Grid.SetColumn(parkingList, 0);
        Grid.SetRow(parkingList, 11);
        Grid.SetColumnSpan(parkingList, 2);
        parkingList.SetBinding(IsVisibleProperty, "ShowParkingResult");
        parkingList.SetBinding(IsEnabledProperty, new Binding("NoParkings", converter: GetConverter("not")));
        parkingList.PropertyChanged += DateParamStackPropertyChanged;
        parkingList.SetBinding(ItemsView.ItemsSourceProperty, "Parkings");
        parkingList.HorizontalOptions = LayoutOptions.Center;
        parkingList.ItemTemplate = new DataTemplate(new ParkingItemTemplate().LoadDataTemplate);

        var emptyView = new VerticalStackLayout
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Start,
            Spacing = 0
        };

        titleLabel = new RegularLabelBold { Margin = new Thickness(0, 20, 0, 0) };
        titleLabel.SetBinding(Label.TextProperty, "NoResultHeader");
        AutomationProperties.SetIsInAccessibleTree(titleLabel, true);
        titleLabel.HorizontalTextAlignment = TextAlignment.Center;
        titleLabel.HorizontalOptions = LayoutOptions.Center;
        emptyView.Children.Add(titleLabel);

        var titleUnderline = new BoxView
        {
            HeightRequest = 2,
            HorizontalOptions = LayoutOptions.Center
        };
        titleUnderline.SetBinding(WidthRequestProperty, new Binding("Width", source: titleLabel));
        titleUnderline.BackgroundColor = AlrevelColors.AlrevelVarselGul;
        emptyView.Children.Add(titleUnderline);

        var noResultLabel = new ContentLabel
        {
            Margin = new Thickness(15),
            VerticalOptions = LayoutOptions.Start
        };
        noResultLabel.SetBinding(Label.TextProperty, "NoResultMessage");
        noResultLabel.TextColor = AlrevelColors.alrevel_mellomGra;
        AutomationProperties.SetIsInAccessibleTree(noResultLabel, true);
        noResultLabel.HorizontalTextAlignment = TextAlignment.Center;
        emptyView.Children.Add(noResultLabel);

        parkingList.EmptyView = emptyView;
        mainGrid.Children.Add(parkingList);

        // Date and time selectors
        selectFromDateGrid = CreateSelectDateGrid(HideSelectFromDateGrid, "FullFromDateTime", "MinimumFromDateTime");
        mainGrid.Children.Add(selectFromDateGrid);

        selectToDateGrid = CreateSelectDateGrid(HideSelectToDateGrid, "FullToDateTime", "MinimumToDateTime");
        mainGrid.Children.Add(selectToDateGrid);

        Content = mainGrid;
    }

    /// <summary>
    /// The width left after the 1-unit separator column is split 1:4:3 for icon, date and time;
    /// e.g. 301 units give 37.5, 150, 1 and 112.5.
    /// </summary>
    private static Grid CreateDateTimeGrid()
    {
        var grid = new Grid { ColumnSpacing = 0 };
        AutomationProperties.SetIsInAccessibleTree(grid, false);
        CompressedLayout.SetIsHeadless(grid, true);
        grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(4, GridUnitType.Star)));
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(1)));
        grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(3, GridUnitType.Star)));
        return grid;
    }

    private static Grid CreateSelectDateGrid(EventHandler hideHandler, string datePath, string minimumDatePath)
    {
        var grid = new Grid
        {
            RowSpacing = 0,
            IsVisible = false,
            BackgroundColor = Colors.Transparent,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
            Opacity = 0
        };
        // Spanning rows 0 to 11 and both columns makes the selector cover the whole page, and
        // being added after the other children keeps it drawn above them.
        Grid.SetColumn(grid, 0);
        Grid.SetRow(grid, 0);
        Grid.SetColumnSpan(grid, 2);
        Grid.SetRowSpan(grid, 12);
        grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
        grid.RowDefinitions.Add(new RowDefinition(new GridLength(45)));
        grid.RowDefinitions.Add(new RowDefinition(new GridLength(180)));

        // The -12 horizontal margins cancel mainGrid's 12-unit padding so the overlay, toolbar and
        // picker reach the screen edges.
        var overlay = new BoxView
        {
            Margin = new Thickness(-12, 0),
            BackgroundColor = Colors.Transparent
        };
        Grid.SetRow(overlay, 0);
        var overlayTap = new TapGestureRecognizer();
        // A tap on the area above the picker hides the selector the same way Done does.
        overlayTap.Tapped += (sender, e) => hideHandler(sender, e);
        overlay.GestureRecognizers.Add(overlayTap);
        grid.Children.Add(overlay);

        var toolbarBackground = new BoxView
        {
            Margin = new Thickness(-12, 0, -12, -30),
            BackgroundColor = Colors.White
        };
        Grid.SetRow(toolbarBackground, 1);
        grid.Children.Add(toolbarBackground);

        var doneButton = new Button();
        Grid.SetRow(doneButton, 1);
        doneButton.Text = Translate("General.Done");
        doneButton.TextColor = AlrevelColors.AlrevelFiolett;
        doneButton.FontSize = 16;
        doneButton.Margin = new Thickness(0, 0, 10, 0);
        doneButton.HorizontalOptions = LayoutOptions.End;
        doneButton.Clicked += hideHandler;
        grid.Children.Add(doneButton);

        var dateTimePicker = new AlrevelDateTimePicker
        {
            Margin = new Thickness(-12, 0, -12, -30),
            HorizontalOptions = LayoutOptions.Fill,
            BackgroundColor = Color.FromArgb("#D5D7DE")
        };
        Grid.SetRow(dateTimePicker, 2);
        dateTimePicker.SetBinding(AlrevelDateTimePicker.DateProperty, datePath);
        dateTimePicker.SetBinding(AlrevelDateTimePicker.MinimumDateProperty, minimumDatePath);
        // The picker offers minutes in steps of 30.
        dateTimePicker.SetValue(AlrevelDateTimePicker.MinuteIntervalProperty, 30);
        AutomationProperties.SetIsInAccessibleTree(dateTimePicker, true);
        grid.Children.Add(dateTimePicker);

        return grid;
    }

    private static string Translate(string key)
    {
        // The extension gets no service provider; its result is cast straight to string.
        return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
    }

    private IValueConverter GetConverter(string key)
    {
        object value = null;
        // Page resources are searched before application resources, so a page-level entry with the
        // same key wins; a missing key or a value that is not a converter gives null, and the
        // binding then converts nothing.
        if (Resources.TryGetValue(key, out value) || (Application.Current?.Resources.TryGetValue(key, out value) ?? false))
        {
            return value as IValueConverter;
        }

        return null;
    }

    private async void FromDateTapped(object sender, TappedEventArgs e)
    {
        ShowSelectDateGrid(fromDateGrid, selectFromDateGrid);
    }

    private async Task UpdatedFromDate(object sender, DateChangedEventArgs e)
    {
        Debug.WriteLine($"{this.Title} - {nameof(UpdatedFromDate)}");
    }

    private async Task UpdatedFromTime(object sender, EventArgs e)
    {
        Debug.WriteLine($"{this.Title} - {nameof(UpdatedFromTime)}");
    }

    private async Task UpdatedToDate(object sender, DateChangedEventArgs e)
    {
        Debug.WriteLine($"{this.Title} - {nameof(UpdatedToDate)}");
    }

    private async Task UpdatedToTime(object sender, EventArgs e)
    {
        Debug.WriteLine($"{this.Title} - {nameof(UpdatedToTime)}");
    }

    private async void ToDateTapped(object sender, TappedEventArgs e)
    {
        ShowSelectDateGrid(toDateGrid, selectToDateGrid);
    }

    private void ToTimeTapped(object sender, TappedEventArgs e)
    {
        ShowSelectDateGrid(toDateGrid, selectToDateGrid);
    }

    /// <summary>
    /// The time area opens the same selector as the date area, since one picker sets both date and
    /// time.
    /// </summary>
    private void FromTimeTapped(object sender, TappedEventArgs e)
    {
        ShowSelectDateGrid(fromDateGrid, selectFromDateGrid);
    }

    /// <summary>
    /// Date and time are chosen in the selector's date-time picker (the Android code-behind opened
    /// the hidden native pickers instead); nothing opens while the result list disables the input.
    /// </summary>
    private static void ShowSelectDateGrid(BorderedFrame dateGrid, Grid selectDateGrid)
    {
        if (!dateGrid.IsEnabled)
        {
            return;
        }

        // Opacity is raised together with IsVisible because the hide handlers reset both, so each
        // opening starts from a hidden, transparent grid.
        selectDateGrid.IsVisible = true;
        selectDateGrid.Opacity = 1;
    }

    private async void HideSelectToDateGrid(object sender, EventArgs e)
    {
        selectToDateGrid.IsVisible = false;
        selectToDateGrid.Opacity = 0;
        // Focus goes back to the frame that opened the selector.
        toDateGrid.Focus();
    }

    private async void HideSelectFromDateGrid(object sender, EventArgs e)
    {
        selectFromDateGrid.IsVisible = false;
        selectFromDateGrid.Opacity = 0;
        fromDateGrid.Focus();
    }

    /// <summary>
    /// While the result list shows, the search inputs are greyed out and disabled.
    /// </summary>
    private void DateParamStackPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only visibility changes matter here; every other property change on the list is ignored.
        if (e.PropertyName != IsVisibleProperty.PropertyName)
        {
            return;
        }

        CollectionView cv = sender as CollectionView;
        // Inputs lock only when the list is both shown and enabled; its IsEnabled follows the
        // inverse of NoParkings, and the frames' IsEnabled set below is what ShowSelectDateGrid
        // checks.
        if (cv.IsVisible && cv.IsEnabled)
        {
            toDateGrid.BackgroundColor = fromDateGrid.BackgroundColor = discountEntry.BackgroundColor = discountCodeEntry.BackgroundColor = AlrevelColors.alrevel_lysereGra;
            toDateGrid.IsEnabled = fromDateGrid.IsEnabled = discountEntry.IsEnabled = false;
            // With results showing, focus moves to the distance sort button.
            sortDistanceBtn.Focus();
        }
        else
        {
            toDateGrid.BackgroundColor = fromDateGrid.BackgroundColor = discountEntry.BackgroundColor = discountCodeEntry.BackgroundColor = AlrevelColors.alrevel_white;
            toDateGrid.IsEnabled = fromDateGrid.IsEnabled = discountEntry.IsEnabled = true;
            // Without results, focus moves to the empty view's title.
            titleLabel.Focus();
        }
    }
}
