// Stand-in for the phone: the text screen with touch. It reads commands (tap, type, pick, back,
// tab, answer, refresh, link, network, wait, quit), acts on the app's window as a finger would, runs the
// queued work until the app is idle and prints the screen (see ScreenPrint.cs).
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Input;

namespace IxdaLix.Stubs.Device;

public sealed partial class Screen
{
    /// <summary>No work and no HTTP for this long: the app is idle.</summary>
    static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(200);
    /// <summary>The same while an async void method or an async command still runs (its Task.Delay).</summary>
    static readonly TimeSpan QuietWhileAwaiting = TimeSpan.FromMilliseconds(1000);
    /// <summary>A hung await does not hang the screen longer than this.</summary>
    static readonly TimeSpan Cap = TimeSpan.FromSeconds(15);

    const string Help = "commands: tap N | type N TEXT | pick N VALUE | back | tab N | answer TEXT | refresh [N] | link URL | network on|off | wait S | quit";

    readonly Phone _phone;
    readonly WebPages _web;
    readonly List<Dialog> _dialogs = new();
    readonly List<Task> _awaited = new();
    Window _window;
    UiTicker _ticker;

    internal Screen(Phone phone)
    {
        _phone = phone;
        _web = new WebPages(this);
    }

    /// <summary>The app's address rewrite for web views (null: addresses are requested as they are).</summary>
    public Func<string, string> RewriteUrl { get; set; }

    /// <summary>The window shown; null until <see cref="Attach"/>.</summary>
    public Window Window => _window;

    /// <summary>
    /// Shows this window (null: the first window of Application.Current) and gives the app and the
    /// window handlers over the app's services, as the phone's renderer would, so animations run
    /// (Handlers.cs).
    /// </summary>
    public void Attach(Window window, IServiceProvider services)
    {
        _window = window ?? Application.Current?.Windows.FirstOrDefault();
        _ticker = new UiTicker(_phone.Dispatcher);
        var context = PhoneHandler.CreateContext(services, _ticker);
        _window.Parent.Handler = new PhoneHandler(context);
        _window.Handler = new WindowHandler(context);
    }

    /// <summary>Runs queued work until the app is idle, then returns the printed screen.</summary>
    public string Render()
    {
        CheckThread();
        var sb = new StringBuilder();
        if (!RunUntilIdle()) sb.AppendLine($"! the app was still busy after {Cap.TotalSeconds:0} s");
        sb.Append(Print());
        return sb.ToString();
    }

    /// <summary>Runs one command line, waits until the app is idle and returns the printed screen.</summary>
    public string Execute(string commandLine)
    {
        CheckThread();
        if (!_printed)
        {
            // Numbers refer to a printed screen; the log lines stay for this command's output.
            var logShown = _logShown;
            Render();
            _logShown = logShown;
        }
        string message;
        try
        {
            message = Run(commandLine?.Trim() ?? "");
        }
        catch (Exception e)
        {
            _phone.Record("error: " + Phone.Describe(e));
            message = null;
        }
        var screen = Render();
        return message == null ? screen : "! " + message + Environment.NewLine + screen;
    }

