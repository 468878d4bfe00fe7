using IxdaLix.Pages;

namespace IxdaLix.Views.Entur;

/// <summary>
/// One row of the next departures from a stop (a DepartureViewModel): the row the page's
/// departure template builds.
/// </summary>
public class DepartureView : ContentView
{
	public DepartureView()
	{
		Content = (View)new TripPlannerSearchPage.DepartureRowTemplate().LoadDataTemplate();
	}
}
