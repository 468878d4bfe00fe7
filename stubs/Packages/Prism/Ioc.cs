// Stand-in for Prism.Maui's container abstraction (not served by any registry here), handing every
// registration on to Microsoft.Extensions.DependencyInjection: MauiAppBuilder.Services is the one
// container. IContainerRegistry (RegisterSingleton, Register, RegisterInstance, RegisterForNavigation),
// IContainerProvider (Resolve; Resolve<T>() is an extension, as in Prism), and ContainerLocator,
// whose Container is set when MauiAppBuilder.Build() runs (through an IMauiInitializeService that
// UsePrism registers). Resolve builds unregistered concrete types through ActivatorUtilities.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : class, TFrom where TFrom : class;
        IContainerRegistry RegisterSingleton<T>() where T : class;
        IContainerRegistry Register<TFrom, TTo>() where TTo : class, TFrom where TFrom : class;
        IContainerRegistry Register<T>() where T : class;
        IContainerRegistry RegisterInstance<T>(T instance) where T : class;

        /// <summary>Makes the page reachable by navigation under <paramref name="name"/> (default: the type's Name).</summary>
        IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page;

        /// <summary>As above; navigating to the page also builds TViewModel and sets it as the BindingContext.</summary>
        IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page where TViewModel : class;
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public static class ContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider container) => (T)container.Resolve(typeof(T));
    }

    public static class ContainerLocator
    {
        /// <summary>The container of the last MauiApp built with UsePrism.</summary>
        public static IContainerProvider Container { get; private set; }

        internal static void SetContainer(IContainerProvider container) => Container = container;
    }

    internal sealed class ContainerProvider : IContainerProvider
    {
        private readonly IServiceProvider _services;

        public ContainerProvider(IServiceProvider services) => _services = services;

        public object Resolve(Type type) => ActivatorUtilities.GetServiceOrCreateInstance(_services, type);
    }

    internal sealed class ContainerRegistry : IContainerRegistry
    {
        private readonly IServiceCollection _services;
        private readonly NavigationRegistry _navigation;

        public ContainerRegistry(IServiceCollection services, NavigationRegistry navigation)
        {
            _services = services;
            _navigation = navigation;
        }

        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : class, TFrom where TFrom : class
        {
            _services.AddSingleton<TFrom, TTo>();
            return this;
        }

        public IContainerRegistry RegisterSingleton<T>() where T : class
        {
            _services.AddSingleton<T>();
            return this;
        }

        public IContainerRegistry Register<TFrom, TTo>() where TTo : class, TFrom where TFrom : class
        {
            _services.AddTransient<TFrom, TTo>();
            return this;
        }

        public IContainerRegistry Register<T>() where T : class
        {
            _services.AddTransient<T>();
            return this;
        }

        public IContainerRegistry RegisterInstance<T>(T instance) where T : class
        {
            _services.AddSingleton(instance);
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView>(string name = null) where TView : Page
        {
            _services.TryAddTransient<TView>();
            _navigation.Add(name ?? typeof(TView).Name, typeof(TView), null);
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView, TViewModel>(string name = null) where TView : Page where TViewModel : class
        {
            _services.TryAddTransient<TView>();
            _services.TryAddTransient<TViewModel>();
            _navigation.Add(name ?? typeof(TView).Name, typeof(TView), typeof(TViewModel));
            return this;
        }
    }

    /// <summary>Page name to view type and page-model type, one per app (a singleton in the container).</summary>
    internal sealed class NavigationRegistry
    {
        private readonly Dictionary<string, (Type View, Type ViewModel)> _pages = new();

        public void Add(string name, Type view, Type viewModel) => _pages[name] = (view, viewModel);

        public bool TryGet(string name, out (Type View, Type ViewModel) registration) => _pages.TryGetValue(name, out registration);
    }
}
