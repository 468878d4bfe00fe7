// Stand-in for the phone: puts the dispatcher, the UI thread's SynchronizationContext and the
// Essentials in place, and holds the screen and the log of what the phone showed outside the app.
using System.Diagnostics.Metrics;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;

namespace IxdaLix.Stubs.Device;

public sealed class Phone
{
    static long s_httpActive;
    static MeterListener s_httpListener;

    Phone()
    {
        Dispatcher = new UiDispatcher { UnhandledException = e => Record("error: " + Describe(e)) };
        Context = new UiSynchronizationContext(Dispatcher);
        Network = new FakeConnectivity(this);
        Screen = new Screen(this);
    }

    /// <summary>The phone last installed.</summary>
    public static Phone Current { get; private set; }

    /// <summary>
    /// Makes the calling thread the UI thread and puts the phone in place: call it before
    /// MauiProgram.CreateMauiApp(), and call everything else on the same thread.
    /// </summary>
    public static Phone Install()
    {
        var phone = new Phone();
        Current = phone;
        DispatcherProvider.SetCurrent(UiDispatcherProvider.Instance);
        SynchronizationContext.SetSynchronizationContext(phone.Context);
        Essentials.Install(phone);
        StartCountingHttp();
        return phone;
    }

    public UiDispatcher Dispatcher { get; }
    public UiSynchronizationContext Context { get; }
    public FakeConnectivity Network { get; }
    public Screen Screen { get; }

    /// <summary>
    /// What the phone did outside the app, in order: "open: URL", "browser: URL", "sms: to=.. body=..",
    /// "email: to=.. subject=.. body=..", "dial: NUMBER", "contacts: ...", "share: ...", "error: ..."
    /// (an exception that app code threw on the UI thread). Lock it when reading from another thread.
    /// </summary>
    public List<string> Log { get; } = new();

    /// <summary>Switches the network (e.g. NetworkAccess.None) and raises ConnectivityChanged.</summary>
    public void SetNetworkAccess(NetworkAccess access) => Network.Change(access);

    internal void Record(string entry)
    {
        lock (Log) Log.Add(entry);
    }

    /// <summary>HTTP requests of the whole process that have not had their answer yet.</summary>
    internal static long HttpActive => Interlocked.Read(ref s_httpActive);

    static void StartCountingHttp()
    {
        if (s_httpListener != null) return;
        s_httpListener = new MeterListener
        {
            InstrumentPublished = (instrument, listener) =>
            {
                if (instrument.Meter.Name == "System.Net.Http" && instrument.Name == "http.client.active_requests")
                    listener.EnableMeasurementEvents(instrument);
            }
        };
        s_httpListener.SetMeasurementEventCallback<long>((_, value, _, _) => Interlocked.Add(ref s_httpActive, value));
        s_httpListener.Start();
    }

    internal static string Describe(Exception e)
    {
        while (e is System.Reflection.TargetInvocationException or AggregateException && e.InnerException != null)
            e = e.InnerException;
        var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
        return $"{e.GetType().Name}: {e.Message}" + (at != null ? $" ({at})" : "");
    }
}
