// The launcher plays Android's part for the app: it starts MainActivity on one UI thread, and it is
// the screen: it prints the page on top as plain text and carries out the user's commands on it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using BrinoRen.Droid.Activities;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BrinoRen.Launcher
{
    public class Screen
    {
        public const string Usage =
@"Commands, one a line:
  show                  print the screen again
  tap TEXT [#N]         tap the button, toolbar item, tab, tappable text or alert button
                        showing TEXT (exact, else containing; #N: the Nth such match)
  type FIELD TEXT       type TEXT into the entry whose placeholder is FIELD (or #N: entry number N)
  pick FIELD ITEM       choose ITEM in the picker titled FIELD (or #N: picker number N)
  date N yyyy-MM-dd     set date picker number N (as numbered on screen)
  select N              tap list row N (as numbered on screen)
  tab TITLE             open the tab titled TITLE
  back                  the back button: close the popup, else the modal page, else go back a page
  quit
A FIELD of several words may be quoted: type ""Full name"" Ann Lee";

        readonly UiThread ui = new UiThread();
        readonly StringWriter printed = new StringWriter();
        readonly TextWriter log;
        List<Target> targets = new List<Target>();

        Screen() { log = TextWriter.Synchronized(printed); }

        static Screen() =>
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (s, e) => Console.WriteLine("ERROR (task) " + UiThread.Describe(e.Exception));

        // A command the screen cannot carry out (no such field, a bad date...).
        class CommandError : Exception { public CommandError(string message) : base(message) { } }

        class Target
        {
            public string Kind, Name;
            public int Number;
            public bool Enabled = true;
            public Action<string> Act;
        }

        // Boots the app as Android would: creates MainActivity and calls its OnCreate on the UI thread.
        // From here on, what the app prints (alerts, opened addresses, errors) is collected for Run/Show.
        public static Screen Start()
        {
            var screen = new Screen();
            Console.SetOut(screen.log);
            screen.ui.Invoke(() =>
            {
                var activity = new MainActivity();
                // Only OnCreate runs, with a null bundle; on a device Android would go on to call
                // OnStart and OnResume, which nothing here calls.
                typeof(Android.App.Activity).GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(activity, new object[] { null });
            });
            screen.Settle();
            return screen;
        }

        public string Show() => Print(null);

        // Carries out one command on the UI thread, waits for the app to settle, and returns what was
        // printed meanwhile followed by the screen.
        public string Run(string command)
        {
            command = command.Trim();
            var space = command.IndexOf(' ');
            var verb = (space < 0 ? command : command.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            string note = null;
            ui.Invoke(() =>
            {
                try { note = Execute(verb, rest); }
                catch (CommandError e) { note = e.Message; }
            });
            Settle();
            return Print(note);
        }

        string Print(string note)
        {
            string page = null;
            ui.Invoke(() => page = Render());
            string events;
            lock (log)
            {
                events = printed.ToString();
                printed.GetStringBuilder().Clear();
            }
            return events + (note == null ? "" : note + "\n") + page;
        }

        // Waits until the UI queue has been idle for 300 ms, then until no async handler is running and
        // no page on screen is busy. A pending dialog ends the wait, and so does a quiet UI: 3 s with
        // no handler running (a busy flag left on), 10 s with handlers waiting; at most 30 s.
        void Settle()
        {
            var deadline = Environment.TickCount64 + 30000;
            while (Environment.TickCount64 < deadline)
            {
                Thread.Sleep(50);
                var idle = ui.IdleMs;
                if (idle < 300) continue;
                if (PendingDialog.All.Count > 0 || idle >= 10000) return;
                if (ui.Handlers == 0 && (idle >= 3000 || !Busy())) return;
            }
            Console.WriteLine("(still busy after 30 s)");
        }

        static bool Busy()
        {
            try { return Chain().Any(p => p.BindingContext?.GetType().GetProperty("IsBusy")?.GetValue(p.BindingContext) is true); }
            catch (Exception) { return true; }
        }

        string Execute(string verb, string rest)
        {
            Render();
            switch (verb)
            {
                case "show": return null;
                case "tap": return Tap(rest);
                case "type": return Fill("entry", rest, (t, text) => t.Act(text));
                case "pick": return Fill("picker", rest, (t, item) => t.Act(item));
                case "date":
                    return Fill("date", rest, (t, text) =>
                    {
                        if (!DateTime.TryParseExact(text, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out _))
                            throw new CommandError("date wants yyyy-MM-dd, not " + text);
                        t.Act(text);
                    });
                case "select":
                    var row = targets.FirstOrDefault(t => t.Kind == "row" && t.Number.ToString() == rest.TrimStart('#'));
                    if (row == null) return "no row " + rest;
                    row.Act(null);
                    return null;
                case "tab":
                    var tab = Match(targets.Where(t => t.Kind == "tab"), rest);
                    if (tab == null) return "no tab " + rest;
                    tab.Act(null);
                    return null;
                case "back": return Back();
                default: return "unknown command: " + verb + "\n" + Usage;
            }
        }

        string Tap(string text)
        {
            var nth = 1;
            var m = Regex.Match(text, @"^(.*\S)\s+#(\d+)$");
            if (m.Success) { text = m.Groups[1].Value; nth = int.Parse(m.Groups[2].Value); }
            // The page's own buttons and tappable texts first (in screen order), then the toolbar, then tabs.
            var kinds = new[] { "dialog|button|tap", "toolbar", "tab" };
            var all = targets.Where(t => kinds.Any(k => k.Split('|').Contains(t.Kind)))
                .OrderBy(t => Array.FindIndex(kinds, k => k.Split('|').Contains(t.Kind))).ToList();
            var found = all.Where(t => Same(t.Name, text)).ToList();
            if (found.Count == 0) found = all.Where(t => t.Name.Contains(text, StringComparison.OrdinalIgnoreCase)).ToList();
            if (found.Count < nth) return "nothing to tap: " + text;
            var target = found[nth - 1];
            if (!target.Enabled) return "(disabled) " + target.Name;
            target.Act(null);
            return null;
        }

        // FIELD (quoted, #N, or the leading words naming a field) then the value.
        string Fill(string kind, string args, Action<Target, string> fill)
        {
            var fields = targets.Where(t => t.Kind == kind).ToList();
            Target field = null;
            var value = "";
            if (args.StartsWith("\"") && args.IndexOf('"', 1) > 0)
            {
                var end = args.IndexOf('"', 1);
                field = Match(fields, args.Substring(1, end - 1));
                value = args.Substring(end + 1).Trim();
            }
            else
            {
                var words = args.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                for (var n = words.Length; n >= 1 && field == null; n--)
                {
                    var name = string.Join(" ", words.Take(n));
                    field = fields.FirstOrDefault(f => Same(f.Name, name) || "#" + f.Number == name || (kind == "date" && f.Number.ToString() == name));
                    value = string.Join(" ", words.Skip(n));
                }
                if (field == null && words.Length > 0)
                {
                    field = Match(fields, words[0]);
                    value = string.Join(" ", words.Skip(1));
                }
            }
            if (field == null) return $"no {kind} {args}";
            if (!field.Enabled) return "(disabled) " + field.Name;
            fill(field, value.Trim('"'));
            return null;
        }

        static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

        static Target Match(IEnumerable<Target> candidates, string name) =>
            candidates.FirstOrDefault(t => Same(t.Name, name) || "#" + t.Number == name.Trim())
            ?? candidates.FirstOrDefault(t => name.Length > 0 && (t.Name ?? "").Contains(name.Trim(), StringComparison.OrdinalIgnoreCase));

        string Back()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0) { PopupNavigation.Instance.PopAsync(); return null; }
            var main = Application.Current?.MainPage;
            if (main == null) return "(nothing on screen)";
            var modals = main.Navigation.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed()) main.Navigation.PopModalAsync();
                return null;
            }
            return main.SendBackButtonPressed() ? null : "(nothing to go back to: Android would close the app)";
        }

        // The pages on screen, outermost first: the top popup, else the top modal page, else the main
        // page, down through the current page of each navigation and tabbed page.
        static List<Page> Chain()
        {
            var chain = new List<Page>();
            var popups = PopupNavigation.Instance.PopupStack;
            var main = Application.Current?.MainPage;
            var modals = main?.Navigation.ModalStack;
            Page page = popups.Count > 0 ? popups[popups.Count - 1] : modals?.Count > 0 ? modals[modals.Count - 1] : main;
            for (; page != null; page = (page as IPageContainer<Page>)?.CurrentPage) chain.Add(page);
            return chain;
        }

        // ---- drawing the screen: lines to print and the targets the commands act on ----

        StringBuilder sb;
        List<string> rowTexts;
        string indent;
        object lastButtonRow;
        bool busyShown;

        string Render()
        {
            sb = new StringBuilder();
            targets = new List<Target>();
            rowTexts = null;
            indent = "";
            lastButtonRow = null;
            busyShown = false;

            var dialog = PendingDialog.All.LastOrDefault();
            if (dialog != null)
            {
                sb.AppendLine($"== {dialog.Title} ==");
                if (!string.IsNullOrEmpty(dialog.Message)) sb.AppendLine(dialog.Message);
                foreach (var button in dialog.Buttons)
                    targets.Add(new Target { Kind = "dialog", Name = button, Act = _ => dialog.Answer(button) });
                sb.AppendLine(string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")));
                return sb.ToString();
            }

            var chain = Chain();
            if (chain.Count == 0) return "(no page)\n";
            var leaf = chain[chain.Count - 1];
            var title = chain.AsEnumerable().Reverse().Select(p => p.Title).FirstOrDefault(t => !string.IsNullOrEmpty(t));
            sb.AppendLine($"== {title ?? leaf.GetType().Name} ==");

            if (chain.OfType<TabbedPage>().FirstOrDefault() is TabbedPage tabs)
            {
                var line = new List<string>();
                foreach (var child in tabs.Children)
                {
                    var name = string.IsNullOrEmpty(child.Title) ? child.GetType().Name : child.Title;
                    line.Add(child == tabs.CurrentPage ? "[" + name + "]" : name);
                    targets.Add(new Target { Kind = "tab", Name = name, Act = _ => tabs.CurrentPage = child });
                }
                sb.AppendLine("tabs: " + string.Join("  ", line));
            }

            var toolbar = chain.SelectMany(p => p.ToolbarItems).Distinct().ToList();
            if (toolbar.Count > 0)
            {
                foreach (var item in toolbar)
                    targets.Add(new Target { Kind = "toolbar", Name = item.Text, Enabled = item.IsEnabled, Act = _ => ((IMenuItemController)item).Activate() });
                sb.AppendLine("toolbar: " + string.Join(" ", toolbar.Select(i => "[" + i.Text + "]")));
            }

            var content = (leaf as ContentPage)?.Content;
            if (content != null) Walk(content, false);
            return sb.ToString();
        }

        void Line(string text)
        {
            sb.Append(indent).AppendLine(text);
            lastButtonRow = null;
        }

        int Count(string kind) => targets.Count(t => t.Kind == kind) + 1;

        void Walk(Element element, bool inTap)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            if (element is View view && !inTap && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                var texts = Texts(view).ToList();
                var name = string.Join(" / ", texts);
                // Only recognizers needing at most one tap are fired, so a double-tap gesture can
                // never be triggered from here.
                targets.Add(new Target
                {
                    Kind = "tap", Name = name, Enabled = view.IsEnabled,
                    Act = _ => { foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired <= 1)) tap.SendTapped(view); }
                });
                Line("tap: <" + name + ">");
                inTap = true;
            }

            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (inTap || string.IsNullOrWhiteSpace(text)) return;
                    if (rowTexts != null) rowTexts.Add(text.Trim());
                    else Line(text.Trim());
                    return;
                case Entry entry:
                    Field("entry", entry.Placeholder, entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text, entry.IsEnabled && !entry.IsReadOnly, v => entry.Text = v);
                    return;
                case Editor editor:
                    Field("entry", editor.Placeholder, editor.Text, editor.IsEnabled && !editor.IsReadOnly, v => editor.Text = v);
                    return;
                case Picker picker:
                    var number = Count("picker");
                    targets.Add(new Target
                    {
                        Kind = "picker", Name = picker.Title, Number = number, Enabled = picker.IsEnabled,
                        Act = item =>
                        {
                            var index = picker.Items.ToList().FindIndex(i => Same(i, item));
                            if (index < 0) index = picker.Items.ToList().FindIndex(i => i.Contains(item, StringComparison.OrdinalIgnoreCase));
                            if (index < 0) throw new CommandError($"no item {item} in picker {picker.Title}");
                            picker.SelectedIndex = index;
                        }
                    });
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "-";
                    Line($"picker #{number} \"{picker.Title}\": {selected}   ({string.Join(" | ", picker.Items)})");
                    return;
                case DatePicker date:
                    var n = Count("date");
                    targets.Add(new Target { Kind = "date", Name = "", Number = n, Enabled = date.IsEnabled, Act = v => date.Date = DateTime.ParseExact(v, "yyyy-MM-dd", null) });
                    var range = date.MinimumDate != new DateTime(1900, 1, 1) || date.MaximumDate != new DateTime(2100, 12, 31)
                        ? $"   (from {date.MinimumDate:yyyy-MM-dd} to {date.MaximumDate:yyyy-MM-dd})" : "";
                    Line($"date #{n}: {date.Date:yyyy-MM-dd}{range}");
                    return;
                // Time pickers, switches and check boxes are only printed: they get no target, so
                // no command can change them as a user could on a device.
                case TimePicker time:
                    Line($"time: {time.Time:hh\\:mm}");
                    return;
                case Switch toggle:
                    Line("switch: " + (toggle.IsToggled ? "on" : "off"));
                    return;
                case CheckBox check:
                    Line(check.IsChecked ? "[x]" : "[ ]");
                    return;
                case ActivityIndicator spinner:
                    if (spinner.IsRunning && !busyShown) Line("(busy)");
                    busyShown |= spinner.IsRunning;
                    return;
                case WebView web:
                    Line("web: " + ((web.Source as UrlWebViewSource)?.Url ?? web.Source?.GetType().Name));
                    return;
                // Only the pins' labels and addresses are printed; the map itself and its pins
                // can't be tapped or moved here.
                case Xamarin.Forms.Maps.Map map:
                    Line("map: " + string.Join(" | ", map.Pins.Select(p => p.Label + ", " + p.Address)));
                    return;
                case Button button:
                    Button(button);
                    return;
                case ListView list:
                    List(list);
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren) Walk(child, inTap);
        }

        static IEnumerable<string> Texts(Element element)
        {
            if (element is VisualElement v && !v.IsVisible) yield break;
            if (element is Label label && !string.IsNullOrWhiteSpace(label.FormattedText?.ToString() ?? label.Text))
                yield return (label.FormattedText?.ToString() ?? label.Text).Trim();
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var text in Texts(child)) yield return text;
        }

        void Field(string kind, string placeholder, string value, bool enabled, Action<string> set)
        {
            var number = Count(kind);
            targets.Add(new Target { Kind = kind, Name = placeholder ?? "", Number = number, Enabled = enabled, Act = set });
            Line($"{kind} #{number} \"{placeholder}\": \"{value}\"" + (enabled ? "" : " (read-only)"));
        }

        // Buttons side by side in one grid row print on one line, with their colour (e.g. a seat map).
        void Button(Button button)
        {
            targets.Add(new Target { Kind = "button", Name = button.Text ?? "", Enabled = button.IsEnabled, Act = _ => button.SendClicked() });
            var text = "[" + button.Text + "]" + (button.IsEnabled ? "" : "(disabled)");
            var row = button.Parent is Grid ? (object)(button.Parent, Grid.GetRow(button)) : null;
            if (row != null && row.Equals(lastButtonRow))
            {
                sb.Length -= Environment.NewLine.Length;
                sb.Append(' ').Append(text).Append(Colour(button)).AppendLine();
            }
            else
            {
                Line(text + (row != null ? Colour(button) : ""));
            }
            lastButtonRow = row;
        }

        static string Colour(Button button) =>
            button.BackgroundColor == Color.Default ? "" : "{" + button.BackgroundColor.ToHex().Substring(3) + "}";

        void List(ListView list)
        {
            if (list.Header is View header) Walk(header, false);
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (items.Count == 0) Line("(empty list)");
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    Line("-- " + string.Join(" | ", CellTexts(group.HeaderContent)));
                    for (var i = 0; i < group.Count; i++)
                    {
                        int gi = g, ii = i;
                        var cell = group[i];
                        Row(cell, () => list.NotifyRowTapped(gi, ii, cell));
                    }
                }
            }
            else
            {
                for (var i = 0; i < items.Count; i++)
                {
                    var ii = i;
                    var cell = items[i];
                    Row(cell, () => list.NotifyRowTapped(ii, cell));
                }
            }
            if (list.Footer is View footer) Walk(footer, false);
        }

        IEnumerable<string> CellTexts(Cell cell)
        {
            var saved = rowTexts;
            rowTexts = new List<string>();
            RowContent(cell);
            var texts = rowTexts;
            rowTexts = saved;
            return texts;
        }

        void RowContent(Cell cell)
        {
            switch (cell)
            {
                case TextCell text: rowTexts.AddRange(new[] { text.Text, text.Detail }.Where(t => !string.IsNullOrEmpty(t))); break;
                case EntryCell entry: rowTexts.Add(entry.Label + ": " + entry.Text); break;
                case SwitchCell toggle: rowTexts.Add(toggle.Text + ": " + (toggle.On ? "on" : "off")); break;
                case ViewCell view when view.View != null: Walk(view.View, false); break;
            }
        }

        void Row(Cell cell, Action tap)
        {
            var number = Count("row");
            targets.Add(new Target { Kind = "row", Number = number, Name = number.ToString(), Enabled = cell.IsEnabled, Act = _ => tap() });
            var start = sb.Length;
            var savedIndent = indent;
            rowTexts = new List<string>();
            indent = savedIndent + "     ";
            RowContent(cell);
            indent = savedIndent;
            sb.Insert(start, $"{indent}{number,3}. {string.Join(" | ", rowTexts)}{Environment.NewLine}");
            rowTexts = null;
            lastButtonRow = null;
        }
    }

    // The app's one UI thread: a queue of work with a SynchronizationContext installed, so awaits in
    // the app come back to it. It counts running async handlers and remembers when it last worked.
    class UiThread : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        int pending, operations;
        long lastWork = Environment.TickCount64;

        public UiThread() => new Thread(Loop) { IsBackground = true, Name = "UI" }.Start();

        /// <summary>
        /// The base SynchronizationContext posts to the thread pool; here every callback joins the
        /// one UI queue, and pending counts it until Loop has run it, which IdleMs reports as busy.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref pending);
            queue.Add(() => d(state));
        }

        /// <summary>
        /// Unlike the base class, which runs the callback on the caller's thread, Send marshals it
        /// to the UI thread and blocks until it has run.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
        /// <summary>
        /// The base class does nothing here; counting lets Handlers report async void methods
        /// started on this context and still running, which Settle waits for.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);
        /// <summary>
        /// The base class returns a new plain context; returning this keeps every copy posting to
        /// the same UI queue.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        // Runs the action on the UI thread and waits for it; an error is printed, not thrown.
        public void Invoke(Action action)
        {
            if (Current == this) { action(); return; }
            using var done = new ManualResetEventSlim();
            Post(_ => { try { action(); } finally { done.Set(); } }, null);
            done.Wait();
        }

        // How long the queue has been empty and idle (0 while it has work).
        public long IdleMs => Volatile.Read(ref pending) > 0 ? 0 : Environment.TickCount64 - Interlocked.Read(ref lastWork);

        // Async handlers (async void) started on this thread and not finished.
        public int Handlers => Volatile.Read(ref operations);

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var work in queue.GetConsumingEnumerable())
            {
                // A failing work item is printed and the loop goes on; on a device an unhandled
                // exception on the main thread would end the app.
                try { work(); }
                catch (Exception e) { Console.WriteLine("ERROR " + Describe(e)); }
                Interlocked.Exchange(ref lastWork, Environment.TickCount64);
                Interlocked.Decrement(ref pending);
            }
        }

        public static string Describe(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
            return string.Join("\n", e.ToString().Split('\n').Take(6)).TrimEnd();
        }
    }
}
