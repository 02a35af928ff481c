// Stand-in for Prism.Forms with Prism.Unity.Forms (not served by the registry): the Prism
// application on a Unity container, its registry, and the page dialog service.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplication : Application
    {
        private readonly Dictionary<string, Type> _pages = new Dictionary<string, Type>();

        protected IUnityContainer Container { get; } = new UnityContainer();

        protected INavigationService NavigationService { get; }

        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            NavigationService = new PageNavigationService(this, null);
            Container.RegisterInstance(NavigationService);
            Container.RegisterSingleton<IPageDialogService, PageDialogService>();
            var registry = new ContainerRegistry(Container, _pages);
            initializer?.RegisterTypes(registry);
            RegisterTypes(registry);
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        /// <summary>
        /// A page registered under the name, with its view model when its XAML does not set
        /// AutowireViewModel.
        /// </summary>
        internal Page CreatePage(string name)
        {
            if (!_pages.TryGetValue(name, out var type))
                throw new ArgumentException("No page is registered for navigation as " + name);
            // The page is made with Activator rather than by the container, so its constructor
            // takes no arguments and gets nothing injected. Prism resolves pages through its
            // container.
            var page = (Page)Activator.CreateInstance(type);
            if (!page.IsSet(Mvvm.ViewModelLocator.AutowireViewModelProperty))
                Mvvm.ViewModelLocator.Autowire(page);
            return page;
        }

        /// <summary>
        /// Each view model gets a navigation service bound to its own page.
        /// </summary>
        internal object CreateViewModel(Type type, Page page) =>
            Container.Resolve(type, new DependencyOverride(typeof(INavigationService), new PageNavigationService(this, page)));
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry Register<T>();
        IContainerRegistry RegisterSingleton<T>();
        IContainerRegistry RegisterInstance<T>(T instance);
        IContainerRegistry RegisterForNavigation<TView>(string name) where TView : Page;
    }

    internal class ContainerRegistry : IContainerRegistry
    {
        private readonly IUnityContainer _container;
        private readonly Dictionary<string, Type> _pages;

        public ContainerRegistry(IUnityContainer container, Dictionary<string, Type> pages)
        {
            _container = container;
            _pages = pages;
        }

        public IContainerRegistry Register<T>()
        {
            _container.RegisterType<T>();
            return this;
        }

        public IContainerRegistry RegisterSingleton<T>()
        {
            _container.RegisterSingleton<T>();
            return this;
        }

        public IContainerRegistry RegisterInstance<T>(T instance)
        {
            _container.RegisterInstance(instance);
            return this;
        }

        public IContainerRegistry RegisterForNavigation<TView>(string name) where TView : Page
        {
            // Only the name-to-type map is filled. Prism's RegisterForNavigation also registers
            // the page type with the container under that name.
            _pages[name] = typeof(TView);
            return this;
        }
    }
}

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);
    }

    /// <summary>
    /// Hands each alert on to Xamarin.Forms, through the page on screen.
    /// </summary>
    public class PageDialogService : IPageDialogService
    {
        public Task DisplayAlertAsync(string title, string message, string cancelButton) =>
            Application.Current.MainPage.DisplayAlert(title, message, cancelButton);

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton) =>
            Application.Current.MainPage.DisplayAlert(title, message, acceptButton, cancelButton);
    }
}
