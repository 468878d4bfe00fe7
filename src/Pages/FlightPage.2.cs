/*
 * Builds the flight page's layout, runs component setup and then view-model setup, and finally
 * initializes the view model's components.
 */
using IxdaLix.Pages.Base;
using IxdaLix.Pages.Travel.FlightPage.Components;
using IxdaLix.Services.Alrevel;
using IxdaLix.Services.Prism;
using IxdaLix.ViewModels.Travel.FlightPage;
using Prism.Navigation;

namespace IxdaLix.Pages;

public partial class FlightPage : BaseContentPage
{
    public FlightPage()
    {
        InitializeComponent();

        FlightComponentsSetup();
        ViewModelSetup();

        // This runs last, after both setup calls have finished.
        VM.Components.Init();
    }
}
