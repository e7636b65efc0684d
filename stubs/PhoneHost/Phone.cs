// Stand-in for the phone that hosts the app (a plain host for Xamarin.Forms, no rendering): one
// main thread with its loop, pages made current as a device would, alerts and action sheets
// answered from the user's replies, opened links, the user's file choices, and the user's taps,
// typing, date picks and back presses. The example and the tests drive the app through it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public static class Phone
    {
        public const string PlatformName = "PhoneHost";

        /// <summary>The user's answers to the next alerts and action sheets; none queued means cancel.</summary>
        public static readonly Queue<string> Replies = new Queue<string>();

        /// <summary>The files the user will choose next (gallery photo or document); none queued means cancel.</summary>
        public static readonly Queue<string> FileChoices = new Queue<string>();

        /// <summary>The file the user chooses now, or null when none is queued (the user cancelled).</summary>
        public static string ChooseFile() => FileChoices.Count > 0 ? FileChoices.Dequeue() : null;

        /// <summary>What the phone showed, one line each: "Page: Login", "Toast: ...", "Alert: ...", "Link: ...".</summary>
        public static readonly List<string> Log = new List<string>();

        public static event Action<string> Logged;

        public static bool Ended { get; private set; }

        internal static MainLoop Loop { get; private set; }

        internal static bool IsMainThread => Thread.CurrentThread == Loop?.Thread;

        static readonly object subscriber = new object();
        static Page shown;

        /// <summary>Makes the calling thread the phone's main thread and installs the platform.</summary>
        public static void Start()
        {
            Loop = new MainLoop();
            SynchronizationContext.SetSynchronizationContext(Loop);
            Device.PlatformServices = new PlatformServices();
            Device.Info = new HostDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            Replies.Clear();
            FileChoices.Clear();
            Log.Clear();
            Ended = false;
            shown = null;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, alert) =>
            {
                var reply = Replies.Count > 0 ? Replies.Dequeue() : alert.Cancel;
                Record("Alert", $"{alert.Message} [{alert.Accept}|{alert.Cancel}] -> {reply}");
                Loop.Post(_ => alert.SetResult(reply == alert.Accept), null);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, sheet) =>
            {
                var reply = Replies.Count > 0 ? Replies.Dequeue() : sheet.Cancel;
                Record("ActionSheet", $"{sheet.Title} [{string.Join("|", sheet.Buttons)}] -> {reply}");
                Loop.Post(_ => sheet.SetResult(reply), null);
            });
        }

        /// <summary>Starts the app as the platform does, and runs until its first page is on screen.</summary>
        public static void Launch(Application app)
        {
            app.SendStart();
            RunUntil(() => CurrentPage != null);
        }

        public static void Record(string kind, string text)
        {
            var line = kind + ": " + text;
            Log.Add(line);
            Logged?.Invoke(line);
        }

        public static IEnumerable<string> Recorded(string kind) =>
            Log.Where(l => l.StartsWith(kind + ": ")).Select(l => l.Substring(kind.Length + 2));

        public static void End(string why)
        {
            Ended = true;
            Record("End", why);
        }

        /// <summary>Runs the main loop until the condition holds (true) or the time is up (false).</summary>
        public static bool RunUntil(Func<bool> condition, int timeoutMs = 15000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (true)
            {
                Loop.RunPending();
                ShowCurrentPage();
                if (condition())
                    return true;
                if (DateTime.UtcNow > until)
                    return false;
                Loop.Wait(10);
            }
        }

        /// <summary>Runs the main loop for the given time.</summary>
        public static void Run(int ms) => RunUntil(() => false, ms);

        public static Page CurrentPage
        {
            get
            {
                Page page = Application.Current?.MainPage;
                while (page is NavigationPage nav)
                    page = nav.CurrentPage;
                return page;
            }
        }

        static void ShowCurrentPage()
        {
            var main = Application.Current?.MainPage;
            if (main == null)
                return;
            main.IsPlatformEnabled = true;
            foreach (var page in main.Navigation.NavigationStack)
                page.IsPlatformEnabled = true;
            var current = CurrentPage;
            if (current == null || current == shown)
                return;
            shown?.SendDisappearing();
            shown = current;
            current.SendAppearing();
            Record("Page", current.GetType().Name);
        }

        /// <summary>The visible elements of the current page, in tree order.</summary>
        public static IEnumerable<T> Find<T>() where T : Element => Visible(CurrentPage).OfType<T>();

        static IEnumerable<Element> Visible(Element element)
        {
            if (element == null || element is VisualElement v && !v.IsVisible)
                yield break;
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var e in Visible(child))
                    yield return e;
        }

        /// <summary>The texts of the labels on screen.</summary>
        public static IEnumerable<string> Texts => TextsIn(CurrentPage);

        static IEnumerable<string> TextsIn(Element element) =>
            Visible(element).OfType<Label>().Select(l => l.Text ?? l.FormattedText?.ToString()).Where(t => t != null);

        /// <summary>The rows of the lists on screen, one line a row: "row N: " then the texts of the labels
        /// of the cell that the list's own item template made for that item, joined by " | ".</summary>
        public static IEnumerable<string> Rows =>
            from list in Find<ListView>()
            let cells = list.TemplatedItems
            from index in Enumerable.Range(0, cells.Count)
            select $"row {index}: " + string.Join(" | ", TextsIn((cells[index] as ViewCell)?.View));

        /// <summary>Taps the label with this text, or the image with this file, where the user would
        /// touch it: the nearest enclosing view with a tap recogniser.</summary>
        public static void Tap(string textOrImage)
        {
            var target = Find<View>().FirstOrDefault(v =>
                v is Label l && l.Text == textOrImage ||
                v is Image i && i.Source is FileImageSource f && f.File == textOrImage)
                ?? throw new InvalidOperationException("Nothing on screen shows " + textOrImage);
            Tap(target);
        }

        public static void Tap(View target)
        {
            for (Element e = target; e != null; e = e.Parent)
            {
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                {
                    if (view.IsEnabled)
                        foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                            tap.SendTapped(view);
                    return;
                }
            }
            throw new InvalidOperationException("Nothing to tap at " + target);
        }

        /// <summary>Types into the n-th text field (Entry or Editor) on screen.</summary>
        public static void Type(int field, string text) => Find<InputView>().ElementAt(field).Text = text;

        /// <summary>Picks a date in the named date picker, as the user does: opens it, sets the date, closes it.</summary>
        public static void PickDate(string name, DateTime date)
        {
            var picker = CurrentPage.FindByName<DatePicker>(name);
            ((IVisualElementController)picker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            picker.Date = date;
            ((IVisualElementController)picker).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        /// <summary>Taps the row of the list on screen.</summary>
        public static void TapRow(int index) => Find<ListView>().First().NotifyRowTapped(index, null);

        /// <summary>The hardware back button.</summary>
        public static bool Back() => Application.Current.MainPage.SendBackButtonPressed();
    }

    /// <summary>The main thread's loop: work posted from any thread runs here, in order.</summary>
    class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();

        public Thread Thread { get; } = Thread.CurrentThread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread)
                d(state);
            else
                using (var done = new ManualResetEventSlim())
                {
                    Post(s => { d(s); done.Set(); }, state);
                    done.Wait();
                }
        }

        public override SynchronizationContext CreateCopy() => this;

        public void RunPending()
        {
            while (queue.TryTake(out var work))
                work.Item1(work.Item2);
        }

        public void Wait(int ms)
        {
            if (queue.TryTake(out var work, ms))
                work.Item1(work.Item2);
        }
    }
}
