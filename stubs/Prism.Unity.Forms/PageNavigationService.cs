// Stand-in for Prism for Xamarin.Forms (not served here): the navigation service, bound to a page (the one its
// view model belongs to) or to the application (it then works on MainPage), and the lifecycle calls it makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Navigation;
using Unity;
using Xamarin.Forms;

namespace Prism.Unity
{
    internal sealed class PageNavigationService : INavigationService
    {
        readonly PrismApplication _app;
        readonly Page _page;

        /// <param name="page">The page the service is bound to; null for the application-level service.</param>
        public PageNavigationService(PrismApplication app, Page page)
        {
            _app = app;
            _page = page;
        }

        public Task NavigateAsync(Uri uri, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true) =>
            NavigateAsync(uri.OriginalString, parameters, useModalNavigation, animated);

        public async Task NavigateAsync(string name, NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("No page to navigate to.", nameof(name));
            var segments = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length == 0)
                throw new ArgumentException($"No page to navigate to in '{name}'.", nameof(name));

            // Where the pages go: pushed onto target, or (target null) made the new MainPage.
            INavigation target = null;
            if (!name.StartsWith("/"))
                target = _page?.Navigation ?? _app.MainPage?.Navigation;
            NavigationPage newRoot = null;   // a NavigationPage built here, not yet MainPage
            var replacesMainPage = target == null;

            foreach (var segment in segments)
            {
                var segmentParameters = SegmentParameters(segment, parameters, out var pageName);
                var page = CreatePage(pageName);
                if (page is NavigationPage navigationPage)
                {
                    if (!replacesMainPage || newRoot != null || target != null)
                        throw new NotSupportedException($"'{pageName}' can only come first in a navigation that sets the main page, as in \"/NavigationPage/Login\".");
                    WatchPops(navigationPage);
                    newRoot = navigationPage;
                    target = navigationPage.Navigation;
                    continue;
                }

                OnNavigatingTo(page, segmentParameters);
                Page previous;
                List<Page> replaced = null;
                if (target == null)
                {
                    previous = SetMainPage(page, out replaced);
                    target = page.Navigation;
                }
                else if (newRoot != null)
                {
                    await target.PushAsync(page, false);
                    previous = SetMainPage(newRoot, out replaced);
                    newRoot = null;
                }
                else
                {
                    previous = target.NavigationStack.LastOrDefault();
                    await target.PushAsync(page, animated);
                }
                if (previous != null)
                    OnNavigatedFrom(previous, segmentParameters);
                if (replaced != null)
                    DestroyAll(replaced);
                OnNavigatedTo(page, segmentParameters);
            }

            // A navigation to a bare "/NavigationPage": an empty one becomes the main page.
            if (newRoot != null)
            {
                var previous = SetMainPage(newRoot, out var replaced);
                if (previous != null)
                    OnNavigatedFrom(previous, new NavigationParameters());
                DestroyAll(replaced);
            }
        }

        /// <summary>Pops the top page of the bound page's NavigationPage (the application-level service: of
        /// MainPage). The pop itself is handled by WatchPops, with these parameters.</summary>
        public async Task GoBackAsync(NavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            var navigationPage = _page != null ? NavigationPageOf(_page) : _app.MainPage as NavigationPage;
            if (navigationPage == null || navigationPage.Navigation.NavigationStack.Count < 2)
                return;
            var watcher = (PopWatcher)navigationPage.GetValue(PopWatcher.Property);
            if (watcher != null)
                watcher.PendingParameters = parameters;
            try
            {
                await navigationPage.PopAsync(animated);
            }
            finally
            {
                if (watcher != null)
                    watcher.PendingParameters = null;
            }
        }

        static NavigationPage NavigationPageOf(Page page)
        {
            for (Element e = page.Parent; e != null; e = e.Parent)
                if (e is NavigationPage navigationPage)
                    return navigationPage;
            return null;
        }

        Page CreatePage(string name)
        {
            if (!_app.Container.IsRegistered(typeof(object), name))
                throw new InvalidOperationException($"No page is registered for navigation under the name '{name}'.");
            return _app.Container.Resolve(typeof(object), name) as Page
                ?? throw new InvalidOperationException($"What is registered under '{name}' is not a page.");
        }

