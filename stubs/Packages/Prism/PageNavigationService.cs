// Stand-in for Prism.Maui's page navigation service (not served by any registry here).
//
// Each page built by navigation gets its own container scope; INavigationService is scoped, so the
// page and its page model (both built in that scope, constructor injection) share one service bound
// to that page. Names come from RegisterForNavigation (default: the view type's Name).
//
// URIs: "A" pushes A on the NavigationPage holding the service's page (modally where there is none);
// "A/B" pushes both; "A?k=v" adds k=v to A's parameters; "/A/B" replaces the window's root (open
// modal pages are closed); a segment whose registered type derives from NavigationPage holds the
// pages after it and is shown modally when relative; a TabbedPage segment gets one tab per
// "createTab" query value, "NavPageName|PageName" giving the NavigationPage type wrapping the page;
// "../" goes back one page (a NavigationPage at its root is closed if it is modal), "../../" two,
// "../A" replaces the current page with A. Parameter "animated" is ignored; "useModalNavigation"
// (true) shows the new pages modally.
//
// Lifecycle, on the page and then its page model: new pages get IInitialize.Initialize and
// IInitializeAsync.InitializeAsync before they are shown and INavigationAware.OnNavigatedTo (mode
// New) after; the page left gets OnNavigatedFrom; a page that leaves the stack gets
// IDestructible.Destroy (its scope is then disposed); the page returned to gets OnNavigatedTo with
// mode Back and the parameters given to GoBackAsync. Pages popped outside the service
// (NavigationPage back button, Navigation.PopAsync/PopToRootAsync/PopModalAsync in code) get the
// same through NavigationPage.ChildRemoved and Application.ModalPopped (the page returned to after
// such a pop is told on the next dispatcher turn, once the pop is over). Every request is
// published to the global navigation observers with its result. Failures do not throw: the result
// has Success == false and the Exception.
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;
using Prism.Common;
using Prism.Ioc;

namespace Prism.Navigation
{
    public sealed class PageNavigationService : INavigationService
    {
        // Taken from the container at once: the page's scope is disposed when the page is destroyed,
        // and a page model may still finish a navigation after that.
        private readonly PrismAppState _state;
        private readonly NavigationRegistry _registry;
        private readonly IServiceScopeFactory _scopes;

        public PageNavigationService(IServiceProvider services)
        {
            _state = services.GetService<PrismAppState>();
            _registry = services.GetRequiredService<NavigationRegistry>();
            _scopes = services.GetRequiredService<IServiceScopeFactory>();
        }

        /// <summary>The page this service navigates from (set when the page is built).</summary>
        public Page Page { get; internal set; }

        /// <summary>The window navigated in while the page is not shown yet (and for the start navigation).</summary>
        internal Window Window { get; set; }

        public Task<INavigationResult> NavigateAsync(string uri, INavigationParameters parameters = null) =>
            Run(NavigationRequestType.Navigate, uri, parameters, () => NavigateInternal(uri ?? string.Empty, parameters));

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null) =>
            Run(NavigationRequestType.GoBack, null, parameters, () => GoBackInternal(1, parameters));

