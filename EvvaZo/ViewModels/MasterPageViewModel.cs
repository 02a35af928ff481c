/*
 * Routes menu navigation. While subscribed, each "menuNavigation" message from MenuServices
 * carries a page name that is opened under NavigationPage/MainPage, so "SelectClientPage" becomes
 * "NavigationPage/MainPage/SelectClientPage". The subscription is dropped in OnNavigatedFrom.
 */
using System;
using System.Threading.Tasks;
using EvvaZo.Services;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace EvvaZo.ViewModels
{
    public class MasterPageViewModel : ViewModelBase
    {

        INavigationService _navigation;

       

        public MasterPageViewModel(INavigationService navigationService ) : base(navigationService)
        {

            _navigation = navigationService;

            MessagingCenter.Subscribe<MenuServices, string>(this, "menuNavigation", async (sender, page)  => {

                await _navigation.NavigateAsync("NavigationPage/MainPage/" + page);

            });

  
        }

       

        /// <summary>
        /// Navigates to the given path exactly as passed, with no prefix added.
        /// </summary>
        public async Task ReturnNavigation(String PageNavigation)
        {

            await _navigation.NavigateAsync(PageNavigation);
        }



        public override void OnNavigatedFrom(NavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);

            MessagingCenter.Unsubscribe<MenuServices, string>(this, "menuNavigation");
        }




    }
}