    /// <summary>Prints the first screen, then runs one command a line until `quit` or the end of input.</summary>
    public void Run(TextReader input, TextWriter output)
    {
        output.Write(Render());
        output.Flush();
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line is "quit" or "exit") break;
            output.WriteLine("> " + line);
            output.Write(Execute(line));
            output.Flush();
        }
    }

    /// <summary>The number of the first element on the last printed screen whose line contains the text; -1 if none.</summary>
    public int Find(string text)
    {
        var row = _rows.FirstOrDefault(r => r.Text.Contains(text, StringComparison.OrdinalIgnoreCase));
        return row?.Number ?? -1;
    }

    /// <summary>
    /// Shows an alert or action sheet on top of the screen until `answer` picks one of the buttons;
    /// completes with that button's text. The shape the navigation stand-in's dialog hook takes.
    /// </summary>
    public Task<string> ShowDialogAsync(Page page, string title, string message, string[] buttons)
    {
        var shown = buttons?.Where(b => !string.IsNullOrEmpty(b)).ToArray() ?? [];
        var dialog = new Dialog(title, message, shown.Length > 0 ? shown : ["OK"]);
        lock (_dialogs) _dialogs.Add(dialog);
        return dialog.Answer.Task;
    }

    /// <summary>Lets timers and background work run this long while pumping, then until idle.</summary>
    public void Wait(double seconds)
    {
        CheckThread();
        var until = DateTime.UtcNow + TimeSpan.FromSeconds(seconds);
        while (DateTime.UtcNow < until)
        {
            while (DateTime.UtcNow < until && _phone.Dispatcher.RunOne()) { }
            var left = until - DateTime.UtcNow;
            if (left > TimeSpan.Zero) _phone.Dispatcher.WaitForWork(left < TimeSpan.FromMilliseconds(20) ? left : TimeSpan.FromMilliseconds(20));
        }
        RunUntilIdle();
    }

    /// <summary>
    /// Runs queued work until nothing was queued, no HTTP request was open and no animation ran for a
    /// short while (longer while an async void method or async command is still running, unless a
    /// dialog waits for an answer), and web views have loaded their addresses. False if the cap was reached.
    /// </summary>
    public bool RunUntilIdle()
    {
        CheckThread();
        var dispatcher = _phone.Dispatcher;
        if (SynchronizationContext.Current != _phone.Context) SynchronizationContext.SetSynchronizationContext(_phone.Context);
        var clock = System.Diagnostics.Stopwatch.StartNew();
        var last = TimeSpan.Zero;
        while (clock.Elapsed < Cap)
        {
            if (dispatcher.RunOne())
            {
                last = clock.Elapsed;
                continue;
            }
            if (Phone.HttpActive > 0 || _web.Busy || _ticker?.IsRunning == true) last = clock.Elapsed;
            var quiet = AppAwaiting() && !DialogOpen ? QuietWhileAwaiting : Quiet;
            if (clock.Elapsed - last >= quiet)
            {
                if (!StartWebLoads()) return true;
                last = clock.Elapsed;
                continue;
            }
            dispatcher.WaitForWork(TimeSpan.FromMilliseconds(10));
        }
        return false;
    }

    bool AppAwaiting()
    {
        _awaited.RemoveAll(t => t.IsCompleted);
        return _awaited.Count > 0 || _phone.Context.Operations > 0;
    }

    /// <summary>Keeps pumping while an async command (one with an ExecutionTask, as CommunityToolkit.Mvvm's) runs.</summary>
    void Awaited(ICommand command)
    {
        if (command?.GetType().GetProperty("ExecutionTask")?.GetValue(command) is Task { IsCompleted: false } task)
            _awaited.Add(task);
    }

    bool DialogOpen
    {
        get { lock (_dialogs) return _dialogs.Count > 0; }
    }

    Dialog TopDialog
    {
        get { lock (_dialogs) return _dialogs.LastOrDefault(); }
    }

    internal void Record(string entry) => _phone.Record(entry);

    void CheckThread()
    {
        if (_phone.Dispatcher.IsDispatchRequired)
            throw new InvalidOperationException("The screen runs on the thread that called Phone.Install().");
    }

    // ---- commands ----

    string Run(string line)
    {
        if (line.Length == 0) return null;
        var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var verb = parts[0].ToLowerInvariant();
        var rest = parts.Length > 1 ? parts[1].Trim() : "";
        switch (verb)
        {
            case "help": return Help;
            case "quit": case "exit": return null;
            case "answer": return Answer(rest);
            case "wait":
                if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0)
                    return "wait needs a number of seconds";
                Wait(seconds);
                return null;
            case "link":
                if (!Uri.TryCreate(rest, UriKind.Absolute, out var uri)) return "link needs an absolute address";
                if (Application.Current == null) return "no app is running";
                // The link comes from another app (a message, the browser): the app goes to the
                // background, gets the link and comes back to the front.
                var linked = _window as IWindow;
                linked?.Stopped();
                Application.Current.SendOnAppLinkRequestReceived(uri);
                linked?.Resumed();
                return null;
            case "network":
                // As airplane mode does: the phone's network state changes and the app is told.
                if (rest is not ("on" or "off")) return "network needs on or off";
                _phone.SetNetworkAccess(rest == "on" ? NetworkAccess.Internet : NetworkAccess.None);
                return null;
        }
        if (_window == null) return "no window is attached";
        if (DialogOpen) return "a dialog is open: answer it first";
        switch (verb)
        {
            case "back": return Back();
            case "tab": return Tab(rest);
            case "refresh":
                if (rest.Length == 0)
                {
                    var first = _rows.FirstOrDefault(r => r.Target is RefreshView);
                    return first == null ? "no pull-to-refresh on this screen" : Refresh(first);
                }
                return WithRow(rest, Refresh);
            case "tap": return WithRow(rest, Tap);
            case "type":
            {
                var args = rest.Split(' ', 2);
                return WithRow(args[0], row => Type(row, args.Length > 1 ? args[1] : ""));
            }
            case "pick":
            {
                var args = rest.Split(' ', 2);
                if (args.Length < 2) return "pick needs a number and a value";
                return WithRow(args[0], row => Pick(row, args[1].Trim()));
            }
            default: return $"unknown command '{verb}'; {Help}";
        }
    }

    string WithRow(string number, Func<Row, string> action)
    {
        if (!int.TryParse(number, out var n)) return $"'{number}' is not a number";
        var row = _rows.FirstOrDefault(r => r.Number == n);
        return row == null ? $"no element {n} on the screen" : action(row);
    }

    string Tap(Row row)
    {
        for (var r = row; r != null; r = r.Parent)
            if (r.Tap != null) return r.Tap();
        return row.Target is InputView ? $"type {row.Number} TEXT to type here"
            : row.Target is Picker or DatePicker or TimePicker || IsDateView(row.Target) ? $"pick {row.Number} VALUE to choose"
            : "nothing to tap there";
    }

    string Click(Button button)
    {
        if (!button.IsEnabled) return "the button is disabled";
        button.SendClicked();
        Awaited(button.Command);
        return null;
    }

    string Click(ImageButton button)
    {
        if (!button.IsEnabled) return "the button is disabled";
        button.SendClicked();
        Awaited(button.Command);
        return null;
    }

    static readonly MethodInfo s_sendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

    string Tapped(View view, IEnumerable<IGestureRecognizer> recognizers)
    {
        if (!view.IsEnabled) return "it is disabled";
        foreach (var tap in recognizers.OfType<TapGestureRecognizer>().ToList())
        {
            s_sendTapped.Invoke(tap, [view, null]);
            Awaited(tap.Command);
        }
        return null;
    }

    string Toggle(View view)
    {
        if (!view.IsEnabled) return "it is disabled";
        switch (view)
        {
            case Switch s: s.IsToggled = !s.IsToggled; break;
            case CheckBox c: c.IsChecked = !c.IsChecked; break;
            case RadioButton r: r.IsChecked = true; break;
        }
        return null;
    }

    string Select(ItemsView view, object item)
    {
        switch (view)
        {
            case SelectableItemsView list when list.SelectionMode == SelectionMode.Single:
                if (Equals(list.SelectedItem, item)) return "already selected";
                list.SelectedItem = item;
                Awaited(list.SelectionChangedCommand);
                return null;
            case SelectableItemsView list when list.SelectionMode == SelectionMode.Multiple:
                if (list.SelectedItems.Contains(item)) list.SelectedItems.Remove(item);
                else list.SelectedItems.Add(item);
                Awaited(list.SelectionChangedCommand);
                return null;
            case CarouselView carousel:
                carousel.CurrentItem = item;
                return null;
            default:
                return "the items of this list cannot be selected";
        }
    }

    string TapRow(ListView list, int group, int index, Cell cell)
    {
        if (!list.IsEnabled || !cell.IsEnabled) return "it is disabled";
        list.NotifyRowTapped(group, index, cell);
        return null;
    }

    string Type(Row row, string text)
    {
        if (row.Target is not InputView input) return $"element {row.Number} is not a text field";
        if (!input.IsEnabled || input.IsReadOnly) return "the field is read-only";
        ((IView)input).IsFocused = true;
        input.Text = text;
        switch (input)
        {
            case Entry entry: entry.SendCompleted(); break;
            case Editor editor: editor.SendCompleted(); break;
            case SearchBar search:
                search.OnSearchButtonPressed();
                Awaited(search.SearchCommand);
                break;
        }
        ((IView)input).IsFocused = false;
        return null;
    }

    string Pick(Row row, string value)
    {
        switch (row.Target)
        {
            case Picker picker:
            {
                if (!picker.IsEnabled) return "the picker is disabled";
                var items = picker.Items;
                var index = items.ToList().FindIndex(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase));
                if (index < 0 && int.TryParse(value, out var n) && n >= 1 && n <= items.Count) index = n - 1;
                if (index < 0)
                {
                    var partial = items.Select((s, i) => (s, i)).Where(x => x.s?.Contains(value, StringComparison.OrdinalIgnoreCase) == true).ToList();
                    if (partial.Count == 1) index = partial[0].i;
                }
                if (index < 0) return $"no option '{value}'; options: {string.Join(" | ", items)}";
                picker.SelectedIndex = index;
                return null;
            }
            case DatePicker datePicker:
                if (!DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                    return "a date is written yyyy-MM-dd";
                ((IView)datePicker).IsFocused = true;
                datePicker.Date = date;
                ((IView)datePicker).IsFocused = false;
                return null;
            case TimePicker timePicker:
                if (!TimeSpan.TryParseExact(value, @"hh\:mm", CultureInfo.InvariantCulture, out var time))
                    return "a time is written HH:mm";
                ((IView)timePicker).IsFocused = true;
                timePicker.Time = time;
                ((IView)timePicker).IsFocused = false;
                return null;
            case View view when IsDateView(view):
            {
                string[] formats = ["yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-ddTHH:mm"];
                if (!DateTime.TryParseExact(value, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var when))
                    return "a date is written yyyy-MM-dd or yyyy-MM-dd HH:mm";
                view.GetType().GetProperty("Date")!.SetValue(view, when);
                // The native picker closing: custom pickers expose it as a public OnDateUnfocused().
                view.GetType().GetMethod("OnDateUnfocused", System.Type.EmptyTypes)?.Invoke(view, null);
                return null;
            }
            default:
                return $"element {row.Number} is not a picker";
        }
    }

    static bool IsDateView(object target) =>
        target is View and not DatePicker
        && target.GetType().GetProperty("Date")?.PropertyType is { } t && (t == typeof(DateTime) || t == typeof(DateTime?));

    string Refresh(Row row)
    {
        var r = row;
        while (r != null && r.Target is not RefreshView) r = r.Parent;
        if (r?.Target is not RefreshView view) return $"element {row.Number} is not in a pull-to-refresh";
        if (view.IsRefreshing) return "already refreshing";
        if (!view.IsEnabled || !view.IsRefreshEnabled) return "pull to refresh is disabled";
        view.IsRefreshing = true;
        Awaited(view.Command);
        return null;
    }

    string Answer(string text)
    {
        var dialog = TopDialog;
        if (dialog == null) return "no dialog is open";
        var button = dialog.Buttons.FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase));
        if (button == null && int.TryParse(text, out var n) && n >= 1 && n <= dialog.Buttons.Length) button = dialog.Buttons[n - 1];
        if (button == null) return $"the dialog has no button '{text}'";
        lock (_dialogs) _dialogs.Remove(dialog);
        dialog.Answer.TrySetResult(button);
        return null;
    }

    string Back()
    {
        var modal = _window.Page?.Navigation.ModalStack.LastOrDefault();
        if (modal != null)
        {
            if (!modal.SendBackButtonPressed()) _ = _window.Page.Navigation.PopModalAsync();
            return null;
        }
        if (_window.Page == null || !_window.Page.SendBackButtonPressed())
            return "back: nothing to go back to (the phone would leave the app)";
        return null;
    }

    string Tab(string number)
    {
        var tabs = Tabs();
        if (tabs == null) return "there are no tabs";
        if (_window.Page.Navigation.ModalStack.Count > 0) return "a modal page covers the tabs: go back first";
        if (!int.TryParse(number, out var n) || n < 1 || n > tabs.Children.Count)
            return $"tabs are numbered 1 to {tabs.Children.Count}";
        tabs.CurrentPage = tabs.Children[n - 1];
        return null;
    }

    sealed class Dialog(string title, string message, string[] buttons)
    {
        public string Title { get; } = title;
        public string Message { get; } = message;
        public string[] Buttons { get; } = buttons;
        public TaskCompletionSource<string> Answer { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }
}
