/*
 * Code-behind for a page that sends scroll analytics for its list. A scroll event sends one event
 * only if the last visible index has changed since the last recorded one and the bound model's
 * Type is not OTHER. A bottom event is sent when the final item is visible, otherwise a scrolling
 * event, with the category chosen by Type.
 */
using IxdaLix.AppAnalytics;
using IxdaLix.Constants;
using IxdaLix.Extensions;
using IxdaLix.Pages.Base;
using IxdaLix.Services.Models;

namespace IxdaLix.Pages;

public partial class TipsOfferPage : BaseContentPage
{
	/// <summary>
	/// Starts at -1 so the first scroll reporting any index is tracked; later callbacks at the same
	/// index send nothing.
	/// </summary>
	private int prevLastVisibleIndex = -1;

    public TipsOfferPage()
	{
		InitializeComponent();
	}

    void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
		var listView = sender as ListView;
		// Clearing the selection at once lets a tap on the same row raise a new selection change.
		listView.SelectedItem = null;
	}

    void TipsList_Scrolled(object sender, ItemsViewScrolledEventArgs e)
    {
		if (prevLastVisibleIndex != e.LastVisibleItemIndex && BindingContext is TipsOfferPageModel model && model.Type != TagType.OTHER)
		{
			// With 10 items, a last visible index of 9 counts as the bottom.
			if ((e.LastVisibleItemIndex + 1) == ((CollectionView)sender).ItemsSource?.Cast<object>().Count())
			{
				if (model.Type == TagType.TRAVEL_TIPS)
				{
					AppCenterAnalytics.TrackEventTipsOffer(AppCenterEventCategory.TipsEventCategory, AppCenterEventCategory.ScrolledToBottomEvent);
				}
				else if(model.Type == TagType.TRAVEL_INFO)
				{
					AppCenterAnalytics.TrackTravelInfoUsage(AppCenterEventCategory.ScrolledToBottomEvent);
				}
                else
                {
					// Any Type other than tips, info or OTHER is reported under the baggage
					// category.
					AppCenterAnalytics.TrackEventTipsOffer(AppCenterEventCategory.BaggageEventCategory, AppCenterEventCategory.ScrolledToBottomEvent);
				}

			}
			else
			{
				if (model.Type == TagType.TRAVEL_TIPS)
				{
					AppCenterAnalytics.TrackEventTipsOffer(AppCenterEventCategory.TipsEventCategory, AppCenterEventCategory.ScrollingEvent);
				}
				else if (model.Type == TagType.TRAVEL_INFO)
				{
					AppCenterAnalytics.TrackTravelInfoUsage(AppCenterEventCategory.ScrollingEvent);
				}
				else
                {
					AppCenterAnalytics.TrackEventTipsOffer(AppCenterEventCategory.BaggageEventCategory, AppCenterEventCategory.ScrollingEvent);
				}
			}
			prevLastVisibleIndex = e.LastVisibleItemIndex;
		}
	}
}
