using IxdaLix.Helpers;
using IxdaLix.Stubs.Device;
using IxdaLix.Stubs.Server;
using Prism.Services;

namespace IxdaLix.Host;

/// <summary>
/// Starts the app as the phone's OS would: the server stand-in (unless an API address is given),
/// the phone with its screen, then the app and its window. Everything after the start runs on the
/// calling thread, which becomes the phone's UI thread.
/// </summary>
public sealed class AppStart : IDisposable
{
    public StubServer Server { get; private set; }

    public Phone Phone { get; private set; }

    public MauiApp App { get; private set; }

    public Window Window { get; private set; }

    public Screen Screen => Phone.Screen;

    public static AppStart Start(string api = null, string dataFile = null)
    {
        var start = new AppStart();
        if (api == null)
        {
            start.Server = Task.Run(() => StubServer.StartAsync(dataFile: dataFile)).GetAwaiter().GetResult();
            api = start.Server.BaseAddress;
        }
        Environment.SetEnvironmentVariable("IXDALIX_API_HOST", api);

        start.Phone = Phone.Install();
        start.Screen.RewriteUrl = ApiHost.Rewrite;
        DialogHost.Present = start.Screen.ShowDialogAsync;

        start.App = MauiProgram.CreateMauiApp();
        var application = (IApplication)start.App.Services.GetRequiredService<IApplication>();
        start.Window = (Window)application.CreateWindow(new ActivationState(new MauiContext(start.App.Services)));
        start.Screen.Attach(start.Window, start.App.Services);
        start.Screen.RunUntilIdle();
        return start;
    }

    /// <summary>
    /// Ends the app and the server stand-in; the phone's queue is not run any more, so nothing here
    /// may wait for it.
    /// </summary>
    public void Dispose()
    {
        SynchronizationContext.SetSynchronizationContext(null);
        Task.Run(async () =>
        {
            App?.Dispose();
            if (Server != null)
                await Server.DisposeAsync();
        }).GetAwaiter().GetResult();
    }
}
