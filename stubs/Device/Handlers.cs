// Stand-in for the phone: the handlers the phone's renderer gives the app and its window. They have
// no platform view (property updates and commands go nowhere); their MauiContext, which an element
// finds through its parents (or, for animations, through the app when it is not shown yet), serves
// the app's services plus an animation manager whose ticker fires on the phone's UI thread about
// every 16 ms while animations run.
using Microsoft.Maui.Animations;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;

namespace IxdaLix.Stubs.Device;

/// <summary>The app's handler.</summary>
class PhoneHandler(IMauiContext mauiContext) : IElementHandler
{
    /// <summary>A MauiContext over the app's services plus an animation manager run by the ticker.</summary>
    public static IMauiContext CreateContext(IServiceProvider services, UiTicker ticker) =>
        new MauiContext(new PhoneServices(services, new AnimationManager(ticker), ticker));

    public IMauiContext MauiContext { get; private set; } = mauiContext;
    public IElement VirtualView { get; private set; }
    public object PlatformView => null;

    public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
    public void SetVirtualView(IElement view) => VirtualView = view;
    public void UpdateValue(string property) { }
    public void Invoke(string command, object args = null) { }
    public void DisconnectHandler() => VirtualView = null;

    sealed class PhoneServices(IServiceProvider app, IAnimationManager animations, ITicker ticker) : IServiceProvider
    {
        public object GetService(Type type) =>
            type == typeof(IAnimationManager) ? animations
            : type == typeof(ITicker) ? ticker
            : app?.GetService(type);
    }
}

/// <summary>The window's handler.</summary>
sealed class WindowHandler(IMauiContext mauiContext) : PhoneHandler(mauiContext), IWindowHandler
{
    IWindow IWindowHandler.VirtualView => (IWindow)VirtualView;
}

/// <summary>Calls Fire on the UI thread every 1000 / MaxFps ms from Start to Stop.</summary>
sealed class UiTicker : ITicker
{
    readonly IDispatcherTimer _timer;

    public UiTicker(IDispatcher dispatcher)
    {
        _timer = dispatcher.CreateTimer();
        _timer.Tick += (_, _) => Fire?.Invoke();
    }

    public int MaxFps { get; set; } = 60;
    public Action Fire { get; set; }
    public bool IsRunning => _timer.IsRunning;
    public bool SystemEnabled => true;

    public void Start()
    {
        _timer.Interval = TimeSpan.FromMilliseconds(1000 / MaxFps);
        _timer.Start();
    }

    public void Stop() => _timer.Stop();
}
