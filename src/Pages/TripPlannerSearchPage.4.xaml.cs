/*
 * Builds the trip planner search page's XAML-declared controls, then stores the injected IHash in
 * a field.
 */
using IxdaLix.Attributes;
using IxdaLix.Pages.Base;
using IxdaLix.Repositories;
using IxdaLix.Services.Interfaces;
using IxdaLix.ViewModels.Entur;
using IxdaLix.ViewModels.Entur.Answers;
using Microsoft.Extensions.Logging;

namespace IxdaLix.Pages;

public partial class TripPlannerSearchPage
{
    IHash _hash;

    public TripPlannerSearchPage(IHash hash, ILogger<TripPlannerSearchPage> logger)
	{
        InitializeComponent();
        // Set after InitializeComponent, so _hash is still null during that call.
        _hash = hash;
	}
}
