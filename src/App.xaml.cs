using System.Web;
using IxdaLix.Helpers;

namespace IxdaLix;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();
    }

    protected override Window CreateWindow(IActivationState activationState) => Prism.PrismAppHost.CreateWindow();

    /// <summary>
    /// The flight of a shared flight link (…/flight/?flightLegId=ID&amp;share=true) is kept until
    /// my travels follows it.
    /// </summary>
    protected override void OnAppLinkRequestReceived(Uri uri)
    {
        base.OnAppLinkRequestReceived(uri);
        var flightLegId = HttpUtility.ParseQueryString(uri.Query)["flightLegId"];
        if (!string.IsNullOrEmpty(flightLegId))
            Settings.FlightFromLink = flightLegId;
    }
}
