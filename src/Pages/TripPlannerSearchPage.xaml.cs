/*
 * Animates the grid rows of the trip planner search page as its origin and destination entries
 * change state. When the destination entry becomes enabled its row expands and the entry fades in.
 * When both entries are disabled, either the date picker area regains opacity or the destination
 * row collapses and the entry fades out. When the origin entry's enabled font size switches
 * between the search and result sizes, both rows animate between full and compact heights. The
 * date picker area is shown and hidden through opacity alone.
 */
using IxdaLix.Controls;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using System.ComponentModel;
using IxdaLix.Models;
using Microsoft.Maui.Controls.Shapes;
using IxdaLix.Converters;

namespace IxdaLix.Pages;

public partial class TripPlannerSearchPage : BaseContentPage
{
    /// <summary>
    /// Row heights: zero collapses the destination row, 68 is the height while editing, and 59 is
    /// the compact height used with the result font size.
    /// </summary>
    readonly int collapsedRowHeight = 0;
    readonly int fullRowHeight = 68;
    readonly int resultRowHeight = 59;
    /// <summary>
    /// Compared against fromPlaceEntry.EnabledTextFontSize; 23 selects the full rows, 17 the
    /// compact rows, and any other size leaves the rows unchanged.
    /// </summary>
    readonly int searchFontSize = 23;
    readonly int resultFontSize = 17;

    public TripPlannerSearchPage()
	{
		InitializeComponent();
    }

    protected override void OnDisappearing()
    {
        // Only opacity is cleared, so IsVisible keeps its value; SelectDateGridPropertyChanged
        // sets opacity back to 1 when IsVisible becomes true.
        selectDateGrid.Opacity = 0;
        base.OnDisappearing();
    }
    private async void Handle_ToPlaceEntryPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only EntryEnabled changes are handled; any other property change returns at once.
        if (e.PropertyName != AlrevelEntry.EntryEnabledProperty.PropertyName)
        {
            return;
        }

        if (toPlaceEntry.EntryEnabled && !toPlaceEntry.IsVisible)
        {
            // The row height is assigned first, then the animation drives it from 0 to 68 over 250
            // ms.
            toRow.Height = fullRowHeight;
            new Animation(v => toRow.Height = v, collapsedRowHeight, fullRowHeight).Commit(this, "RowHeightAnimationDown", 300, 250);
            // The entry is shown 200 ms after the row starts opening, then fades from its current
            // opacity to 1.
            await Task.Delay(200);
            toPlaceEntry.IsVisible = true;
            toPlaceEntry.FadeTo(1, 100).RunForget();
        }

        else if (selectDateGrid.IsVisible && !fromPlaceEntry.EntryEnabled && !toPlaceEntry.EntryEnabled && toPlaceEntry.IsVisible)
        {
            // While the date area is visible and both entries are disabled, only the date area's
            // opacity is restored and the destination row stays open.
            ShowSelectDateGrid();
        }

        else if (!fromPlaceEntry.EntryEnabled && !toPlaceEntry.EntryEnabled && toPlaceEntry.IsVisible)
        {
            // The entry fades out for 100 ms and is hidden after 200 ms; its opacity is left at 0
            // so the next expansion fades it in from 0.
            toRow.Height = collapsedRowHeight;
            new Animation(v => toRow.Height = v, fullRowHeight, collapsedRowHeight).Commit(this, "RowHeightAnimationDown", 300, 250);
            toPlaceEntry.FadeTo(0, 100).RunForget();
            await Task.Delay(200);
            toPlaceEntry.IsVisible = false;
            toPlaceEntry.Opacity = 0;
        }
    }

    private void Handle_FromPlaceEntryPropertyChanged(object sender, PropertyChangedEventArgs e)
    {

        // Only EnabledTextFontSize changes trigger the row animations.
        if (e.PropertyName != AlrevelEntry.EnabledTextFontSizeProperty.PropertyName)
        {
            return;
        }
        if (fromPlaceEntry.EnabledTextFontSize == resultFontSize)
        {
            // Both rows animate from 68 down to 59 over 250 ms, each under its own animation name.
            toRow.Height = fromRow.Height = resultRowHeight;

            Animation toRowHeightAnimation = new Animation(v => toRow.Height = v, fullRowHeight, resultRowHeight);
            Animation fromRowHeightAnimation = new Animation(v => fromRow.Height = v, fullRowHeight, resultRowHeight);

            toRowHeightAnimation.Commit(this, "toRowHeightAnimationDown", 200, 250);
            fromRowHeightAnimation.Commit(this, "fromRowHeightAnimationDown", 200, 250);
        }
        else if (fromPlaceEntry.EnabledTextFontSize == searchFontSize)
        {
            // Reverse of the result case: both rows animate from 59 back up to 68.
            toRow.Height = fromRow.Height = fullRowHeight;

            Animation toRowHeightAnimation = new Animation(v => toRow.Height = v, resultRowHeight, fullRowHeight);
            Animation fromRowHeightAnimation = new Animation(v => fromRow.Height = v, resultRowHeight, fullRowHeight);

            toRowHeightAnimation.Commit(this, "toRowHeightAnimationUp", 200, 250);
            fromRowHeightAnimation.Commit(this, "fromRowHeightAnimationUp", 200, 250);
        }
    }

    /// <summary>
    /// Each selection handler here sets the sender's selection back to null, so no item stays
    /// selected.
    /// </summary>
    private void Handle_StationSeleced(object sender, SelectedItemChangedEventArgs e)
    {
        ((HorizontalListView)sender).SelectedItem = null;
    }

    private void Handle_ListItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        ((ListView)sender).SelectedItem = null;
    }

	private void OnNextRouteTapped(object sender, ItemTappedEventArgs e)
	{
		((ListView)sender).SelectedItem = null; 
    }

    void ShowSelectDateGrid()
    {
        selectDateGrid.Opacity = 1;
    }

    /// <summary>
    /// Its event handler signature lets it be attached directly to an event.
    /// </summary>
    void HideSelectDateGrid(object sender, EventArgs args)
    {
        selectDateGrid.Opacity = 0;
    }

    void SelectDateGridPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
        if (args.PropertyName != VisualElement.IsVisibleProperty.PropertyName)
            return;

        // The top overlay follows the date picker area's visibility; the area itself shows again
        // whenever it becomes visible, also after leaving the page faded it out.
        ShowTopOverlay = (sender as Grid).IsVisible;
        if (selectDateGrid.IsVisible)
            ShowSelectDateGrid();
    }

    private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        (sender as CollectionView).SelectedItem = null;
    }
}
