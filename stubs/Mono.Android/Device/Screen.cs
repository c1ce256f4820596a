// Stand-in for an Android device's screen: shows the page on top as numbered text lines, creates the registered renderers and plays the user's commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

namespace Emulator
{
    public static class Screen
    {
        sealed class Line
        {
            public string Text;
            public bool Alert;
            public Action Tap;
            public Action Toggle;
            public Action Tab;
            public Action<string> Type;
            public Action<string> Pick;
        }

        static readonly object Gate = new object();
        static readonly List<ExportRendererAttribute> Exports = new List<ExportRendererAttribute>();
        static readonly ConditionalWeakTable<Element, object> Renderers = new ConditionalWeakTable<Element, object>();
        static readonly List<AlertArguments> Alerts = new List<AlertArguments>();
        static List<Line> _lines = new List<Line>();
        static Activity _activity;

        public static event Action<bool> NetworkChanged;

        public static void Print(string text)
        {
            lock (Gate)
                Console.WriteLine(text);
        }

        internal static void Init(Activity activity)
        {
            _activity = activity;
            Device.PlatformServices = new PlatformServices();
            Exports.AddRange(AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetCustomAttributes<ExportRendererAttribute>()));
            // Xamarin.Forms on Android answers this alert message with a dialog. Here the
            // arguments are only collected, and the newest one whose result is still pending is
            // listed as alert lines until a button line or back completes it.
            MessagingCenter.Subscribe<Page, AlertArguments>(activity, Page.AlertSignalName, (page, args) => Alerts.Add(args));
        }

        internal static void Load(Application application) => application.ChildAdded += (sender, e) => Build();

        internal static void Run(Activity activity)
        {
            _activity = activity;
            Guard(() =>
            {
                activity.Create(null);
                activity.Start();
                activity.Resume();
            });
            CheckFinished();
            Show();
            while (true)
            {
                MainLoop.Settle();
                Show();
                Print(">");
                var command = Console.ReadLine();
                if (command == null)
                    Environment.Exit(0);
                Guard(() => Execute(command.Trim()));
                CheckFinished();
            }
        }

        internal static void Crash(Exception ex)
        {
            Print($"CRASH {ex.GetType().Name}: {ex.Message}");
            Console.Error.WriteLine(ex);
            Environment.Exit(1);
        }

