// Stand-in for the phone: what the text screen prints. The navigation stack (tabs, pushed and modal
// pages) and the top page's visible elements, numbered, list items realised through their templates,
// then an open dialog on top.
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Maui.Controls.Internals;

namespace IxdaLix.Stubs.Device;

public sealed partial class Screen
{
    List<Row> _rows = new();
    bool _printed;
    int _logShown;
    readonly ConditionalWeakTable<Element, List<Realized>> _realized = new();

    sealed class Row
    {
        public int Number;
        public int Depth;
        public string Text;
        public Row Parent;
        public object Target;
        public Func<string> Tap;
    }

    sealed class Realized
    {
        public object Item;
        public DataTemplate Template;
        public View View;
        public bool Used;
    }

    string Print()
    {
        var sb = new StringBuilder();
        lock (_phone.Log)
        {
            for (; _logShown < _phone.Log.Count; _logShown++) sb.AppendLine("* " + _phone.Log[_logShown]);
        }
        _rows = new List<Row>();
        _printed = true;
        var root = _window?.Page;
        if (root == null)
        {
            sb.AppendLine("(no window)");
            return sb.ToString();
        }
        var tabs = Tabs();
        if (tabs != null)
        {
            sb.Append("tabs:");
            for (var i = 0; i < tabs.Children.Count; i++)
            {
                var tab = tabs.Children[i];
                var shown = tab is NavigationPage nav ? nav.RootPage ?? tab : tab;
                var title = string.IsNullOrEmpty(tab.Title) ? shown.Title : tab.Title;
                sb.Append($" [{i + 1}{(tab == tabs.CurrentPage ? "*" : "")} {shown.GetType().Name}{Quoted(title)}]");
            }
            sb.AppendLine();
        }
        sb.AppendLine("stack: " + Chain(root));
        var modals = root.Navigation.ModalStack;
        if (modals.Count > 0) sb.AppendLine("modal: " + string.Join(" | ", modals.Select(Chain)));
        var top = Shown(modals.Count > 0 ? modals[^1] : root);
        sb.AppendLine($"page: {top.GetType().Name}{Quoted(top.Title)}");
        foreach (var item in top.ToolbarItems)
        {
            var captured = item;
            Add(0, null, $"[{item.Text}] (toolbar)", item, () =>
            {
                if (!captured.IsEnabled) return "it is disabled";
                ((IMenuItemController)captured).Activate();
                Awaited(captured.Command);
                return null;
            });
        }
        Walk(top, 0, null);
        foreach (var row in _rows)
            sb.AppendLine($"{row.Number,3}. {new string(' ', 2 * row.Depth)}{row.Text}");
        var dialog = TopDialog;
        if (dialog != null)
        {
            sb.AppendLine($"dialog:{Quoted(dialog.Title)} {OneLine(dialog.Message)}".TrimEnd());
            sb.AppendLine("  answer: " + string.Join(" ", dialog.Buttons.Select((b, i) => $"[{i + 1} {b}]")));
        }
        return sb.ToString();
    }

    TabbedPage Tabs()
    {
        for (var page = _window?.Page; page != null;)
        {
            switch (page)
            {
                case TabbedPage tabs: return tabs;
                case NavigationPage nav: page = nav.CurrentPage; break;
                case FlyoutPage flyout: page = flyout.Detail; break;
                default: return null;
            }
        }
        return null;
    }

    static string Chain(Page page) => page switch
    {
        TabbedPage tabs => $"{tabs.GetType().Name} > {(tabs.CurrentPage == null ? "?" : Chain(tabs.CurrentPage))}",
        NavigationPage nav => $"{nav.GetType().Name} > " + string.Join(" > ", nav.Navigation.NavigationStack.Select(Chain)),
        FlyoutPage flyout => $"{flyout.GetType().Name} > {(flyout.Detail == null ? "?" : Chain(flyout.Detail))}",
        _ => page.GetType().Name
    };

