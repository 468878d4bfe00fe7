// Stand-in for Prism.Maui's navigation contracts (not served by any registry here): INavigationService,
// INavigationResult, NavigationRequestContext (what the global navigation observer receives) and the
// page/page-model lifecycle interfaces the navigation service calls: IInitialize, IInitializeAsync,
// INavigationAware and IDestructible (Prism.Navigation), IApplicationLifecycleAware (Prism.AppModel).
// The service itself is PageNavigationService.cs.
namespace Prism.Navigation
{
    public interface INavigationService
    {
        /// <summary>
        /// "Name", "A/B", "Name?key=value", "/A/B" (absolute: replaces the window's root),
        /// "../" (back one page), "../../" (back two), "../Name" (replace the current page).
        /// </summary>
        Task<INavigationResult> NavigateAsync(string uri, INavigationParameters parameters = null);

        /// <summary>Goes back one page; the page returned to gets OnNavigatedTo(parameters) with mode Back.</summary>
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null);

        /// <summary>Closes every modal page, then pops the visible navigation page to its root.</summary>
        Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null);
    }

    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    public class NavigationResult : INavigationResult
    {
        public NavigationResult()
        {
            Success = true;
        }

        public NavigationResult(Exception exception)
        {
            Exception = exception;
            Success = exception == null;
        }

        public bool Success { get; }
        public Exception Exception { get; }
    }

    public class NavigationException : Exception
    {
        public NavigationException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    public enum NavigationRequestType
    {
        Navigate,
        GoBack,
        GoBackToRoot,
    }

    /// <summary>One navigation request, published to the global navigation observers when it ends.</summary>
    public class NavigationRequestContext
    {
        public NavigationRequestType Type { get; init; }
        /// <summary>The URI asked for (null for GoBack/GoBackToRoot).</summary>
        public string Uri { get; init; }
        public INavigationParameters Parameters { get; init; }
        public INavigationResult Result { get; init; }
    }

    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface IInitializeAsync
    {
        Task InitializeAsync(INavigationParameters parameters);
    }

    public interface INavigationAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface IDestructible
    {
        void Destroy();
    }
}

namespace Prism.AppModel
{
    /// <summary>Called on the visible page and its page model when the window resumes or stops.</summary>
    public interface IApplicationLifecycleAware
    {
        void OnResume();
        void OnSleep();
    }
}
