// Stand-in for the phone: the browser engine behind a WebView. It requests the address through the
// app's rewrite without following redirects, raises Navigating for each hop with the original-form
// address (a handler may cancel), then Navigated; the final page's title and links are kept so the
// screen can show them and follow a link on `tap`.
using System.Net;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace IxdaLix.Stubs.Device;

/// <summary>What one WebView shows.</summary>
public sealed class WebState
{
    internal string SourceKey;
    internal int Generation;
    public string Address { get; internal set; }
    public string Status { get; internal set; }
    public string Title { get; internal set; }
    /// <summary>The start of the page's visible text.</summary>
    public string Text { get; internal set; }
    public List<KeyValuePair<string, string>> Links { get; } = new();   // text -> absolute href
}

sealed class WebPages(Screen screen)
{
    readonly HttpClient _http = new(new SocketsHttpHandler
    {
        AllowAutoRedirect = false,
        UseCookies = true,
        CookieContainer = new CookieContainer()
    }) { Timeout = TimeSpan.FromSeconds(30) };
    readonly ConditionalWeakTable<WebView, WebState> _states = new();
    int _busy;

    /// <summary>Loads in progress.</summary>
    public bool Busy => Volatile.Read(ref _busy) > 0;

    public WebState Get(WebView view) => _states.GetValue(view, Attach);

    static WebState Attach(WebView view)
    {
        // No script engine: scripts complete at once with no result.
        ((IWebViewController)view).EvaluateJavaScriptRequested += _ => Task.FromResult<string>(null);
        return new WebState();
    }

    /// <summary>Starts a load when the view's address changed since it was last seen; true if one started.</summary>
    public bool Check(WebView view)
    {
        var state = Get(view);
        switch (view.Source)
        {
            case UrlWebViewSource url:
                if (url.Url == state.SourceKey) return false;
                state.SourceKey = url.Url;
                if (string.IsNullOrWhiteSpace(url.Url)) return false;
                _ = LoadAsync(view, state, url.Url);
                return true;
            case HtmlWebViewSource html:
                var key = "html:" + html.Html?.GetHashCode();
                if (key == state.SourceKey) return false;
                state.SourceKey = key;
                state.Generation++;
                state.Address = html.BaseUrl ?? "(html)";
                state.Status = "html";
                Read(state, html.Html ?? "", html.BaseUrl);
                return false;
            default:
                return false;
        }
    }

    public void Follow(WebView view, string href) => _ = LoadAsync(view, Get(view), href);

    async Task LoadAsync(WebView view, WebState state, string address)
    {
        var generation = ++state.Generation;
        Interlocked.Increment(ref _busy);
        try
        {
            state.Address = address;
            state.Status = "loading";
            state.Title = null;
            state.Text = null;
            state.Links.Clear();
            var controller = (IWebViewController)view;
            for (var hop = 0; hop < 20; hop++)
            {
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, view.Source, address);
                controller.SendNavigating(navigating);
                state.Address = address;
                if (navigating.Cancel)
                {
                    state.Status = "cancelled by the app";
                    return;
                }
                HttpResponseMessage response;
                string body;
                try
                {
                    if (!Uri.TryCreate(address, UriKind.Absolute, out var uri) || uri.Scheme is not ("http" or "https"))
                        throw new InvalidOperationException("the phone cannot open this address");
                    var target = screen.RewriteUrl?.Invoke(address) ?? address;
                    response = await _http.GetAsync(target);
                    body = await response.Content.ReadAsStringAsync();
                }
                catch (Exception e)
                {
                    if (generation != state.Generation) return;
                    state.Status = "failed: " + e.Message;
                    controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, view.Source, address, WebNavigationResult.Failure));
                    return;
                }
                if (generation != state.Generation) return;
                var location = response.Headers.Location;
                if ((int)response.StatusCode is >= 300 and < 400 && location != null)
                {
                    address = Resolve(address, location.OriginalString) ?? location.ToString();
                    continue;
                }
                var type = response.Content.Headers.ContentType?.MediaType;
                state.Status = $"{(int)response.StatusCode} {type}".Trim();
                if (type == "text/html") Read(state, body, address);
                controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, view.Source, address,
                    response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure));
                return;
            }
            state.Status = "failed: too many redirects";
        }
        catch (Exception e)
        {
            // Thrown by the app's Navigating/Navigated handlers.
            state.Status = "failed";
            screen.Record("error: " + Phone.Describe(e));
        }
        finally
        {
            Interlocked.Decrement(ref _busy);
        }
    }

    static readonly Regex s_title = new(@"<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    static readonly Regex s_link = new(@"<a\s[^>]*?href\s*=\s*[""']([^""']*)[""'][^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    static readonly Regex s_tag = new(@"<[^>]+>");
    static readonly Regex s_hidden = new(@"<(head|script|style)[^>]*>.*?</\1>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    static readonly Regex s_space = new(@"\s+");

    static string Text(string html) => s_space.Replace(WebUtility.HtmlDecode(s_tag.Replace(html, " ")), " ").Trim();

    static readonly Regex s_scheme = new(@"^[a-zA-Z][a-zA-Z0-9+.-]*:");

    /// <summary>An href or Location against the page's address ("/x" is relative, also on Unix).</summary>
    static string Resolve(string baseAddress, string href)
    {
        if (s_scheme.IsMatch(href)) return href;
        if (baseAddress == null || !Uri.TryCreate(baseAddress, UriKind.Absolute, out var b)) return null;
        return Uri.TryCreate(b, href, out var absolute) ? absolute.ToString() : null;
    }

    static void Read(WebState state, string html, string baseAddress)
    {
        state.Links.Clear();
        var title = s_title.Match(html);
        state.Title = title.Success ? Text(title.Groups[1].Value) : null;
        var visible = Text(s_hidden.Replace(html, " "));
        state.Text = visible.Length > 160 ? visible[..160] + " ..." : visible;
        foreach (Match m in s_link.Matches(html))
        {
            var href = WebUtility.HtmlDecode(m.Groups[1].Value.Trim());
            if (href.Length == 0 || href.StartsWith('#') || href.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
                continue;
            var absolute = Resolve(baseAddress, href);
            if (absolute == null) continue;
            var text = Text(m.Groups[2].Value);
            state.Links.Add(new(text.Length > 0 ? text : absolute, absolute));
        }
    }
}
