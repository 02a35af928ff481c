/*
 * Builds the side menu entries. Selecting an entry does not navigate by itself; it broadcasts the
 * target page name through Xamarin.Forms MessagingCenter to whatever subscriber listens on
 * "menuNavigation".
 */
using EvvaZo.Models;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace EvvaZo.Services
{
    public class MenuServices
    {
        private INavigationService _navigation;

        public MenuServices(INavigationService navigationService)
        {
            this._navigation = navigationService;
        }

        public IList<Menu> GenerateMenu()
        {

            List<Menu> menus = new List<Menu>();

            menus.Add(CreateMenuItem("Pedidos", "ListOrderPage"));
            menus.Add(CreateMenuItem("Clientes", "ClientPage"));
            menus.Add(CreateMenuItem("Produtos", "ProductsPage"));
            menus.Add(CreateMenuItem("Formas de pagamento", "PaymentMethodsPage"));
            menus.Add(CreateMenuItem("Condições de pagamento", "PaymentCondition"));

            return menus;
        }

        private Menu CreateMenuItem(string name, string pageTo)
        {
            // The lambda captures pageTo, so each item sends its own page name when its Action
            // runs.
            return new Menu() {Nome = name, Action = () => {
                MenuNavigatingMessage(pageTo);
            } };
        }

        public void MenuNavigatingMessage(string pageName)
        {
            // A subscriber receives this only if it registers with sender type MenuServices and
            // argument type string.
            MessagingCenter.Send<MenuServices, string>(this, "menuNavigation", pageName);
        }


    }
}
