/*
 * Builds the flight search page in code as one grid: a departures/arrivals switch, a tappable
 * airport row, a filter entry with a calendar button, and a flight list. Hidden date pickers and a
 * busy overlay share the list's cell. Almost everything binds by name to view model properties and
 * commands.
 */
using IxdaLix.Behaviors;
using IxdaLix.Constants;
using IxdaLix.Controls;
using IxdaLix.Converters;
using IxdaLix.Converters.BehaviourConverters;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.ViewModels;

using CommunityToolkit.Maui.Behaviors;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;

namespace IxdaLix.Pages
{
    public partial class SearchTravelPage : BaseContentPage
    {
        IDispatcherTimer searchFilterTimer;

        bool searchFilterTimerAvailable = true;

        void InitializeComponent()
        {
            var selectedAirportTextColor = new SelectedAirportTextColorConverter();
            var singleSelectionConverter = new SingleSelectionChangedEventArgsToSelectedItemConverter();

            Resources = new ResourceDictionary();
            Resources.Add("SelectedAirportTextColor", selectedAirportTextColor);
            Resources.Add("SingleSelectionConverter", singleSelectionConverter);

            BackgroundColor = AlrevelColors.alrevel_lysereGra;
            this.SetBinding(CloseCommandProperty, "GoBackCommand");
            IconImageSource = ImageSource.FromFile("flights.png");
            this.SetBinding(NavigationTitleProperty, "NavigationTitle");
            SetValue(ShowCloseButtonProperty, true);
            Title = "Søk";

            var grid = new Grid
            {
                Padding = new Thickness(12),
                RowSpacing = 6,
                ColumnSpacing = 6,
                BackgroundColor = Colors.Transparent
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(2, GridUnitType.Star)));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            grid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

            grid.RowDefinitions.Add(new RowDefinition(new GridLength(40)));
            grid.RowDefinitions.Add(new RowDefinition(new GridLength(23)));
            grid.RowDefinitions.Add(new RowDefinition(new GridLength(27)));
            grid.RowDefinitions.Add(new RowDefinition(new GridLength(55)));
            var warningRow = new RowDefinition();
            warningRow.SetBinding(RowDefinition.HeightProperty, "WarningTextHeight");
            grid.RowDefinitions.Add(warningRow);
            grid.RowDefinitions.Add(new RowDefinition(GridLength.Star));

            // Departures / arrivals switch
            var contextButtons = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.Center };
            Place(contextButtons, 0, 0, columnSpan: 5);
            CompressedLayout.SetIsHeadless(contextButtons, true);

            var departuresButton = new FilterButton
            {
                Margin = new Thickness(0, 0, 10, 0),
                HorizontalOptions = LayoutOptions.End,
                Text = Translate("SearchPage.DeparturesFrom")
            };
            departuresButton.SetBinding(FilterButton.CommandProperty, "SetContextDepartureCommand");
            departuresButton.SetBinding(FilterButton.IsSelectedProperty, "IsContextDeparture");
            contextButtons.Children.Add(departuresButton);

            var arrivalsButton = new FilterButton
            {
                Margin = new Thickness(10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                Text = Translate("SearchPage.ArrivalsTo")
            };
            arrivalsButton.SetBinding(FilterButton.CommandProperty, "SetContextArrivalCommand");
            arrivalsButton.SetBinding(FilterButton.IsSelectedProperty, new Binding("IsContextDeparture", converter: AppConverter("not")));
            contextButtons.Children.Add(arrivalsButton);
            grid.Children.Add(contextButtons);

            // Airport selection
            var airportBackground = new ContentView { BackgroundColor = Colors.White };
            Place(airportBackground, 1, 0, rowSpan: 2, columnSpan: 5);
            grid.Children.Add(airportBackground);

            var fromLabel = new SmallLabelBold
            {
                Text = Translate("General.From"),
                Margin = new Thickness(14, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            Place(fromLabel, 1, 0);
            var toTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsContextDeparture", converter: AppConverter("not")),
                Value = "true"
            };
            toTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Translate("General.To") });
            fromLabel.Triggers.Add(toTrigger);
            grid.Children.Add(fromLabel);

