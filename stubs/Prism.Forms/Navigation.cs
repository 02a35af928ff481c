// Stand-in for Prism.Forms (not served by the registry): page navigation by registered names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public class NavigationParameters : Dictionary<string, object>
    {
        public new object this[string key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }
    }

    public interface INavigationAware
    {
        void OnNavigatedFrom(NavigationParameters parameters);
        void OnNavigatedTo(NavigationParameters parameters);
        void OnNavigatingTo(NavigationParameters parameters);
    }

    public interface IDestructible
    {
        void Destroy();
    }

    public interface INavigationService
    {
        Task NavigateAsync(string name);
        Task NavigateAsync(string name, NavigationParameters parameters);
        Task<bool> GoBackAsync();
    }

    /// <summary>
    /// The navigation service of one page (or, with no page, of the application). A leading "/"
    /// replaces the whole screen; from a MasterDetailPage the path becomes its new detail; from a
    /// page inside a NavigationPage each name is pushed onto it.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        private readonly PrismApplication _app;
        private readonly Page _page;

        public PageNavigationService(PrismApplication app, Page page)
        {
            _app = app;
            _page = page;
        }

        /// <summary>
        /// The NavigationPage that the page is, or stands in.
        /// </summary>
        private NavigationPage Navigation => _page as NavigationPage ?? _page?.Parent as NavigationPage;

        public Task NavigateAsync(string name) => NavigateAsync(name, null);

        public async Task NavigateAsync(string name, NavigationParameters parameters)
        {
            // The navigation service of an application that is no longer running does nothing.
            if (Application.Current != _app)
                return;
            parameters = parameters ?? new NavigationParameters();
            var names = new Queue<string>(name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            var created = new List<Page>();
            var navigation = Navigation;
            var master = _page as MasterDetailPage ?? (navigation == null ? _page?.Parent as MasterDetailPage : null);

            if (name.StartsWith("/") || _page == null || (master == null && navigation == null))
            {
                var old = _app.MainPage;
                _app.MainPage = await Build(names, created, parameters);
                Leave(old, true);
            }
            else if (master != null)
            {
                var old = master.Detail;
                master.Detail = await Build(names, created, parameters);
                master.IsPresented = false;
                Leave(old, true);
            }
            else
            {
                var previous = navigation.CurrentPage;
                while (names.Count > 0)
                    await navigation.PushAsync(await Build(names, created, parameters), false);
                Leave(previous, false);
            }

            foreach (var page in created)
                Aware(page)?.OnNavigatedTo(parameters);
        }

        public async Task<bool> GoBackAsync()
        {
            var navigation = Navigation;
            if (Application.Current != _app || navigation == null || navigation.StackDepth < 2)
                return false;
            var page = await navigation.PopAsync(false);
            Leave(page, true);
            Aware(navigation.CurrentPage)?.OnNavigatedTo(new NavigationParameters());
            return true;
        }

        /// <summary>
        /// Creates the page of the first name and places the names after it inside: the detail of
        /// a MasterDetailPage, the stack of a NavigationPage.
        /// </summary>
        private async Task<Page> Build(Queue<string> names, List<Page> created, NavigationParameters parameters)
        {
            var page = _app.CreatePage(names.Dequeue());
            created.Add(page);
            Aware(page)?.OnNavigatingTo(parameters);
            if (names.Count > 0 && page is MasterDetailPage master)
            {
                master.Detail = await Build(names, created, parameters);
            }
            else if (page is NavigationPage navigation)
            {
                while (names.Count > 0)
                    await navigation.PushAsync(await Build(names, created, parameters), false);
            }
            return page;
        }

        /// <summary>
        /// The page that leaves the screen gets OnNavigatedFrom; thrown away, it and the pages
        /// inside it are destroyed as well.
        /// </summary>
        private static void Leave(Page page, bool destroy)
        {
            if (page == null)
                return;
            foreach (var left in destroy ? Pages(page) : new[] { page })
            {
                Aware(left)?.OnNavigatedFrom(new NavigationParameters());
                if (destroy)
                    (left.BindingContext as IDestructible)?.Destroy();
            }
        }

        private static IEnumerable<Page> Pages(Page page)
        {
            var inside = page is MasterDetailPage master ? new[] { master.Master, master.Detail }
                : page is NavigationPage navigation ? navigation.Navigation.NavigationStack.ToArray()
                : new Page[0];
            return new[] { page }.Concat(inside.Where(p => p != null).SelectMany(Pages));
        }

        private static INavigationAware Aware(Page page) => page?.BindingContext as INavigationAware;
    }
}