    static Page Shown(Page page) => page switch
    {
        TabbedPage { CurrentPage: not null } tabs => Shown(tabs.CurrentPage),
        NavigationPage { CurrentPage: not null } nav => Shown(nav.CurrentPage),
        FlyoutPage { Detail: not null } flyout => Shown(flyout.Detail),
        _ => page
    };

    static string Quoted(string text) => string.IsNullOrEmpty(text) ? "" : $" \"{OneLine(text)}\"";

    static IEnumerable<Element> OpenPickers(Element element) =>
        element is Picker { IsOpen: true } or DatePicker { IsOpen: true } or TimePicker { IsOpen: true }
            ? new[] { element }
            : ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().SelectMany(OpenPickers);

    /// <summary>Not seen on a phone: hidden, or fully transparent.</summary>
    static bool Hidden(Element element) => element is VisualElement { IsVisible: false } or VisualElement { Opacity: <= 0 };

    static string OneLine(string text) => Regex.Replace(text ?? "", @"\s*\r?\n\s*", " / ").Trim();

    Row Add(int depth, Row parent, string text, object target, Func<string> tap = null)
    {
        var row = new Row { Number = _rows.Count + 1, Depth = depth, Text = text, Parent = parent, Target = target, Tap = tap };
        _rows.Add(row);
        return row;
    }

    void Walk(Element element, int depth, Row parent)
    {
        if (Hidden(element))
        {
            // A picker the app opens shows its choices over the page, as the phone's picker dialog
            // does, even where the picker itself is hidden.
            foreach (var open in OpenPickers(element)) WalkVisible(open, depth, parent);
            return;
        }
        try
        {
            WalkVisible(element, depth, parent);
        }
        catch (Exception e)
        {
            Add(depth, parent, $"! {element.GetType().Name} could not be shown: {Phone.Describe(e)}", element);
        }
    }

