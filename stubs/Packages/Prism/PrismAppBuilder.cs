// Stand-in for Prism.Maui's app builder and start (not served by any registry here).
//
//   builder.UsePrism(prism => prism
//       .RegisterTypes(c => c.RegisterSingleton<IFoo, Foo>())
//       .AddGlobalNavigationObserver((container, requests) => requests.Subscribe(r => ...))
//       .CreateWindow("/TabbedRootPage?createTab=BaseNavigationPage|OnAirportPage&createTab=..."));
//
// UsePrism (namespace Microsoft.Maui.Hosting, so MauiProgram sees it without a using) registers
// the navigation service (one per page: scoped), the page dialog service, the container provider
// and an IMauiInitializeService that MAUI runs inside Build(): it sets ContainerLocator.Container
// and hands every global navigation observer the stream of NavigationRequestContext.
//
// WINDOW: the app's Application must create its window through Prism:
//
//   protected override Window CreateWindow(IActivationState activationState) => Prism.PrismAppHost.CreateWindow();
//
// PrismAppHost.CreateWindow() returns a new Window and starts the navigation to the URI given to
// PrismAppBuilder.CreateWindow(uri) (an absolute URI sets the window's root page). Where every page
// of the start builds without waiting (no unfinished InitializeAsync), Window.Page is set when it
// returns; otherwise it is set when the start navigation finishes. A start that fails at once throws;
// a later failure is in PrismAppHost.StartNavigation's result. It also hooks the window's
// Resumed/Stopped events (IApplicationLifecycleAware.OnResume/OnSleep on the visible page and its
// model) and Application.ModalPopped (lifecycle of modal pages closed outside the service).
using System.Reactive.Subjects;
using Microsoft.Extensions.DependencyInjection;
using Prism;
using Prism.AppModel;
using Prism.Common;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;

namespace Microsoft.Maui.Hosting
{
    public static class PrismMauiAppBuilderExtensions
    {
        public static MauiAppBuilder UsePrism(this MauiAppBuilder builder, Action<PrismAppBuilder> configurePrism)
        {
            var prism = new PrismAppBuilder(builder);
            configurePrism?.Invoke(prism);
            return builder;
        }
    }
}

namespace Prism
{
    public sealed class PrismAppBuilder
    {
        private readonly PrismAppState _state = new();
        private readonly ContainerRegistry _registry;

        internal PrismAppBuilder(MauiAppBuilder builder)
        {
            _registry = new ContainerRegistry(builder.Services, _state.Registry);
            builder.Services.AddSingleton(_state);
            builder.Services.AddSingleton(_state.Registry);
            builder.Services.AddSingleton<IContainerProvider>(sp => new ContainerProvider(sp));
            builder.Services.AddScoped<INavigationService>(sp => new PageNavigationService(sp));
            builder.Services.AddSingleton<IPageDialogService, PageDialogService>();
            builder.Services.AddSingleton<IMauiInitializeService>(new PrismInitializer(_state));
        }

        public PrismAppBuilder RegisterTypes(Action<IContainerRegistry> registerTypes)
        {
            registerTypes(_registry);
            return this;
        }

        /// <summary>The action gets, once the app is built, every navigation request as it ends.</summary>
        public PrismAppBuilder AddGlobalNavigationObserver(Action<IContainerProvider, IObservable<NavigationRequestContext>> addObserver)
        {
            _state.Observers.Add(addObserver);
            return this;
        }

        /// <summary>The URI PrismAppHost.CreateWindow() navigates to, e.g. "/LandingPage".</summary>
        public PrismAppBuilder CreateWindow(string uri)
        {
            _state.StartUri = uri;
            return this;
        }
    }

    public static class PrismAppHost
    {
        /// <summary>The navigation started by the last CreateWindow() call.</summary>
        public static Task<INavigationResult> StartNavigation { get; private set; }

        /// <summary>Call from Application.CreateWindow: a window whose root is built by navigating the start URI.</summary>
        public static Window CreateWindow()
        {
            var state = PrismAppState.Current
                ?? throw new InvalidOperationException("CreateWindow needs a MauiApp built with UsePrism(...).");
            if (string.IsNullOrEmpty(state.StartUri))
                throw new InvalidOperationException("No start page: call CreateWindow(uri) inside UsePrism(...).");

            var window = new Window();
            window.Resumed += (s, e) => InvokeLifecycle(window, a => a.OnResume());
            window.Stopped += (s, e) => InvokeLifecycle(window, a => a.OnSleep());
            if (Application.Current is Application app && !ReferenceEquals(state.HookedApplication, app))
            {
                state.HookedApplication = app;
                app.ModalPopped += PageNavigationService.OnModalPoppedOutside;
            }

            var navigation = new PageNavigationService(state.Services) { Window = window };
            StartNavigation = navigation.NavigateAsync(state.StartUri);
            if (StartNavigation.IsCompleted && !StartNavigation.Result.Success)
                throw new InvalidOperationException($"The start navigation to '{state.StartUri}' failed.", StartNavigation.Result.Exception);
            return window;
        }

        private static void InvokeLifecycle(Window window, Action<IApplicationLifecycleAware> action)
        {
            var page = PageNavigationService.GetCurrentPage(window);
            if (page != null)
                MvvmHelpers.InvokeViewAndViewModelAction(page, action);
        }
    }

    /// <summary>What one app built with UsePrism holds (a singleton in its container).</summary>
    internal sealed class PrismAppState
    {
        public static PrismAppState Current { get; set; }

        public NavigationRegistry Registry { get; } = new();
        public List<Action<IContainerProvider, IObservable<NavigationRequestContext>>> Observers { get; } = new();
        public Subject<NavigationRequestContext> Requests { get; } = new();
        public string StartUri { get; set; }
        public IServiceProvider Services { get; set; }
        public Application HookedApplication { get; set; }

        public void Publish(NavigationRequestContext context)
        {
            try
            {
                Requests.OnNext(context);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[Prism] navigation observer failed: {ex}");
            }
        }
    }

    internal sealed class PrismInitializer : IMauiInitializeService
    {
        private readonly PrismAppState _state;

        public PrismInitializer(PrismAppState state) => _state = state;

        public void Initialize(IServiceProvider services)
        {
            _state.Services = services;
            PrismAppState.Current = _state;
            var container = new ContainerProvider(services);
            ContainerLocator.SetContainer(container);
            foreach (var observer in _state.Observers)
                observer(container, _state.Requests);
        }
    }
}