        internal static void CheckFinished()
        {
            if (!_activity.IsFinishing)
                return;
            Print("CLOSED");
            Environment.Exit(0);
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Crash(ex);
            }
        }

        static AlertArguments OpenAlert => Alerts.LastOrDefault(a => !a.Result.Task.IsCompleted);

        static void Show()
        {
            var lines = Build();
            lock (Gate)
            {
                _lines = lines;
                for (var i = 0; i < lines.Count; i++)
                    Console.WriteLine($"{i + 1} {lines[i].Text}");
            }
        }

        static List<Line> Build()
        {
            var lines = new List<Line>();
            var main = Application.Current?.MainPage;
            var page = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            if (page == null)
                return lines;
            TabbedPage tabs = null;
            EnsureRenderer(page);
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
            {
                tabs = page as TabbedPage ?? tabs;
                page = container.CurrentPage;
                EnsureRenderer(page);
            }
            lines.Add(new Line { Text = $"page: {Flat(page.Title)} ({page.GetType().Name})" });
            var menu = tabs != null && Renderers.TryGetValue(tabs, out var renderer) && renderer is TabbedPageRenderer tabbed ? tabbed.BottomNavigationView?.GetChildAt(0) as Android.Views.ViewGroup : null;
            for (var i = 0; tabs != null && i < tabs.Children.Count; i++)
            {
                var index = i;
                Action select = () => SelectTab(tabs, index);
                var color = (menu?.GetChildAt(i) as Android.Support.Design.Internal.BottomNavigationItemView)?.TextColor;
                lines.Add(new Line { Text = $"tab: {Flat(tabs.Children[i].Title)}{(tabs.Children[i] == tabs.CurrentPage ? " [selected]" : "")}{(color == null ? "" : " " + new Android.Graphics.Color(color.DefaultColor))}", Tap = select, Tab = select });
            }
            var titleView = NavigationPage.GetTitleView(page);
            if (titleView != null)
                Walk(titleView, lines);
            foreach (var child in page.LogicalChildren)
                Walk(child, lines);
            var alert = OpenAlert;
            if (alert == null)
                return lines;
            lines.Add(new Line { Text = $"alert: {Flat(alert.Title)}: {Flat(alert.Message)}", Alert = true });
            if (alert.Accept != null)
                lines.Add(new Line { Text = "alert button: " + alert.Accept, Alert = true, Tap = () => alert.SetResult(true) });
            if (alert.Cancel != null)
                lines.Add(new Line { Text = "alert button: " + alert.Cancel, Alert = true, Tap = () => alert.SetResult(false) });
            return lines;
        }

        static void Walk(Element element, List<Line> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            EnsureRenderer(element);
            var view = element as View;
            var taps = view?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() ?? new List<TapGestureRecognizer>();
            Action tap = taps.Count == 0 ? null : () =>
            {
                if (view.IsEnabled)
                    taps.ForEach(t => t.SendTapped(view));
            };
            var mark = tap == null ? "" : " (tap)";
            switch (element)
            {
                case Label label:
                    var text = Flat(label.FormattedText?.ToString() ?? label.Text);
                    if (text.Length > 0 || tap != null)
                        lines.Add(new Line { Text = "label: " + text + mark, Tap = tap });
                    foreach (var span in label.FormattedText?.Spans.Where(s => s.GestureRecognizers.Count > 0) ?? Enumerable.Empty<Span>())
                        lines.Add(new Line { Text = $"span: {Flat(span.Text)} (tap)", Tap = () => span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList().ForEach(t => t.SendTapped(label)) });
                    return;
                case Button button:
                    lines.Add(new Line { Text = $"button: {Flat(button.Text)}{Disabled(button)}", Tap = button.SendClicked });
                    return;
                case ImageButton imageButton:
                    lines.Add(new Line { Text = $"ImageButton: {Source(imageButton.Source)}{Disabled(imageButton)}", Tap = imageButton.SendClicked });
                    return;
                case Entry entry:
                    // Android masks password fields with dots; here each character shows as one
                    // asterisk, and a null text shows as empty quotes.
                    var shown = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    lines.Add(new Line { Text = $"entry: \"{shown}\" ({entry.Placeholder}){Disabled(entry)}", Type = value => Type(entry, value) });
                    return;
                case Picker picker:
                    var selected = picker.SelectedIndex < 0 ? "" : picker.Items[picker.SelectedIndex];
                    lines.Add(new Line { Text = $"picker: {picker.Title} = {selected}{Disabled(picker)}", Pick = value => Pick(picker, value) });
                    return;
                case Switch toggle:
                    lines.Add(new Line { Text = $"switch: {(toggle.IsToggled ? "on" : "off")}{Disabled(toggle)}", Toggle = () => toggle.IsToggled = !toggle.IsToggled });
                    return;
                case Slider slider:
                    lines.Add(new Line { Text = $"slider: {slider.Value.ToString(CultureInfo.InvariantCulture)} of {slider.Minimum.ToString(CultureInfo.InvariantCulture)}..{slider.Maximum.ToString(CultureInfo.InvariantCulture)}", Type = value => Slide(slider, value) });
                    return;
                case ListView list:
                    if (list.IsPullToRefreshEnabled)
                        lines.Add(new Line { Text = "refresh" + (list.IsRefreshing ? " (refreshing)" : ""), Tap = list.SendRefreshing });
                    var cells = list.LogicalChildren.OfType<Cell>().ToList();
                    for (var i = 0; i < cells.Count; i++)
                    {
                        var index = i;
                        lines.Add(new Line { Text = $"row: {i + 1}", Tap = () => list.NotifyRowTapped(index) });
                        Walk(cells[i], lines);
                    }
                    return;
            }
            var children = Children(element).ToList();
            var source = element.GetType().GetProperty("Source");
            if (source != null && children.Count == 0)
            {
                lines.Add(new Line { Text = $"{element.GetType().Name}: {Source(source.GetValue(element))}{mark}", Tap = tap });
                return;
            }
            if (tap != null)
                lines.Add(new Line { Text = $"tap: {(Summary(element) is var summary && summary.Length > 0 ? summary : element.GetType().Name)}", Tap = tap });
            var items = (element.GetType().GetProperty("ItemsSource")?.GetValue(element) as IEnumerable)?.Cast<object>().Count() ?? 0;
            var selectedIndex = element.GetType().GetProperty("SelectedIndex");
            for (var i = 0; i < children.Count; i++)
            {
                var index = i;
                if (selectedIndex != null && i < items)
                    lines.Add(new Line { Text = $"item: {i + 1}{((int)selectedIndex.GetValue(element) == i ? " [selected]" : "")}", Tap = () => selectedIndex.SetValue(element, index) });
                Walk(children[i], lines);
            }
        }

        static void Execute(string command)
        {
            var parts = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts.FirstOrDefault() ?? "";
            var argument = parts.Length > 1 ? parts[1] + (parts.Length > 2 ? " " + parts[2] : "") : null;
            switch (verb)
            {
                case "":
                    return;
                case "quit":
                    Environment.Exit(0);
                    return;
                case "back":
                    if (OpenAlert != null)
                        OpenAlert.SetResult(false);
                    else
                        _activity.OnBackPressed();
                    return;
                case "link" when Uri.TryCreate(argument, UriKind.Absolute, out var uri):
                    Application.Current.SendOnAppLinkRequestReceived(uri);
                    return;
                case "sleep":
                    _activity.Pause();
                    _activity.Stop();
                    return;
                // Android calls onRestart before onStart when a stopped activity comes back;
                // resume here skips that step and calls only Start and Resume.
                case "resume":
                    _activity.Start();
                    _activity.Resume();
                    return;
                case "network" when argument == "on" || argument == "off":
                    NetworkChanged?.Invoke(argument == "on");
                    return;
                case "wait" when int.TryParse(argument, out var milliseconds):
                    MainLoop.Pump(milliseconds);
                    return;
                case "tap":
                case "type":
                case "pick":
                case "toggle":
                case "tab":
                    var line = int.TryParse(parts.ElementAtOrDefault(1), out var number) && number >= 1 && number <= _lines.Count ? _lines[number - 1] : null;
                    var value = parts.ElementAtOrDefault(2) ?? "";
                    var action = line == null ? null
                        : verb == "tap" ? line.Tap
                        : verb == "toggle" ? line.Toggle
                        : verb == "tab" ? line.Tab
                        : verb == "type" && line.Type != null ? () => line.Type(value)
                        : verb == "pick" && line.Pick != null ? () => line.Pick(value) : (Action)null;
                    if (action == null)
                        Print($"? cannot {command}");
                    else if (OpenAlert != null && !line.Alert)
                        Print("? an alert is open");
                    else
                        action();
                    return;
                default:
                    Print($"? unknown command: {command}");
                    return;
            }
        }

        /// <summary>
        /// On a device, typing changes Text one keystroke at a time and raises Completed only on
        /// the keyboard's done or return key. Here the whole text is set at once, and Completed is
        /// always raised after focus is given and taken away.
        /// </summary>
        static void Type(Entry entry, string text)
        {
            entry.Focus();
            entry.Text = text;
            entry.Unfocus();
            entry.SendCompleted();
        }

        /// <summary>
        /// Android opens a picker dialog on focus. Here no dialog appears; the item is matched by
        /// name ignoring case, and when none matches a message is printed and the selection stays
        /// as it was.
        /// </summary>
        static void Pick(Picker picker, string item)
        {
            var index = picker.Items.ToList().FindIndex(i => string.Equals(i, item, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                Print($"? no item {item}");
                return;
            }
            picker.Focus();
            picker.SelectedIndex = index;
            picker.Unfocus();
        }

        /// <summary>
        /// A real drag reports many value changes between its start and completion. Here one value
        /// is set between the two events, and Slider's own coercion keeps it within
        /// Minimum..Maximum.
        /// </summary>
        static void Slide(Slider slider, string text)
        {
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            {
                Print($"? not a number: {text}");
                return;
            }
            slider.SendDragStarted();
            slider.Value = value;
            slider.SendDragCompleted();
        }

        static void SelectTab(TabbedPage tabs, int index)
        {
            if (Renderers.TryGetValue(tabs, out var renderer) && renderer is TabbedPageRenderer tabbedRenderer && tabbedRenderer.BottomNavigationView != null)
                tabbedRenderer.BottomNavigationView.SelectedItemId = index;
            else
                tabs.CurrentPage = tabs.Children[index];
        }

        /// <summary>
        /// Xamarin.Forms on Android creates a renderer for each element it puts on screen. Here one
        /// is created only for visual elements reached while listing lines, at most once per
        /// element. The chosen one is the matching export with the most derived handler type, then
        /// the one naming the most visuals. An element with no match keeps the Exports list as a
        /// marker, so it is not searched again and gets no renderer.
        /// </summary>
        static void EnsureRenderer(Element element)
        {
            if (!(element is VisualElement visualElement) || Renderers.TryGetValue(element, out _))
                return;
            var visual = VisualOf(visualElement).GetType();
            var export = Exports.Where(e => e.HandlerType.IsInstanceOfType(element) && (e.SupportedVisuals.Length == 0 || e.SupportedVisuals.Contains(visual)))
                .OrderByDescending(e => Depth(e.HandlerType)).ThenByDescending(e => e.SupportedVisuals.Length).FirstOrDefault();
            var renderer = export == null ? Exports : Activator.CreateInstance(export.TargetType, _activity);
            Renderers.Add(element, renderer);
            if (export == null)
                return;
            Print($"renderer {export.TargetType.Name} for {element.GetType().Name}");
            ((IVisualElementRenderer)renderer).SetElement(visualElement);
        }

        static IVisual VisualOf(VisualElement element)
        {
            for (var e = element; e != null; e = e.Parent as VisualElement)
            {
                if (e.Visual != VisualMarker.MatchParent)
                    return e.Visual;
            }
            return VisualMarker.Default;
        }

        static int Depth(Type type) => type.BaseType == null ? 0 : 1 + Depth(type.BaseType);

        static IEnumerable<Element> Children(Element element)
            => (element is Layout && element.GetType().GetProperty("Children")?.GetValue(element) is IEnumerable children ? children.Cast<Element>() : element.LogicalChildren)
                .Where(c => c is VisualElement || c is Cell);

        static string Summary(Element element)
            => element is VisualElement visual && !visual.IsVisible ? ""
                : element is Label label ? Flat(label.FormattedText?.ToString() ?? label.Text)
                : element is Button button ? Flat(button.Text)
                : element.GetType().GetProperty("Source") is PropertyInfo source && !Children(element).Any() ? Source(source.GetValue(element)) ?? ""
                : Children(element).Select(Summary).FirstOrDefault(s => s.Length > 0) ?? "";

        static string Source(object source)
            => source is FileImageSource file ? file.File : source is UriImageSource uri ? uri.Uri?.ToString() : source?.ToString();

        static string Disabled(VisualElement element) => element.IsEnabled ? "" : " (disabled)";

        static string Flat(string text) => (text ?? "").Replace("\r", "").Replace('\n', ' ').Trim();
    }
}
