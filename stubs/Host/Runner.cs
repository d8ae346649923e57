// Stand-in for the Android platform: runs the app on its own UI thread (a synchronization context that
// takes the app's continuations), renders the page on top (or the top popup) as numbered text lines,
// carries out commands on them and returns once the work a command started has settled.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Globalization;
using System.Linq;
using System.Threading;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace WelriNia.Host
{
    public sealed class Runner : IDisposable
    {
        sealed class Line
        {
            public string Text;
            public Action Tap;
            public Action<string> Type;
        }

        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Thread _thread;
        List<Line> _lines = new List<Line>();
        int _busy;
        long _activity;

        public Runner(Func<Application> createApp, Action<string> output = null)
        {
            Output = output;
            HttpWatch.Start();
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _thread.Start();
            Page.AlertRequested += OnAlert;
            Run(() =>
            {
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync();
                var app = createApp();
                app.SendStart();
            });
        }

        Action<string> Output { get; }
        public List<string> Alerts { get; } = new List<string>();
        public List<Exception> Errors { get; } = new List<Exception>();
        public IReadOnlyList<string> Lines => _lines.Select((l, i) => $"{i + 1,3} {l.Text}").ToList();
        public string Screen => string.Join(Environment.NewLine, Lines);

        public string Execute(string command)
        {
            var parts = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            Line target = parts.Length > 1 && int.TryParse(parts[1], out var n) && n >= 1 && n <= _lines.Count ? _lines[n - 1] : null;
            switch (parts[0])
            {
                case "tap":
                case "tab":
                case "toggle":
                    if (target?.Tap == null) return Say("Nicht antippbar: " + command);
                    Run(target.Tap);
                    break;
                case "type":
                    if (target?.Type == null) return Say("Keine Eingabe: " + command);
                    Run(() => target.Type(parts.Length > 2 ? parts[2] : ""));
                    break;
                case "back":
                    Run(Back);
                    break;
                case "show":
                    Run(() => { });
                    break;
                default:
                    return Say("Unbekannter Befehl: " + command);
            }
            return Screen;
        }

        string Say(string text)
        {
            Output?.Invoke(text);
            return Screen;
        }

        static void Back()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                if (!popups[popups.Count - 1].SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return;
            }
            Application.Current.MainPage.SendBackButtonPressed();
        }

        void OnAlert(object sender, AlertArguments alert)
        {
            var text = $"Dialog: {alert.Title}: {alert.Message}";
            Alerts.Add(text);
            Output?.Invoke(text);
        }

        // Runs the action on the UI thread, waits until the work it started has settled, then renders.
        public void Run(Action action)
        {
            Post(action);
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (true)
            {
                var seen = Interlocked.Read(ref _activity) + HttpWatch.Activity;
                if (_queue.Count == 0 && Volatile.Read(ref _busy) == 0 && HttpWatch.InFlight == 0)
                {
                    Thread.Sleep(40);
                    if (seen == Interlocked.Read(ref _activity) + HttpWatch.Activity && _queue.Count == 0 && Volatile.Read(ref _busy) == 0)
                        break;
                }
                else
                {
                    Thread.Sleep(5);
                }
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("Die App kommt nicht zur Ruhe.");
            }
            Exception failure = null;
            var rendered = new ManualResetEventSlim();
            Post(() =>
            {
                try { _lines = Render(); }
                catch (Exception ex) { failure = ex; }
                finally { rendered.Set(); }
            });
            rendered.Wait();
            if (failure != null)
                throw new InvalidOperationException("Die Seite lässt sich nicht anzeigen.", failure);
        }

        void Post(Action action)
        {
            Interlocked.Increment(ref _activity);
            try
            {
                _queue.Add(action);
            }
            catch (InvalidOperationException)
            {
                // The runner has ended: late continuations of its app go nowhere.
            }
        }

        void Loop()
        {
            var culture = CultureInfo.GetCultureInfo("de-DE");
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref _busy);
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Errors.Add(ex);
                    Output?.Invoke("Ausnahme: " + ex);
                }
                finally
                {
                    Interlocked.Decrement(ref _busy);
                }
            }
        }

        public void Dispose()
        {
            Page.AlertRequested -= OnAlert;
            _queue.CompleteAdding();
        }

        sealed class UiContext : SynchronizationContext
        {
            readonly Runner _runner;
            public UiContext(Runner runner) { _runner = runner; }
            /// <summary>
            /// Send runs the callback at once on the calling thread, which need not be this
            /// runner's UI thread; a platform UI context runs it on its UI thread and waits.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) => _runner.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
        }

        // ---- Rendering: one numbered line per visible thing ----

        List<Line> Render()
        {
            var lines = new List<Line>();
            var popups = PopupNavigation.Instance.PopupStack;
            Page page = popups.Count > 0 ? popups[popups.Count - 1] : Application.Current.MainPage;
            while (page is NavigationPage navigation)
                page = navigation.CurrentPage;
            lines.Add(new Line { Text = popups.Count > 0 ? "Popup: " + page.GetType().Name : "Titel: " + page.Title });
            foreach (var item in page.ToolbarItems)
            {
                var toolbarItem = item;
                lines.Add(new Line { Text = "Symbol: " + (toolbarItem.Text ?? toolbarItem.Icon?.File), Tap = toolbarItem.Activate });
            }
            if (page is TabbedPage tabbed)
            {
                foreach (var child in tabbed.Children)
                {
                    var tab = child;
                    lines.Add(new Line { Text = "Reiter: " + tab.Title + (tab == tabbed.CurrentPage ? " *" : ""), Tap = () => tabbed.CurrentPage = tab });
                }
                page = tabbed.CurrentPage;
            }
            if (page is ContentPage content && content.Content != null)
                Walk(content.Content, lines);
            return lines;
        }

        static void Walk(Element element, List<Line> lines)
        {
            if (element is VisualElement visual && (!visual.IsVisible || Collapsed(visual)))
                return;
            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text))
                        lines.Add(new Line { Text = "Text: " + label.Text });
                    return;
                case Button button:
                    lines.Add(new Line { Text = "Knopf: " + Describe(button), Tap = button.SendClicked });
                    return;
                case InputView input:
                    var shown = string.IsNullOrEmpty(input.Text) ? "‹" + input.Placeholder + "›" : input is Entry { IsPassword: true } ? new string('*', input.Text.Length) : input.Text;
                    // Typing sets the text even when the field is disabled or read-only, which a
                    // device would not let a user do.
                    lines.Add(new Line { Text = "Eingabe: " + shown, Type = text => input.Text = text });
                    return;
                case Xamarin.Forms.Switch toggle:
                    // This flips the switch even when it is disabled, which a tap on the device
                    // would not do.
                    lines.Add(new Line { Text = "Schalter: " + (toggle.IsToggled ? "an" : "aus"), Tap = () => toggle.IsToggled = !toggle.IsToggled });
                    return;
                case RadioButton radio:
                    // This checks the option even when it is disabled, which a tap on the device
                    // would not do.
                    lines.Add(new Line { Text = "Option: " + (radio.IsChecked ? "(x)" : "( )"), Tap = () => radio.IsChecked = true });
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        lines.Add(new Line { Text = "Bitte warten ..." });
                    return;
                case ListView list:
                    foreach (var cell in list.Cells)
                    {
                        var row = cell;
                        var selected = list.SelectedItem != null && Equals(list.SelectedItem, row.BindingContext);
                        lines.Add(new Line { Text = "Zeile: " + Summary(row) + Colour(row.LogicalChildren.OfType<View>().FirstOrDefault()) + (selected ? " *" : ""), Tap = () => list.SendTapped(row) });
                        foreach (var button in Descendants(row).OfType<Button>().Where(IsShown))
                        {
                            var rowButton = button;
                            lines.Add(new Line { Text = "  Knopf: " + Describe(rowButton), Tap = rowButton.SendClicked });
                        }
                    }
                    return;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    var recognizer = view.GestureRecognizers.OfType<TapGestureRecognizer>().First();
                    lines.Add(new Line { Text = "Kachel: " + Summary(view) + Colour(view), Tap = () => recognizer.SendTapped(view) });
                    return;
            }
            foreach (var child in element.LogicalChildren.ToList())
                Walk(child, lines);
        }

        static string Describe(Button button)
        {
            var text = !string.IsNullOrEmpty(button.Text) ? button.Text : button.Image != null ? "[" + button.Image.File + "]" : button.StyleId;
            var key = Application.Current.Resources.FirstOrDefault(r => r.Value == button.Style && button.Style != null).Key;
            return text + (key != null ? " (" + key + ")" : "") + (button.IsEnabled ? "" : " (gesperrt)");
        }

        static string Colour(View view) => view == null || view.BackgroundColor.IsDefault ? "" : " [" + view.BackgroundColor.ToHex() + "]";

        // A view in a grid row or column of absolute size 0 takes no room on the screen.
        static bool Collapsed(VisualElement view)
        {
            if (!(view.Parent is Grid grid))
                return false;
            int row = (int)view.GetValue(Grid.RowProperty), column = (int)view.GetValue(Grid.ColumnProperty);
            bool zero(GridLength length) => length.GridUnitType == GridUnitType.Absolute && length.Value == 0;
            return (row < grid.RowDefinitions.Count && zero(grid.RowDefinitions[row].Height))
                || (column < grid.ColumnDefinitions.Count && zero(grid.ColumnDefinitions[column].Width));
        }

        static bool IsShown(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
                if (e is VisualElement visual && (!visual.IsVisible || Collapsed(visual)))
                    return false;
            return true;
        }

        static IEnumerable<Element> Descendants(Element element)
            => element.LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));

        static string Summary(Element element)
            => string.Join(" | ", Descendants(element).Where(IsShown).Select(e => e is Label l ? l.Text : e is Button b && !string.IsNullOrEmpty(b.Text) ? b.Text : null)
                .Where(t => !string.IsNullOrEmpty(t)));
    }

    // Counts the HTTP requests in flight (HttpClient's own telemetry: RequestStart is written as the app
    // sends, RequestStop once the answer is read), so a command waits for them.
    sealed class HttpWatch : EventListener
    {
        static HttpWatch _instance;
        int _inFlight;
        long _activity;

        public static int InFlight => Volatile.Read(ref _instance._inFlight);
        public static long Activity => Interlocked.Read(ref _instance._activity);

        public static void Start()
        {
            if (_instance == null)
                Interlocked.CompareExchange(ref _instance, new HttpWatch(), null);
        }

        protected override void OnEventSourceCreated(EventSource source)
        {
            if (source.Name == "System.Net.Http")
                EnableEvents(source, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            if (e.EventName == "RequestStart")
                Interlocked.Increment(ref _inFlight);
            else if (e.EventName == "RequestStop")
                Interlocked.Decrement(ref _inFlight);
            else
                return;
            Interlocked.Increment(ref _activity);
        }
    }
}