            var airportLabel = new MediumTitleLabel { Padding = new Thickness(14, 0) };
            Place(airportLabel, 2, 0, columnSpan: 4);
            airportLabel.SetBinding(Label.TextProperty, "SelectedAirportName");
            airportLabel.SetBinding(Label.TextColorProperty, new Binding("SelectedAirportName", converter: selectedAirportTextColor));
            grid.Children.Add(airportLabel);

            var chevron = new NoAutomationImage
            {
                Source = ImageSource.FromFile("chevron_black.png"),
                WidthRequest = 15,
                HeightRequest = 15,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 14, 0)
            };
            Place(chevron, 1, 4, rowSpan: 2);
            grid.Children.Add(chevron);

            var airportTapArea = new BoxView { Color = Colors.Transparent };
            Place(airportTapArea, 1, 0, rowSpan: 2, columnSpan: 5);
            var airportTap = new TapGestureRecognizer();
            airportTap.SetBinding(TapGestureRecognizer.CommandProperty, "AirportSelectCommand");
            airportTapArea.GestureRecognizers.Add(airportTap);
            grid.Children.Add(airportTapArea);

            // Filter entry
            filter = new SearchEntry
            {
                BackgroundColor = Colors.White,
                FontSize = 16,
                HeightRequest = 55,
                IsTextPredictionEnabled = false,
                Placeholder = Translate("SearchPage.FilterPlaceholder"),
                ReturnType = ReturnType.Search,
                TextColor = AlrevelColors.alrevel_black
            };
            Place(filter, 3, 0, columnSpan: 4);
            filter.SetValue(BaseEntry.PaddingProperty, new Thickness(41, 0, 14, 0));
            filter.SetBinding(Entry.TextProperty, "FlightFilterText");
            var stoppedTyping = new UserStoppedTypingBehavior
            {
                StoppedTypingTimeThreshold = 750,
                MinimumLengthThreshold = 0
            };
            stoppedTyping.SetBinding(UserStoppedTypingBehavior.CommandProperty, "FilterFlightsCommand");
            filter.Behaviors.Add(stoppedTyping);
            grid.Children.Add(filter);

            var searchIcon = new NoAutomationImage
            {
                Source = ImageSource.FromFile("search.png"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 0, 0, 0),
                WidthRequest = 20
            };
            Place(searchIcon, 3, 0);
            grid.Children.Add(searchIcon);

            var clearFilterButton = new ContentView
            {
                BackgroundColor = AlrevelColors.hitbox,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 12, 0),
                Content = new NoAutomationImage
                {
                    Source = ImageSource.FromFile("close.png"),
                    WidthRequest = 15
                }
            };
            Place(clearFilterButton, 3, 0, columnSpan: 4);
            clearFilterButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Text", converter: AppConverter("notnull"), source: filter));
            clearFilterButton.SetBinding(AutomationProperties.IsInAccessibleTreeProperty, "HasFlightFilterText");
            clearFilterButton.SetValue(AutomationProperties.NameProperty, Translate("AirportsPage.FilterClear"));
            var clearFilterTap = new TapGestureRecognizer();
            clearFilterTap.SetBinding(TapGestureRecognizer.CommandProperty, "ClearFilterCommand");
            clearFilterButton.GestureRecognizers.Add(clearFilterTap);
            grid.Children.Add(clearFilterButton);

            var calendarButton = new CalendarButton();
            Place(calendarButton, 3, 4);
            calendarButton.SetBinding(CalendarButton.CurrentDateProperty, "SelectedDate");
            var calendarTap = new TapGestureRecognizer();
            calendarTap.Tapped += OnCalendarTapGestureRecognizerTapped;
            calendarButton.GestureRecognizers.Add(calendarTap);
            grid.Children.Add(calendarButton);

            // Flight list with error view
            ErrorHeaderLabel = new RegularLabelBold
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            ErrorHeaderLabel.SetBinding(Label.TextProperty, "ErrorHeader");
            AutomationProperties.SetIsInAccessibleTree(ErrorHeaderLabel, true);

            var headerUnderline = new Line { HeightRequest = 2 };
            headerUnderline.SetBinding(Shape.StrokeProperty, "HeaderUnderlineColor");
            headerUnderline.SetBinding(Line.X2Property, new Binding("Width", source: ErrorHeaderLabel));

            var errorHeader = new VerticalStackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 0
            };
            errorHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("ErrorHeader", converter: AppConverter("notnull")));
            errorHeader.Children.Add(ErrorHeaderLabel);
            errorHeader.Children.Add(headerUnderline);

            var errorMessage = new ContentLabel { HorizontalTextAlignment = TextAlignment.Center };
            errorMessage.SetBinding(Label.TextProperty, "ErrorMessage");

            var emptyView = new VerticalStackLayout
            {
                BackgroundColor = AlrevelColors.alrevel_lysereGra,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 20,
                Padding = new Thickness(30)
            };
            emptyView.Children.Add(errorHeader);
            emptyView.Children.Add(errorMessage);

            var flightList = new ExtCollectionView
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(-24, 0, -24, -12),
                SelectionMode = SelectionMode.Single,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                EmptyView = emptyView,
                ItemTemplate = new DataTemplate(LoadFlightItemTemplate)
            };
            Place(flightList, 5, 0, columnSpan: 5);
            flightList.SetBinding(ExtCollectionView.ScrollToItemProperty, "ScrollToItem");
            flightList.SetBinding(ItemsView.ItemsSourceProperty, "FlightsResult");
            var selectionBehavior = new EventToCommandBehavior { Converter = singleSelectionConverter };
            selectionBehavior.SetValue(EventToCommandBehavior.EventNameProperty, "SelectionChanged");
            selectionBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "PromptFollowFlightCommand");
            flightList.Behaviors.Add(selectionBehavior);
            grid.Children.Add(flightList);

            // Date pickers
            datePicker = new DatePicker { IsVisible = false };
            Place(datePicker, 5, 0, columnSpan: 5);
            datePicker.SetBinding(DatePicker.DateProperty, "SelectedDate");
            datePicker.SetBinding(DatePicker.MaximumDateProperty, "MaximumDate");
            datePicker.SetBinding(DatePicker.MinimumDateProperty, "MinimumDate");
            grid.Children.Add(datePicker);

            datePicker2 = new AlrevelDatePicker
            {
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Colors.Transparent,
                HorizontalOptions = LayoutOptions.Center,
                IsVisible = false,
                WidthRequest = 246
            };
            Place(datePicker2, 5, 0, columnSpan: 5);
            datePicker2.SetBinding(AlrevelDatePicker.DateProperty, "SelectedDate");
            datePicker2.SetBinding(AlrevelDatePicker.MinimumDateProperty, "MinimumDate");
            datePicker2.SetBinding(AlrevelDatePicker.MaximumDateProperty, "MaximumDate");
            grid.Children.Add(datePicker2);

            // Busy state
            var busyOverlay = new BoxView
            {
                Margin = new Thickness(-12, 0, -12, -12),
                BackgroundColor = AlrevelColors.alrevel_lysereGra
            };
            Place(busyOverlay, 5, 0, columnSpan: 5);
            busyOverlay.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            grid.Children.Add(busyOverlay);

            var busyIndicator = new ActivityIndicator
            {
                Margin = new Thickness(-12, 0, -12, -12),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Place(busyIndicator, 5, 0, columnSpan: 5);
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            grid.Children.Add(busyIndicator);

            Content = grid;
        }

        /// <summary>
        /// Spans are set only when not 1, since 1 is already the grid's default.
        /// </summary>
        static void Place(BindableObject view, int row, int column, int rowSpan = 1, int columnSpan = 1)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            if (rowSpan != 1)
                Grid.SetRowSpan(view, rowSpan);
            if (columnSpan != 1)
                Grid.SetColumnSpan(view, columnSpan);
        }

        static string Translate(string key)
        {
            // The translation extension is run with a null service provider to get its text
            // outside XAML.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        static IValueConverter AppConverter(string key)
        {
            // Reads a converter from the app-wide resources, so that key must be registered there.
            return (IValueConverter)Application.Current.Resources[key];
        }
    }
}
