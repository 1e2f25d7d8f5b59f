// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity (not served on NuGet):
// LoadApplication starts the app headless and then plays the renderers' part for pages: the pages
// on screen are platform-enabled and get Appearing/Disappearing as they come and go; alerts and
// action sheets are printed (ALERT / ACTIONSHEET lines) and those with a choice wait in
// PendingDialog until the user answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        static readonly object dialogs = new object();
        Application application;
        SynchronizationContext ui;
        readonly List<Page> shown = new List<Page>();
        readonly HashSet<Element> watched = new HashSet<Element>();
        readonly Dictionary<Element, IVisualElementRenderer> renderers = new Dictionary<Element, IVisualElementRenderer>();
        Dictionary<Type, Type> exported;
        bool syncQueued, syncing, again;

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            ui = SynchronizationContext.Current;
            Application.Current = application;
            // ExportRenderer(typeof(view), typeof(renderer)): the view is the Handler, the renderer the Target.
            exported = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => a.GetCustomAttributes(typeof(ExportRendererAttribute), false).Cast<ExportRendererAttribute>())
                .GroupBy(r => r.Handler).ToDictionary(g => g.Key, g => g.Last().Target);

            // One subscriber for the process, so an activity created again does not show dialogs twice.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(dialogs, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(dialogs, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(dialogs, Page.AlertSignalName, (page, args) => ShowAlert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(dialogs, Page.ActionSheetSignalName, (page, args) => ShowActionSheet(args));
            PendingDialog.Clear();

            // A renderer shows a page as the navigation happens, before the awaited push returns.
            application.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Sync(); };
            application.ModalPushed += (s, e) => Sync();
            application.ModalPopped += (s, e) => Sync();
            application.DescendantAdded += (s, e) => { Watch(e.Element); QueueSync(); };
            application.DescendantRemoved += (s, e) => { watched.Remove(e.Element); renderers.Remove(e.Element); QueueSync(); };

            application.SendStart();
            Sync();
        }

        // Hooks a page's navigation events and creates the renderer exported for a view, once each.
        void Watch(Element element)
        {
            if (!watched.Add(element)) return;
            for (var type = element.GetType(); type != null && !renderers.ContainsKey(element); type = type.BaseType)
                if (exported.TryGetValue(type, out var handler))
                {
                    var renderer = (IVisualElementRenderer)Activator.CreateInstance(handler, (global::Android.Content.Context)this);
                    renderers[element] = renderer;
                    renderer.SetElement((VisualElement)element);
                }
            // A scroll view's renderer answers a scroll request by scrolling, then reports it done.
            if (element is ScrollView scroll) scroll.ScrollToRequested += (s, e) => ((IScrollViewController)scroll).SendScrollFinished();
            if (element is TabbedPage tabs) tabs.CurrentPageChanged += (s, e) => Sync();
            if (element is CarouselPage carousel) carousel.CurrentPageChanged += (s, e) => Sync();
            if (element is NavigationPage nav)
            {
                nav.Pushed += (s, e) => Sync();
                nav.Popped += (s, e) => Sync();
                nav.PoppedToRoot += (s, e) => Sync();
            }
        }

        void QueueSync()
        {
            if (syncQueued) return;
            syncQueued = true;
            if (ui != null) ui.Post(_ => { syncQueued = false; Sync(); }, null);
            else Sync();
        }

        // Brings the pages on screen up to date: the top modal page, else the main page, down through
        // the current page of each navigation and tabbed page. Pages that left get Disappearing, new
        // ones are platform-enabled and get Appearing; a navigation made by those handlers is
        // followed by another round.
        void Sync()
        {
            if (syncing) { again = true; return; }
            syncing = true;
            try
            {
                do
                {
                    again = false;
                    var now = new List<Page>();
                    var modals = application.MainPage?.Navigation.ModalStack;
                    for (var page = modals?.Count > 0 ? modals[modals.Count - 1] : application.MainPage; page != null;
                        page = (page as IPageContainer<Page>)?.CurrentPage)
                    {
                        now.Add(page);
                        Watch(page);
                        foreach (var element in page.Descendants()) Watch(element);
                    }
                    foreach (var page in shown.Where(p => !now.Contains(p)).Reverse().ToList())
                    {
                        shown.Remove(page);
                        page.SendDisappearing();
                    }
                    foreach (var page in now.Where(p => !shown.Contains(p)).ToList())
                    {
                        shown.Add(page);
                        page.IsPlatformEnabled = true;
                        page.SendAppearing();
                    }
                } while (again);
            }
            finally { syncing = false; }
        }

        static void ShowAlert(AlertArguments args)
        {
            var buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToArray();
            Console.WriteLine($"ALERT {args.Title}: {args.Message} [{string.Join(" | ", buttons)}]");
            if (buttons.Length < 2)
                args.SetResult(args.Accept != null);
            else
                PendingDialog.Add(args.Title, args.Message, buttons, b => args.SetResult(b == args.Accept));
        }

        static void ShowActionSheet(ActionSheetArguments args)
        {
            var buttons = (args.Buttons ?? Enumerable.Empty<string>()).Append(args.Destruction).Append(args.Cancel)
                .Where(b => b != null).ToArray();
            Console.WriteLine($"ACTIONSHEET {args.Title} [{string.Join(" | ", buttons)}]");
            PendingDialog.Add(args.Title, null, buttons, b => args.SetResult(b));
        }
    }

    // An alert or action sheet on screen, waiting for one of its buttons; the newest is on top.
    public class PendingDialog
    {
        static readonly List<PendingDialog> all = new List<PendingDialog>();
        readonly Action<string> answer;

        PendingDialog(string title, string message, string[] buttons, Action<string> answer)
        {
            Title = title;
            Message = message;
            Buttons = buttons;
            this.answer = answer;
        }

        public static IReadOnlyList<PendingDialog> All { get { lock (all) return all.ToList(); } }

        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }

        internal static void Clear()
        {
            lock (all) all.Clear();
        }

        internal static void Add(string title, string message, string[] buttons, Action<string> answer)
        {
            lock (all) all.Add(new PendingDialog(title, message, buttons, answer));
        }

        // Closes the dialog with the button the user tapped.
        public void Answer(string button)
        {
            if (!Buttons.Contains(button)) throw new ArgumentException("No button " + button);
            lock (all) all.Remove(this);
            answer(button);
        }
    }
}