    void WalkVisible(Element element, int depth, Row parent)
    {
        var view = element as View;
        var taps = view?.GestureRecognizers.OfType<TapGestureRecognizer>().Any() == true;
        Func<string> tap = taps ? () => Tapped(view, view.GestureRecognizers) : null;
        switch (element)
        {
            case Label label:
            {
                var text = LabelText(label);
                if (string.IsNullOrWhiteSpace(text) && !taps) return;
                var row = Add(depth, parent, taps ? $"[{text}]" : text, label, tap);
                foreach (var span in label.FormattedText?.Spans ?? (IList<Span>)Array.Empty<Span>())
                {
                    if (!span.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) continue;
                    var s = span;
                    Add(depth + 1, row, $"[{OneLine(span.Text)}]", span, () => Tapped(label, s.GestureRecognizers));
                }
                return;
            }
            case Button button:
            {
                var text = !string.IsNullOrEmpty(button.Text) ? OneLine(button.Text)
                    : button.ImageSource != null ? "image " + ImageName(button.ImageSource) : "button";
                Add(depth, parent, $"[{text}]{Disabled(button)}", button, () => Click(button));
                return;
            }
            case ImageButton imageButton:
                Add(depth, parent, $"[image {ImageName(imageButton.Source)}]{Disabled(imageButton)}", imageButton, () => Click(imageButton));
                return;
            case InputView input when input is Entry or Editor or SearchBar:
            {
                var text = input is Entry { IsPassword: true } && !string.IsNullOrEmpty(input.Text) ? new string('*', input.Text.Length) : OneLine(input.Text);
                Add(depth, parent, $"{{{input.Placeholder}}}={text}{Disabled(input)}", input, tap);
                return;
            }
            case Switch toggle:
                Add(depth, parent, $"<switch {(toggle.IsToggled ? "on" : "off")}>{Disabled(toggle)}", toggle, () => Toggle(toggle));
                return;
            case CheckBox check:
                Add(depth, parent, $"<checkbox {(check.IsChecked ? "on" : "off")}>{Disabled(check)}", check, () => Toggle(check));
                return;
            case RadioButton radio:
                var radioRow = Add(depth, parent, $"<radio {(radio.IsChecked ? "on" : "off")}> {OneLine(radio.Content as string)}".TrimEnd(), radio, () => Toggle(radio));
                if (radio.Content is View radioContent) Walk(radioContent, depth + 1, radioRow);
                return;
            case Picker picker:
            {
                var items = picker.Items;
                var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? items[picker.SelectedIndex] : "";
                var options = string.Join(" | ", items);
                if (options.Length > 300) options = options[..300] + " ...";
                Add(depth, parent, $"<picker {picker.Title}>={selected} (options: {options}){Disabled(picker)}", picker, tap);
                return;
            }
            case DatePicker datePicker:
                Add(depth, parent, $"<date>={datePicker.Date:yyyy-MM-dd}{Disabled(datePicker)}", datePicker, tap);
                return;
            case TimePicker timePicker:
                Add(depth, parent, $"<time>={(timePicker.Time is { } t ? t.ToString(@"hh\:mm") : "")}{Disabled(timePicker)}", timePicker, tap);
                return;
            case WebView web:
            {
                var state = _web.Get(web);
                var row = Add(depth, parent, $"<web> {state.Address} ({state.Status}){Quoted(state.Title)}", web, tap);
                if (!string.IsNullOrEmpty(state.Text)) Add(depth + 1, row, "page text: " + state.Text, web);
                foreach (var link in state.Links)
                {
                    var href = link.Value;
                    Add(depth + 1, row, $"[{link.Key}] -> {href}", web, () => { _web.Follow(web, href); return null; });
                }
                return;
            }
            case Image image:
                if (image.Source == null) return;
                Add(depth, parent, taps ? $"[image {ImageName(image.Source)}]" : $"<image {ImageName(image.Source)}>", image, tap);
                return;
            case ActivityIndicator busy:
                if (busy.IsRunning) Add(depth, parent, "<busy>", busy);
                return;
            case ListView list:
                WalkListView(list, depth, parent);
                return;
            case ItemsView items:
                WalkItemsView(items, depth, parent);
                return;
            case RefreshView refresh:
            {
                var row = Add(depth, parent, $"<refresh {(refresh.IsRefreshing ? "on" : "off")}>", refresh);
                if (refresh.Content != null) Walk(refresh.Content, depth + 1, row);
                return;
            }
            case MenuItem:
                return;
        }
        if (view != null && IsDateView(view))
        {
            var date = view.GetType().GetProperty("Date")!.GetValue(view) as DateTime?;
            Add(depth, parent, $"<date>={date:yyyy-MM-dd HH:mm}{Disabled(view)}", view, tap);
            return;
        }
        if (taps)
        {
            var summary = Summary(view);
            parent = Add(depth, parent, $"[tap]{(summary.Length > 0 ? " " + summary : "")}{Disabled(view)}", view, tap);
            depth++;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>().ToList())
            Walk(child, depth, parent);
    }

    static string Disabled(VisualElement element) => element.IsEnabled ? "" : " (disabled)";

    static string LabelText(Label label)
    {
        var text = label.FormattedText != null
            ? string.Concat(label.FormattedText.Spans.Select(s => s.Text))
            : label.Text;
        if (label.TextType == TextType.Html && text != null) text = Regex.Replace(text, "<[^>]+>", " ");
        return OneLine(text);
    }

    static string ImageName(ImageSource source) => source switch
    {
        FileImageSource file => file.File,
        UriImageSource uri => uri.Uri?.Segments.LastOrDefault() ?? uri.Uri?.ToString(),
        FontImageSource font => "glyph " + font.Glyph,
        null => "",
        _ => source.GetType().Name
    };

    /// <summary>The texts inside a view, short, to name a tappable area that has no text of its own.</summary>
    static string Summary(Element element)
    {
        var texts = new List<string>();
        void Collect(Element e)
        {
            if (texts.Count >= 4 || Hidden(e)) return;
            switch (e)
            {
                case Label l: texts.Add(LabelText(l)); return;
                case Button b: texts.Add(OneLine(b.Text)); return;
                case InputView i: texts.Add(OneLine(i.Text ?? i.Placeholder)); return;
                case ItemsView or ListView: return;
            }
            foreach (var child in ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>().ToList()) Collect(child);
        }
        Collect(element);
        var summary = string.Join(" · ", texts.Where(t => !string.IsNullOrWhiteSpace(t)));
        return summary.Length > 60 ? summary[..60] + "..." : summary;
    }

