/*
 * Serves as the base for Prism page view models. It keeps the injected navigation service and a
 * bindable Title whose setter raises change notification through SetProperty. It also gives empty
 * virtual navigation and Destroy hooks for pages to override.
 */
using Prism.Mvvm;
using Prism.Navigation;

namespace EvvaZo.ViewModels
{
    public class ViewModelBase : BindableBase, INavigationAware, IDestructible
    {
        private string _title;
        protected INavigationService NavigationService { get; private set; }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;         

        }

        public virtual void OnNavigatedFrom(NavigationParameters parameters) {}
        public virtual void OnNavigatedTo(NavigationParameters parameters) {}
        public virtual void OnNavigatingTo(NavigationParameters parameters) {}

        public virtual void Destroy()
        {
        }
    }
}
