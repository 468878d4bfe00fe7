using IxdaLix.Controls;
using IxdaLix.Pages;

namespace IxdaLix.Views.Entur;

/// <summary>
/// One trip in the trip list (a PublicTransportTripViewModel): the row the page's trip template
/// builds, in a cell of its own.
/// </summary>
public class TripView : NoSelectColorViewCell
{
	public TripView()
	{
		var cell = (ViewCell)new TripPlannerSearchPage.PublicTransportTripTemplate().LoadDataTemplate();
		var row = cell.View;
		cell.View = null;
		View = row;
	}
}
