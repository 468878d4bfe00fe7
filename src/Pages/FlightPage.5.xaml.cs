/*
 * Declares one part of the FlightPage partial class, whose constructor hands its injected view
 * model straight to the base content page.
 */
using System.Collections.Concurrent;
using IxdaLix.Pages.Base;
using IxdaLix.Services;
using IxdaLix.Shared.Services;
using IxdaLix.ViewModels.Travel.FlightPage;
using CommunityToolkit.Maui.Views;

namespace IxdaLix.Pages;

public partial class FlightPage : BaseContentPage
{
    private bool _started;
    public FlightPage(FlightPageViewModel viewModel) : base(viewModel)
    {
    }
}