        /// <summary>The segment's own query merged with the parameters passed in (the query wins), mode New.</summary>
        static NavigationParameters SegmentParameters(string segment, NavigationParameters passed, out string pageName)
        {
            var question = segment.IndexOf('?');
            pageName = question < 0 ? segment : segment.Substring(0, question);
            var result = new NavigationParameters(question < 0 ? null : segment.Substring(question + 1));
            if (passed != null)
                foreach (var entry in passed.Entries)
                    if (!result.ContainsKey(entry.Key))
                        result.Add(entry.Key, entry.Value);
            result.NavigationMode = NavigationMode.New;
            return result;
        }

        /// <summary>Makes page the MainPage. Returns the old stack's top page, and in replaced the old stack's
        /// pages, top first, no longer watched for pops.</summary>
        Page SetMainPage(Page page, out List<Page> replaced)
        {
            var old = _app.MainPage;
            replaced = new List<Page>();
            if (old is NavigationPage oldNavigation)
            {
                UnwatchPops(oldNavigation);
                replaced.AddRange(oldNavigation.Navigation.NavigationStack.Reverse());
            }
            else if (old != null)
            {
                replaced.Add(old);
            }
            _app.MainPage = page;
            return replaced.FirstOrDefault();
        }

        static void DestroyAll(IEnumerable<Page> pages)
        {
            foreach (var page in pages)
                Destroy(page);
        }

        // The lifecycle calls, on the page and then on its view model.

        static void OnNavigatingTo(Page page, NavigationParameters parameters) =>
            Each<INavigatingAware>(page, aware => aware.OnNavigatingTo(parameters));

        static void OnNavigatedTo(Page page, NavigationParameters parameters) =>
            Each<INavigatedAware>(page, aware => aware.OnNavigatedTo(parameters));

        static void OnNavigatedFrom(Page page, NavigationParameters parameters) =>
            Each<INavigatedAware>(page, aware => aware.OnNavigatedFrom(parameters));

        static void Destroy(Page page) =>
            Each<IDestructible>(page, destructible => destructible.Destroy());

        static void Each<T>(Page page, Action<T> action) where T : class
        {
            var viewModel = page.BindingContext;
            if (page is T onPage)
                action(onPage);
            if (viewModel is T onViewModel && !ReferenceEquals(viewModel, page))
                action(onViewModel);
        }

        // Pops of a NavigationPage built here, by GoBackAsync or by a page's own Navigation.PopAsync().

        static void WatchPops(NavigationPage navigationPage)
        {
            var watcher = new PopWatcher();
            navigationPage.SetValue(PopWatcher.Property, watcher);
            navigationPage.Popped += watcher.OnPopped;
        }

        static void UnwatchPops(NavigationPage navigationPage)
        {
            if (navigationPage.GetValue(PopWatcher.Property) is PopWatcher watcher)
            {
                navigationPage.Popped -= watcher.OnPopped;
                navigationPage.ClearValue(PopWatcher.Property);
            }
        }

        sealed class PopWatcher
        {
            public static readonly BindableProperty Property =
                BindableProperty.CreateAttached("PrismPopWatcher", typeof(PopWatcher), typeof(PopWatcher), null);

            /// <summary>The parameters GoBackAsync passed, for the pop it started.</summary>
            public NavigationParameters PendingParameters;

            /// <summary>The page revealed gets OnNavigatedTo (mode Back); the page popped is destroyed.</summary>
            public void OnPopped(object sender, NavigationEventArgs e)
            {
                var parameters = new NavigationParameters();
                if (PendingParameters != null)
                    foreach (var entry in PendingParameters.Entries)
                        parameters.Add(entry.Key, entry.Value);
                PendingParameters = null;
                parameters.NavigationMode = NavigationMode.Back;
                var revealed = ((NavigationPage)sender).CurrentPage;
                if (revealed != null)
                    OnNavigatedTo(revealed, parameters);
                Destroy(e.Page);
            }
        }
    }
}
