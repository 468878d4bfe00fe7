/*
 * Connects the trip-planner search page's controls to its page model in code rather than in XAML.
 * The constructor hands the model and navigation service to the base page, builds the XAML tree,
 * then calls SetBindings. SetBindings links each named control property to a model property
 * through Binder, using getters written with null-conditional access. The model's flags decide
 * which rows, lists and labels show, and typed stop text reaches the model through TextChanged
 * handlers.
 */
using Alrevel.Utilities;
using Prism.Navigation;

namespace IxdaLix.Pages
{
    public partial class TripPlannerSearchPage : Base.BaseContentPage
    {
        public TripPlannerSearchPage(TripPlannerSearchPageModel model, INavigationService navigationService)
                                            : base(model, navigationService)
        {
            // This must run before SetBindings, because the named controls used there are only
            // created by InitializeComponent.
            InitializeComponent();
            SetBindings(model);
        }

        /// <summary>
        /// Each getter lambda receives the model; with a?. a null model yields null instead of
        /// throwing.
        /// </summary>
        private void SetBindings(TripPlannerSearchPageModel model)
        {
            Binder.SetBinding(CloseButton, Microsoft.Maui.Controls.Button.CommandProperty, model, getPropertyValue: a => a?.GoBackOrResetCommand, setValue: true);
            Binder.SetTapBinding(CloseGesture, model, getPropertyValue: a => a);

            // The From search view and the From row follow separate flags, so the model can show
            // the row while hiding its search view.
            Binder.SetBinding(FromPlaceSearchView, Microsoft.Maui.Controls.Grid.IsVisibleProperty, model, getPropertyValue: a => a?.IsNotInEditContext);
            Binder.SetBinding(FromRow, Microsoft.Maui.Controls.Grid.IsVisibleProperty, model, getPropertyValue: a => a?.ShowCloseButton);
            Binder.SetBinding(DateRow, Microsoft.Maui.Controls.Grid.IsVisibleProperty, model, getPropertyValue: a => a?.DateSelectMode);
            Binder.SetBinding(SuggestionLastUsedTitleRow, Microsoft.Maui.Controls.Grid.IsVisibleProperty, model, getPropertyValue: a => a?.SuggestionLastUsedTitleRow);
            Binder.SetBinding(SuggestionLastUsedListRow, Microsoft.Maui.Controls.Grid.IsVisibleProperty, model, getPropertyValue: a => a?.SuggestionLastUsedListRow);
            Binder.SetBinding(LastUpdatedRow, Microsoft.Maui.Controls.Grid.IsVisibleProperty, model, getPropertyValue: a => a?.LastUpdatedRow);

            Binder.SetBinding(FromPlaceLabel, Microsoft.Maui.Controls.Label.FontSizeProperty, model, getPropertyValue: a => a?.SelectedStopPlaceFontSize);
            Binder.SetBinding(FromPlaceLabel, Microsoft.Maui.Controls.Label.TextProperty, model, getPropertyValue: a => a?.FromPlace);

            Binder.SetBinding(FromPlaceLabel, Microsoft.Maui.Controls.Label.IsVisibleProperty, model, getPropertyValue: a => a?.FromIsInEditMode);

            // The cancel button colour ignores the model and is always red. Pressing search runs
            // ClearSearchTextCommand, not a search; searching happens as the text changes.
            Binder.SetBinding(FromPlaceSearchBox, Microsoft.Maui.Controls.SearchBar.CancelButtonColorProperty, model, getPropertyValue: a => Microsoft.Maui.Graphics.Colors.Red);
            Binder.SetBinding(FromPlaceSearchBox, Microsoft.Maui.Controls.SearchBar.SearchCommandProperty, model, getPropertyValue: a => a?.ClearSearchTextCommand);
            // Every keystroke sends the box's new text to SearchForStopsCommand. If the model or
            // command is null, the change is dropped.
            FromPlaceSearchBox.TextChanged += (sender, e) => model?.SearchForStopsCommand?.Execute(e.NewTextValue);

            Binder.SetBinding(ToPlaceLabel, Microsoft.Maui.Controls.Label.FontSizeProperty, model, getPropertyValue: a => a?.SelectedStopPlaceFontSize);
            Binder.SetBinding(ToPlaceLabel, Microsoft.Maui.Controls.Label.IsVisibleProperty, model, getPropertyValue: a => a?.ToIsInEditMode);
            Binder.SetBinding(ToPlaceLabel, Microsoft.Maui.Controls.Label.IsVisibleProperty, model, getPropertyValue: a => a?.ToPlaceIsVisible);
            Binder.SetBinding(ToPlaceLabel, Microsoft.Maui.Controls.Label.TextProperty, model, getPropertyValue: a => a?.ToPlace);

            Binder.SetBinding(ToPlaceSearchBox, Microsoft.Maui.Controls.SearchBar.CancelButtonColorProperty, model, getPropertyValue: a => Microsoft.Maui.Graphics.Colors.Red);
            Binder.SetBinding(ToPlaceSearchBox, Microsoft.Maui.Controls.SearchBar.SearchCommandProperty, model, getPropertyValue: a => a?.ClearSearchTextCommand);
            // This handler calls the same command as the From box with only the text, so the
            // command cannot tell which box the text came from.
            ToPlaceSearchBox.TextChanged += (sender, e) => model?.SearchForStopsCommand?.Execute(e.NewTextValue);

            // The date grid and DateRow both follow DateSelectMode, so the row and its content
            // show and hide together.
            Binder.SetBinding(DateSelectGrid, Microsoft.Maui.Controls.Grid.IsVisibleProperty, model, getPropertyValue: a => a?.DateSelectMode);

            Binder.SetBinding(StationsCollectionView, Microsoft.Maui.Controls.ItemsView.ItemsSourceProperty, model, getPropertyValue: a => a?.SuggestedLastUsedStations);
            // Selecting a recent station and selecting a search result both go through
            // StationSelectedCommand.
            Binder.SetNavigationDetailsBinding(StationsCollectionView, model, getPropertyValue: a => a?.StationSelectedCommand);

            Binder.SetBinding(NextDeparturesCollectionView, Microsoft.Maui.Controls.ItemsView.ItemsSourceProperty, model, getPropertyValue: a => a?.NextDepartures);

            // The departures list and its heading share HasNextDepartures, so the heading never
            // shows without the list.
            Binder.SetBinding(NextDeparturesCollectionView, Microsoft.Maui.Controls.Grid.IsVisibleProperty, model, getPropertyValue: a => a?.HasNextDepartures);
            Binder.SetBinding(NextDeparturesLabel, Microsoft.Maui.Controls.Label.IsVisibleProperty, model, getPropertyValue: a => a?.HasNextDepartures);
            Binder.SetBinding(NextDeparturesLabel, Microsoft.Maui.Controls.Label.TextProperty, model, getPropertyValue: a => a?.NextDeparturesLabel);

            Binder.SetBinding(NextDeparturesLatUpdated, Microsoft.Maui.Controls.Label.TextProperty, model, getPropertyValue: a => a?.NextDeparturesLatUpdated);

            // Pull-to-refresh runs the model's refresh command. Because IsRefreshing is bound to
            // the model, the spinner stays until the model clears IsRefreshing.
            Binder.SetBinding(RefreshNextRoutesFromStationView, Microsoft.Maui.Controls.RefreshView.CommandProperty, model, getPropertyValue: a => a?.RefreshNextRoutesFromStationCommand);
            Binder.SetBinding(RefreshNextRoutesFromStationView, Microsoft.Maui.Controls.RefreshView.IsRefreshingProperty, model, getPropertyValue: a => a?.IsRefreshing);

            Binder.SetBinding(NextDeparturesLatUpdated, Microsoft.Maui.Controls.Label.IsVisibleProperty, model, getPropertyValue: a => a?.IsBusy);
            Binder.SetBinding(NextDeparturesLatUpdated, Microsoft.Maui.Controls.Label.IsVisibleProperty, model, getPropertyValue: a => a?.IsBusy);
            // The model moves the search-result list inside its parent grid by setting its row and
            // row span.
            Binder.SetBinding(SearchListItem, Microsoft.Maui.Controls.Grid.RowProperty, model, getPropertyValue: a => a?.SearchListRow);
            Binder.SetBinding(SearchListItem, Microsoft.Maui.Controls.Grid.RowSpanProperty, model, getPropertyValue: a => a?.SearchListRowSpan);
            Binder.SetBinding(SearchListItem, Microsoft.Maui.Controls.ItemsView.ItemsSourceProperty, model, getPropertyValue: a => a?.SearchedStations);
            Binder.SetBinding(SearchListItem, Microsoft.Maui.Controls.Grid.IsVisibleProperty, model, getPropertyValue: a => a?.ShowSearchedStations);
            Binder.SetNavigationDetailsBinding(SearchListItem, model, getPropertyValue: a => a?.StationSelectedCommand);

            // The no-result label shows only while StopSearchError is set, and its text comes from
            // the model.
            Binder.SetBinding(NoSeachResultLabel, Microsoft.Maui.Controls.Label.IsVisibleProperty, model, getPropertyValue: a => a?.StopSearchError);
            Binder.SetBinding(NoSeachResultLabel, Microsoft.Maui.Controls.Label.TextProperty, model, getPropertyValue: a => a?.StopSearchErrorMessage);

            // The trips list gets its items from Trips, while the model's ShowTrips flag shows or
            // hides the whole TripsGrid.
            Binder.SetBinding(TripsCollectionView, Microsoft.Maui.Controls.ItemsView.ItemsSourceProperty, model, getPropertyValue: a => a?.Trips);
            Binder.SetBinding(TripsGrid, Microsoft.Maui.Controls.Grid.IsVisibleProperty, model, getPropertyValue: a => a?.ShowTrips);
        }
    }
}
