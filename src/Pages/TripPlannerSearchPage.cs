using System;
using System.Linq;
using IxdaLix.ViewModels.Entur;
using Microsoft.AppCenter.Analytics;
using Microsoft.Extensions.DependencyInjection;
using IxdaLix.Services;

namespace IxdaLix.Pages;

public partial class TripPlannerSearchPage
{
    /// <summary>
    /// The page and its BindingContext share one view model instance, so commands and state the
    /// handlers read are the ones the base page was given.
    /// </summary>
    public TripPlannerSearchPage(TripPlannerSearchPageModel viewModel) : base(viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        // Stable automation IDs let UI tests find the two search entries independently of their
        // displayed text.
        fromPlaceEntry.AutomationId = "fromStationSearch";
        toPlaceEntry.AutomationId = "toStationSearch";
    }

    /// <summary>
    /// Handles a pick from the last-used station list; stops early unless the model is in place,
    /// suggestions exist and the picked item is a StopViewModel with a Name.
    /// </summary>
    private async void Handle_StationSeleced(object sender, SelectedItemChangedEventArgs e)
    {
        try
        {
            if (BindingContext is not TripPlannerSearchPageModel vm) return;

            if (vm.SuggestedLastUsedStations is null || vm.SuggestedLastUsedStations.Count == 0) return;

            if (e.SelectedItem is not StopViewModel { Name: not null } selectedStationViewModel) return;

            RecordSuccessfulStationSearchEvent();
            DisableFocusAndAccessibility(vm, sender as View);
            await vm.LastUsedStationSelectedCommand?.ExecuteAsync(selectedStationViewModel);
        }
        catch (Exception ex)
        {
            // The method is async void, so exceptions are caught here and passed to the shared
            // handler instead of escaping to the caller.
            await HandleExceptionUtility.HandleException(this, ex);
        }
    }

    /// <summary>
    /// Passes whatever item was selected, unchecked and possibly null, to the trip command.
    /// </summary>
    private async void Handle_ListItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        try
        {
            if (BindingContext is not TripPlannerSearchPageModel vm) return;

            await vm.TripClickedCommand.ExecuteAsync(e.SelectedItem);
        }
        catch (Exception ex)
        {
            await HandleExceptionUtility.HandleException(this, ex);
        }
    }

    private async void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Only proceed if there's been a real value change (no deselections)
        if (e.CurrentSelection.FirstOrDefault() is not StopViewModel selectedItem ||
            (e.PreviousSelection.FirstOrDefault() is StopViewModel previousSelectedItem &&
             selectedItem.Name == previousSelectedItem.Name))
            return;

        // A wrong BindingContext throws here rather than returning quietly.
        var vm = BindingContext as TripPlannerSearchPageModel
                 ?? throw new Exception($"BindingContext not navigationModel in {nameof(TripPlannerSearchPage)}");

        // Selections are ignored while next departures are loading.
        if (vm.IsLoadingNextDepartures || vm.StationSelectedCommand is null)
            return;

        if (e.CurrentSelection.FirstOrDefault() is not StopViewModel selectedStation || selectedStation == null)
            return;
        
        RecordSuccessfulStationSearchEvent();
        // Focus and accessibility are turned off for the other elements, and the view that raised
        // the event is passed as the one to leave alone.
        DisableFocusAndAccessibility(vm, sender as View);

        await vm.StationSelectedCommand.ExecuteAsync(selectedStation).ConfigureAwait(false);
    }

    private static void DisableFocusAndAccessibility(TripPlannerSearchPageModel vm, View except)
    {
        vm.DisableFocusAndAccessibility(except);
        vm.SetEntryAccessability(false);
    }

    private static void RecordSuccessfulStationSearchEvent()
    {
        var successfulParameters = new System.Collections.Generic.Dictionary<string, string>
        {
            { "StationSelected", "True" },
            { "PreviousSearchCount", App.Current.Handler.MauiContext.Services.GetService<SearchCountHolder>().Counter.ToString() }
        };
        Analytics.TrackEvent("Hittil Station Selection", successfulParameters);
    }
}