    // ---- lists ----

    static List<object> Items(IEnumerable source) => source?.Cast<object>().ToList() ?? new List<object>();

    void WalkItemsView(ItemsView view, int depth, Row parent)
    {
        var cache = _realized.GetOrCreateValue(view);
        foreach (var entry in cache) entry.Used = false;
        var items = Items(view.ItemsSource);
        var grouped = view is GroupableItemsView { IsGrouped: true };
        var count = grouped ? items.Sum(g => g is IEnumerable e and not string ? Items(e).Count : 0) : items.Count;
        var listRow = Add(depth, parent, $"<list {count} items>", view);
        if (view is StructuredItemsView structured)
            Content(view, cache, structured.Header, structured.HeaderTemplate, depth + 1, listRow);
        var number = 0;
        foreach (var entry in items)
        {
            if (grouped)
            {
                var groupable = (GroupableItemsView)view;
                if (groupable.GroupHeaderTemplate != null)
                    Content(view, cache, entry, groupable.GroupHeaderTemplate, depth + 1, listRow);
                else
                    Add(depth + 1, listRow, $"<group> {OneLine(entry?.ToString())}", entry);
                if (entry is IEnumerable children and not string)
                    foreach (var child in Items(children)) ItemRow(view, cache, child, ++number, depth + 1, listRow);
                if (groupable.GroupFooterTemplate != null)
                    Content(view, cache, entry, groupable.GroupFooterTemplate, depth + 1, listRow);
            }
            else
            {
                ItemRow(view, cache, entry, ++number, depth + 1, listRow);
            }
        }
        if (count == 0)
        {
            var empty = view.EmptyView;
            if (view.EmptyViewTemplate != null) Content(view, cache, empty ?? view.BindingContext, view.EmptyViewTemplate, depth + 1, listRow);
            else Content(view, cache, empty, null, depth + 1, listRow);
        }
        if (view is StructuredItemsView withFooter)
            Content(view, cache, withFooter.Footer, withFooter.FooterTemplate, depth + 1, listRow);
        foreach (var stale in cache.Where(e => !e.Used).ToList())
        {
            cache.Remove(stale);
            view.RemoveLogicalChild(stale.View);
        }
    }

    void ItemRow(ItemsView view, List<Realized> cache, object item, int number, int depth, Row parent)
    {
        var selected = view switch
        {
            SelectableItemsView { SelectionMode: SelectionMode.Single } s => Equals(s.SelectedItem, item),
            SelectableItemsView { SelectionMode: SelectionMode.Multiple } s => s.SelectedItems?.Contains(item) == true,
            CarouselView c => Equals(c.CurrentItem, item),
            _ => false
        };
        var content = Realize(view, cache, item, view.ItemTemplate);
        var text = content == null ? " " + OneLine(item?.ToString()) : "";
        var row = Add(depth, parent, $"<item {number}{(selected ? " selected" : "")}>{text}", item, () => Select(view, item));
        if (content != null) Walk(content, depth + 1, row);
    }

    /// <summary>A header, footer, group header or empty view: a view, a templated object or a text.</summary>
    void Content(ItemsView owner, List<Realized> cache, object content, DataTemplate template, int depth, Row parent)
    {
        if (template != null)
        {
            var view = Realize(owner, cache, content, template);
            if (view != null) Walk(view, depth, parent);
            return;
        }
        switch (content)
        {
            case null: return;
            case View view:
                // As the platform lists do, a header/footer/empty view joins the list's logical
                // tree, so it takes the list's binding context.
                if (view.Parent == null) owner.AddLogicalChild(view);
                Walk(view, depth, parent);
                return;
            default:
                var text = OneLine(content.ToString());
                if (text.Length > 0) Add(depth, parent, text, content);
                return;
        }
    }