        public Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null) =>
            Run(NavigationRequestType.GoBackToRoot, null, parameters, () => GoBackToRootInternal(parameters));

        private async Task<INavigationResult> Run(NavigationRequestType type, string uri, INavigationParameters parameters, Func<Task> navigation)
        {
            var dispatcher = UiDispatcher();
            if (dispatcher != null && dispatcher.IsDispatchRequired)
                return await dispatcher.DispatchAsync(() => Run(type, uri, parameters, navigation));

            INavigationResult result;
            try
            {
                await navigation();
                result = new NavigationResult();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine($"[Prism] {type} '{uri}' failed: {ex}");
                result = new NavigationResult(ex);
            }
            _state?.Publish(new NavigationRequestContext
            {
                Type = type,
                Uri = uri,
                Parameters = parameters,
                Result = result,
            });
            return result;
        }

        private static IDispatcher UiDispatcher()
        {
            try
            {
                return Application.Current?.Dispatcher;
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        // ---------------------------------------------------------------- navigate

        private sealed record Segment(string Name, string Query);

        /// <summary>
        /// Counts root changes. A navigation whose pages were being built while another one set a
        /// new root (a page model navigating from Initialize/InitializeAsync, as a landing page
        /// does) is dropped: its pages are destroyed and never shown.
        /// </summary>
        private static int rootVersion;

        private async Task NavigateInternal(string uri, INavigationParameters parameters)
        {
            var absolute = uri.StartsWith('/');
            var segments = uri.Split('/', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim())
                .Where(s => s.Length > 0)
                .Select(s => s.IndexOf('?') is var at && at >= 0 ? new Segment(s[..at], s[(at + 1)..]) : new Segment(s, null))
                .ToList();

            var window = FindWindow() ?? throw new NavigationException("There is no window to navigate in.");
            if (absolute)
            {
                if (segments.Count == 0)
                    throw new NavigationException("An absolute URI needs at least one page.");
                await SetRoot(window, segments, parameters);
                return;
            }

            var back = segments.TakeWhile(s => s.Name == "..").Count();
            var rest = segments.Skip(back).ToList();
            if (rest.Any(s => s.Name == ".."))
                throw new NavigationException($"'..' may only lead the URI: '{uri}'.");
            if (back == 0 && rest.Count == 0)
                throw new NavigationException("The URI names no page.");

            if (back > 0)
            {
                var (removed, revealed) = await PopPages(window, back);
                if (rest.Count == 0)
                {
                    FinishBack(removed, revealed, parameters);
                    return;
                }
                await PushRelative(window, revealed, rest, parameters, removed);
                return;
            }

            await PushRelative(window, Page ?? GetCurrentPage(window), rest, parameters, null);
        }

        private async Task SetRoot(Window window, List<Segment> segments, INavigationParameters parameters)
        {
            var version = rootVersion;
            var (tops, created) = await Build(window, segments, parameters);
            if (Superseded(version, created))
                return;
            rootVersion++;
            var from = GetCurrentPage(window);
            var removed = new List<Page>();

            if (window.Page != null)
            {
                var modals = window.Page.Navigation.ModalStack;
                while (modals.Count > 0)
                {
                    var modal = modals[^1];
                    MarkLeaving(modal);
                    await window.Page.Navigation.PopModalAsync(false);
                    removed.Add(modal);
                    modals = window.Page.Navigation.ModalStack;
                }
                removed.Add(window.Page);
                MarkLeaving(window.Page);
            }

            window.Page = tops[0];
            foreach (var modal in tops.Skip(1))
                await window.Page.Navigation.PushModalAsync(modal, false);

            NavigatedFrom(from, parameters, NavigationMode.New);
            foreach (var page in removed)
                DestroyTree(page);
            foreach (var (page, pageParameters) in created)
                NavigatedTo(page, pageParameters);
        }

        /// <summary>Pushes the pages of <paramref name="segments"/> from <paramref name="context"/>.</summary>
        private async Task PushRelative(Window window, Page context, List<Segment> segments, INavigationParameters parameters, List<Page> replaced)
        {
            var version = rootVersion;
            var (tops, created) = await Build(window, segments, parameters);
            if (Superseded(version, created))
                return;
            var modal = parameters != null && parameters.GetValue<bool>("useModalNavigation");
            var navigationPage = modal ? null : context as NavigationPage ?? context?.Parent as NavigationPage;
            var from = replaced?.FirstOrDefault() is Page first ? Descend(first)
                : navigationPage != null ? navigationPage.CurrentPage : GetCurrentPage(window);

            var i = 0;
            if (navigationPage != null)
            {
                for (; i < tops.Count && tops[i] is not NavigationPage && tops[i] is not TabbedPage; i++)
                    await navigationPage.PushAsync(tops[i], false);
            }
            for (; i < tops.Count; i++)
                await window.Page.Navigation.PushModalAsync(tops[i], false);

            NavigatedFrom(from, parameters, NavigationMode.New);
            if (replaced != null)
            {
                foreach (var page in replaced)
                    DestroyTree(page);
            }
            foreach (var (page, pageParameters) in created)
                NavigatedTo(page, pageParameters);
        }

        /// <summary>
        /// Builds the pages (a NavigationPage holds the plain pages after it) and initialises them.
        /// Returns the pages to show (root or modal) and every page made, each with its parameters.
        /// </summary>
        private async Task<(List<Page> Tops, List<(Page, NavigationParameters)> Created)> Build(Window window, List<Segment> segments, INavigationParameters parameters)
        {
            var tops = new List<Page>();
            var created = new List<(Page Page, NavigationParameters Parameters)>();
            NavigationPage open = null;
            try
            {
                foreach (var segment in segments)
                {
                    var segmentParameters = MakeParameters(parameters, segment.Query, NavigationMode.New);
                    var page = CreatePage(segment.Name, window);
                    created.Add((page, segmentParameters));

                    if (page is TabbedPage tabbed)
                    {
                        foreach (var tab in segmentParameters.GetValues<string>("createTab"))
                            await AddTab(window, tabbed, tab, parameters, created);
                        tops.Add(page);
                        open = null;
                    }
                    else if (page is NavigationPage navigationPage)
                    {
                        tops.Add(page);
                        open = navigationPage;
                    }
                    else if (open != null)
                    {
                        await open.PushAsync(page, false);
                    }
                    else
                    {
                        tops.Add(page);
                    }
                }

                foreach (var (page, pageParameters) in created)
                {
                    MvvmHelpers.InvokeViewAndViewModelAction<IInitialize>(page, p => p.Initialize(pageParameters));
                    await MvvmHelpers.InvokeViewAndViewModelActionAsync<IInitializeAsync>(page, p => p.InitializeAsync(pageParameters));
                }
            }
            catch
            {
                foreach (var (page, _) in created)
                    DestroyPage(page);
                throw;
            }
            return (tops, created);
        }

        private async Task AddTab(Window window, TabbedPage tabbed, string tab, INavigationParameters parameters, List<(Page, NavigationParameters)> created)
        {
            var names = tab.Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            Page child = null;
            foreach (var name in Enumerable.Reverse(names))
            {
                var page = CreatePage(name, window);
                created.Add((page, MakeParameters(parameters, null, NavigationMode.New)));
                if (child != null)
                {
                    if (page is not NavigationPage wrapper)
                        throw new NavigationException($"In createTab '{tab}', '{name}' is not a NavigationPage.");
                    await wrapper.PushAsync(child, false);
                    if (!wrapper.IsSet(Page.TitleProperty))
                        wrapper.SetBinding(Page.TitleProperty, new Binding(nameof(Page.Title), source: child));
                    if (!wrapper.IsSet(Page.IconImageSourceProperty))
                        wrapper.SetBinding(Page.IconImageSourceProperty, new Binding(nameof(Page.IconImageSource), source: child));
                }
                child = page;
            }
            if (child != null)
                tabbed.Children.Add(child);
        }

        /// <summary>Builds the page and its page model in a new scope; their navigation service is bound to the page.</summary>
        private Page CreatePage(string name, Window window)
        {
            if (!_registry.TryGet(name, out var registration))
                throw new NavigationException($"No page is registered for navigation as '{name}'.");

            var scope = _scopes.CreateScope();
            try
            {
                var navigation = (PageNavigationService)scope.ServiceProvider.GetRequiredService<INavigationService>();
                var page = (Page)ActivatorUtilities.GetServiceOrCreateInstance(scope.ServiceProvider, registration.View);
                navigation.Page = page;
                navigation.Window = window;
                if (registration.ViewModel != null && !registration.ViewModel.IsInstanceOfType(page.BindingContext))
                    page.BindingContext = ActivatorUtilities.GetServiceOrCreateInstance(scope.ServiceProvider, registration.ViewModel);
                Entries.AddOrUpdate(page, new PageEntry(scope));
                if (page is NavigationPage navigationPage)
                {
                    navigationPage.ChildRemoved += OnPageRemovedOutside;
                }
                return page;
            }
            catch (Exception ex)
            {
                scope.Dispose();
                throw new NavigationException($"Could not build the page '{name}'.", ex);
            }
        }

        private static bool Superseded(int version, List<(Page Page, NavigationParameters)> created)
        {
            if (version == rootVersion)
                return false;
            foreach (var (page, _) in created)
                DestroyPage(page);
            return true;
        }

        // ---------------------------------------------------------------- back

        private async Task GoBackInternal(int count, INavigationParameters parameters)
        {
            var window = FindWindow() ?? throw new NavigationException("There is no window to navigate in.");
            var (removed, revealed) = await PopPages(window, count);
            FinishBack(removed, revealed, parameters);
        }

        private void FinishBack(List<Page> removed, Page revealed, INavigationParameters parameters)
        {
            NavigatedFrom(Descend(removed[0]), parameters, NavigationMode.Back);
            foreach (var page in removed)
                DestroyTree(page);
            NavigatedTo(revealed, MakeParameters(parameters, null, NavigationMode.Back));
        }

        /// <summary>
        /// Removes <paramref name="count"/> pages, starting from this service's page: first from
        /// the top of its NavigationPage (never the root), then a modal page at a time. Returns the
        /// removed pages (top first) and the page now shown.
        /// </summary>
        private async Task<(List<Page> Removed, Page Revealed)> PopPages(Window window, int count)
        {
            var removed = new List<Page>();
            var context = Page ?? GetCurrentPage(window);
            while (count > 0)
            {
                var navigationPage = context as NavigationPage ?? context?.Parent as NavigationPage;
                if (navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1)
                {
                    var stack = navigationPage.Navigation.NavigationStack.ToList();
                    var take = Math.Min(count, stack.Count - 1);
                    var leaving = stack.Skip(stack.Count - take).ToList();
                    foreach (var page in leaving)
                        MarkLeaving(page);
                    foreach (var page in leaving.Take(leaving.Count - 1))
                        navigationPage.Navigation.RemovePage(page);
                    await navigationPage.PopAsync(false);
                    leaving.Reverse();
                    removed.AddRange(leaving);
                    count -= take;
                    context = navigationPage.CurrentPage;
                    continue;
                }

                var top = TopLevel(context);
                var modals = window.Page?.Navigation.ModalStack;
                if (top != null && modals != null && modals.Count > 0 && ReferenceEquals(modals[^1], top))
                {
                    MarkLeaving(top);
                    await window.Page.Navigation.PopModalAsync(false);
                    removed.Add(top);
                    count--;
                    context = GetCurrentPage(window);
                    continue;
                }

                throw new NavigationException("There is no page to go back to.");
            }
            return (removed, context);
        }

        private async Task GoBackToRootInternal(INavigationParameters parameters)
        {
            var window = FindWindow() ?? throw new NavigationException("There is no window to navigate in.");
            var from = GetCurrentPage(window);
            var removed = new List<Page>();

            var modals = window.Page?.Navigation.ModalStack;
            while (modals != null && modals.Count > 0)
            {
                var modal = modals[^1];
                MarkLeaving(modal);
                await window.Page.Navigation.PopModalAsync(false);
                removed.Add(modal);
                modals = window.Page.Navigation.ModalStack;
            }

            var current = GetCurrentPage(window);
            if (current?.Parent is NavigationPage navigationPage && navigationPage.Navigation.NavigationStack.Count > 1)
            {
                var leaving = navigationPage.Navigation.NavigationStack.Skip(1).Reverse().ToList();
                foreach (var page in leaving)
                    MarkLeaving(page);
                await navigationPage.PopToRootAsync(false);
                removed.AddRange(leaving);
            }

            if (removed.Count == 0)
                return;
            NavigatedFrom(from, parameters, NavigationMode.Back);
            foreach (var page in removed)
                DestroyTree(page);
            NavigatedTo(GetCurrentPage(window), MakeParameters(parameters, null, NavigationMode.Back));
        }

        // ---------------------------------------------------------------- pops outside the service

        // Without platform handlers NavigationPage raises neither Popped nor PoppedToRoot, but it
        // does raise ChildRemoved (with NavigationStack already updated) for every page it drops.

        /// <summary>Navigation pages whose new top page is yet to get OnNavigatedTo(Back).</summary>
        private static readonly HashSet<NavigationPage> PendingReturns = new();

        private static void OnPageRemovedOutside(object sender, ElementEventArgs e)
        {
            if (e.Element is not Page page || !IsLeavingOutside(page))
                return;
            var navigationPage = (NavigationPage)sender;
            NavigatedFrom(Descend(page), null, NavigationMode.Back);
            DestroyTree(page);

            // One PopToRootAsync removes several pages: the page left on top is told once, after.
            if (!PendingReturns.Add(navigationPage))
                return;
            void Returned()
            {
                PendingReturns.Remove(navigationPage);
                var top = navigationPage.Navigation.NavigationStack.LastOrDefault();
                if (top != null && Entries.TryGetValue(top, out var entry) && !entry.Leaving && !entry.Destroyed)
                    NavigatedTo(top, MakeParameters(null, null, NavigationMode.Back));
            }
            if (UiDispatcher() is not IDispatcher dispatcher || !dispatcher.Dispatch(Returned))
                Returned();
        }

        internal static void OnModalPoppedOutside(object sender, ModalPoppedEventArgs e)
        {
            if (!IsLeavingOutside(e.Modal))
                return;
            NavigatedFrom(Descend(e.Modal), null, NavigationMode.Back);
            DestroyTree(e.Modal);
            var window = (sender as Application)?.Windows.FirstOrDefault(w => w.Page != null);
            if (window != null)
                NavigatedTo(GetCurrentPage(window), MakeParameters(null, null, NavigationMode.Back));
        }

        /// <summary>A page built by navigation that the service is not removing itself.</summary>
        private static bool IsLeavingOutside(Page page) =>
            page != null && Entries.TryGetValue(page, out var entry) && !entry.Leaving && !entry.Destroyed;

        // ---------------------------------------------------------------- helpers

        private sealed class PageEntry
        {
            public PageEntry(IServiceScope scope) => Scope = scope;

            public IServiceScope Scope { get; }
            public bool Leaving { get; set; }
            public bool Destroyed { get; set; }
        }

        /// <summary>The pages built by navigation.</summary>
        private static readonly ConditionalWeakTable<Page, PageEntry> Entries = new();

        private static void MarkLeaving(Page page)
        {
            if (page == null)
                return;
            if (Entries.TryGetValue(page, out var entry))
                entry.Leaving = true;
            foreach (var child in Children(page))
                MarkLeaving(child);
        }

        private static IEnumerable<Page> Children(Page page) => page switch
        {
            NavigationPage navigationPage => navigationPage.Navigation.NavigationStack.Reverse().ToList(),
            MultiPage<Page> multiPage => multiPage.Children.ToList(),
            FlyoutPage flyoutPage => new[] { flyoutPage.Detail, flyoutPage.Flyout }.Where(p => p != null).ToList(),
            _ => Array.Empty<Page>(),
        };

        /// <summary>IDestructible.Destroy on the page's children, then on the page and its page model.</summary>
        private static void DestroyTree(Page page)
        {
            if (page == null)
                return;
            foreach (var child in Children(page))
                DestroyTree(child);
            DestroyPage(page);
        }

        private static void DestroyPage(Page page)
        {
            if (!Entries.TryGetValue(page, out var entry) || entry.Destroyed)
                return;
            entry.Destroyed = true;
            if (page is NavigationPage navigationPage)
            {
                navigationPage.ChildRemoved -= OnPageRemovedOutside;
            }
            try
            {
                MvvmHelpers.InvokeViewAndViewModelAction<IDestructible>(page, d => d.Destroy());
            }
            finally
            {
                entry.Scope.Dispose();
            }
        }

        private static void NavigatedFrom(Page page, INavigationParameters parameters, NavigationMode mode)
        {
            if (page == null)
                return;
            var pageParameters = MakeParameters(parameters, null, mode);
            MvvmHelpers.InvokeViewAndViewModelAction<INavigationAware>(page, a => a.OnNavigatedFrom(pageParameters));
        }

        private static void NavigatedTo(Page page, NavigationParameters parameters)
        {
            if (page != null)
                MvvmHelpers.InvokeViewAndViewModelAction<INavigationAware>(page, a => a.OnNavigatedTo(parameters));
        }

        /// <summary>A fresh copy of the caller's parameters plus a segment's query, carrying the mode.</summary>
        private static NavigationParameters MakeParameters(INavigationParameters parameters, string query, NavigationMode mode)
        {
            var result = new NavigationParameters(query) { Mode = mode };
            if (parameters != null)
            {
                foreach (var pair in parameters)
                    result.Add(pair.Key, pair.Value);
            }
            return result;
        }

        private Window FindWindow() =>
            Page?.Window ?? Window ?? Application.Current?.Windows.FirstOrDefault();

        /// <summary>The outermost page holding <paramref name="page"/> (what the window or the modal stack holds).</summary>
        private static Page TopLevel(Page page)
        {
            while (page?.Parent is Page parent)
                page = parent;
            return page;
        }

        private static Page Descend(Page page) => page switch
        {
            NavigationPage { CurrentPage: not null } navigationPage => Descend(navigationPage.CurrentPage),
            MultiPage<Page> { CurrentPage: not null } multiPage => Descend(multiPage.CurrentPage),
            FlyoutPage { Detail: not null } flyoutPage => Descend(flyoutPage.Detail),
            _ => page,
        };

        /// <summary>The page the user sees: the top modal page, else the root, down through navigation and tabbed pages.</summary>
        internal static Page GetCurrentPage(Window window)
        {
            var root = window?.Page;
            if (root == null)
                return null;
            var modals = root.Navigation.ModalStack;
            return Descend(modals.Count > 0 ? modals[^1] : root);
        }
    }
}
