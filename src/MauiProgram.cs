using IxdaLix.Extensions.MauiExtensions;
using IxdaLix.Extensions.PrismExtensions;
using IxdaLix.Pages;

namespace IxdaLix;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UsePrism(prism => prism
                .RegisterServices()
                .RegisterNavigation()
                .AddPageNavigationObserver()
                .CreateWindow($"/{nameof(LandingPage)}"))
            .UseAppCenter()
            .UseAlrevelFonts()
            .UseDebugging()
            .UseHandlers()
            .UsePopups();

        return builder.Build();
    }
}
