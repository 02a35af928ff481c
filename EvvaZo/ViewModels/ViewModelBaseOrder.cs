/*
 * Adds the shared OrderService to the base view model. Its own NavigationService hides the base
 * property, and the constructor stores the same instance in both.
 */
using EvvaZo.Services;
using Prism.Navigation;

namespace EvvaZo.ViewModels
{
    public class ViewModelBaseOrder : ViewModelBase
    {

        protected INavigationService NavigationService { get; private set; }
        protected OrderService _orderService { get; private set; }

        public ViewModelBaseOrder(INavigationService navigationService, OrderService orderService) : base(navigationService)
        {
            NavigationService = navigationService;
            _orderService = orderService;
        }

    }
}