    /// <summary>The item's view from its template (or selector), kept while the item stays in the list.</summary>
    View Realize(ItemsView owner, List<Realized> cache, object item, DataTemplate template)
    {
        if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, owner);
        if (template == null) return null;
        var known = cache.FirstOrDefault(e => !e.Used && e.Template == template && Equals(e.Item, item));
        if (known == null)
        {
            var view = template.CreateContent() switch
            {
                View v => v,
                ViewCell cell => cell.View,
                _ => null
            };
            if (view == null) return null;
            view.BindingContext = item;
            owner.AddLogicalChild(view);
            known = new Realized { Item = item, Template = template, View = view };
            cache.Add(known);
        }
        known.Used = true;
        return known.View;
    }

    void WalkListView(ListView list, int depth, Row parent)
    {
        var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
        var listRow = Add(depth, parent, $"<list {Items(list.ItemsSource).Count} items>", list);
        if (list.Header is View header) Walk(header, depth + 1, listRow);
        else if (list.Header != null) Add(depth + 1, listRow, OneLine(list.Header.ToString()), list.Header);
        var number = 0;
        if (list.IsGroupingEnabled)
        {
            for (var g = 0; g < templated.Count; g++)
            {
                var group = templated.GetGroup(g);
                if (group.HeaderContent != null) WalkCell(group.HeaderContent, "<group>", depth + 1, listRow, null);
                for (var i = 0; i < group.Count; i++) CellRow(list, g, i, group[i], ++number, depth + 1, listRow);
            }
        }
        else
        {
            for (var i = 0; i < templated.Count; i++) CellRow(list, 0, i, templated[i], ++number, depth + 1, listRow);
        }
        if (list.Footer is View footer) Walk(footer, depth + 1, listRow);
        else if (list.Footer != null) Add(depth + 1, listRow, OneLine(list.Footer.ToString()), list.Footer);
    }

    void CellRow(ListView list, int group, int index, Cell cell, int number, int depth, Row parent)
    {
        var selected = list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext);
        WalkCell(cell, $"<item {number}{(selected ? " selected" : "")}>", depth, parent, () => TapRow(list, group, index, cell));
    }

    void WalkCell(Cell cell, string label, int depth, Row parent, Func<string> tap)
    {
        switch (cell)
        {
            case ViewCell { View: { } view }:
                var row = Add(depth, parent, label, cell.BindingContext, tap);
                Walk(view, depth + 1, row);
                return;
            case TextCell text:
                var detail = string.IsNullOrEmpty(text.Detail) ? "" : " · " + OneLine(text.Detail);
                Add(depth, parent, $"{label} {OneLine(text.Text)}{detail}", cell.BindingContext, tap);
                return;
            case SwitchCell toggle:
                Add(depth, parent, $"{label} <switch {(toggle.On ? "on" : "off")}> {OneLine(toggle.Text)}", cell.BindingContext,
                    () => { toggle.On = !toggle.On; return null; });
                return;
            case EntryCell entry:
                Add(depth, parent, $"{label} {OneLine(entry.Label)} {{{entry.Placeholder}}}={OneLine(entry.Text)}", cell.BindingContext, tap);
                return;
            default:
                Add(depth, parent, label, cell.BindingContext, tap);
                return;
        }
    }

    // ---- web views ----

    /// <summary>Starts loading every web view on the top page (shown or not) whose address changed.</summary>
    bool StartWebLoads()
    {
        var root = _window?.Page;
        if (root == null) return false;
        var modals = root.Navigation.ModalStack;
        var top = Shown(modals.Count > 0 ? modals[^1] : root);
        var started = false;
        void Scan(Element e)
        {
            if (e is WebView web) started |= _web.Check(web);
            foreach (var child in ((IVisualTreeElement)e).GetVisualChildren().OfType<Element>().ToList()) Scan(child);
        }
        Scan(top);
        return started;
    }
}
