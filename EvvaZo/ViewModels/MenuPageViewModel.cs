/*
 * Shows the menu built by MenuServices and runs the chosen entry. MenuList is generated once, at
 * construction. NavClient casts the tapped object to Menu and invokes its Action, so each entry
 * decides what happens when it is chosen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using EvvaZo.Models;
using EvvaZo.Services;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;


namespace EvvaZo.ViewModels
{
    public class MenuPageViewModel : BindableBase
    {
        INavigationService _navigationService;
        public IList<Menu> MenuList { get; }

        public ICommand NavClient
        {
            get;
            set;
        }

        public MenuPageViewModel(
            MenuServices menuServices,
            INavigationService navigationService)
        {
            MenuList = menuServices.GenerateMenu();
            NavClient = new Command(NavigationClient);
            _navigationService = navigationService;
        }

        public void NavigationClient(object menu)
        {
            var menuAux = (Menu)menu;
            menuAux.Action();
        }

    }
}
