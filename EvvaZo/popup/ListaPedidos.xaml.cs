/*
 * Popup page that shows a list of clients from a search and lets the user pick one or open a
 * client's details. The constructor copies each searched client into an observable collection
 * bound to ClientList. Tapping an item hands it to the caller's callback and closes the popup. The
 * OpenDetailClient command instead navigates to ClientDetailsPage with the client's id.
 */
using EvvaZo.Models;
using EvvaZo.Services;
using Prism.Navigation;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvvaZo.popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaPedidos : PopupPage
    {
        private List<Client> _clientesBuscados;
        private Models.Client _client { get; set; }
        private OrderService _orderService;
        private INavigationService _navigationService { get; set; }
        private ObservableCollection<Client> clients = new ObservableCollection<Client>();

        private Action<Client> _callback { get; set; }

        public ICommand OpenDetailClient { get; }

        public ListaPedidos(Action<Client> callback, List<Client> clientesBuscados, OrderService orderService, INavigationService navigationService)
        {
            InitializeComponent();
            OpenDetailClient = new Command(ToClientDetail);
            _clientesBuscados = clientesBuscados;
            _orderService = orderService;
            _navigationService = navigationService;
            _callback = callback;

            // The binding is set before the loop fills the collection. ObservableCollection raises
            // change notifications, so the added items still appear in the list.
            ClientList.ItemsSource = clients;

            // Each entry is a new Client holding only these six fields, and its other properties
            // keep their defaults. The callback therefore receives this copy, not the instance
            // from clientesBuscados.
            for (int i = 0; i < _clientesBuscados.Count; i++)
            {
                clients.Add(new Client()
                {
                    Name = _clientesBuscados[i].Name,
                    Id = _clientesBuscados[i].Id,
                    Fantasy = _clientesBuscados[i].Fantasy,
                    Address = _clientesBuscados[i].Address,
                    Neighborhood = _clientesBuscados[i].Neighborhood,
                    City = _clientesBuscados[i].City
                });
            }
        }

        public void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Client pedido = e.Item as Client;

            // The callback runs before the removal is started. The removal is not awaited, so the
            // handler returns while the popup may still be closing.
            _callback(pedido);
            PopupNavigation.RemovePageAsync(this);
        }
        public async void ToClientDetail(object ClientSelected)

        {
            Console.WriteLine("CHEGUEI ATÉ AQUI!!!!! 11111111");
            NavigationParameters parameters = new NavigationParameters();
            Console.WriteLine("CHEGUEI ATÉ AQUI!!!!! 22222222");
            // The cast throws if the command parameter is not a Client.
            Client client = (Client)ClientSelected;
            Console.WriteLine("CHEGUEI ATÉ AQUI!!!!! 33333333");
            parameters.Add("id", client.Id);
            Console.WriteLine("CHEGUEI ATÉ AQUI!!!!! 44444444");
            await _navigationService.NavigateAsync("ClientDetailsPage", parameters);

        }
        /// <summary>
        /// Only the XAML is loaded here: the callback, services and OpenDetailClient stay unset.
        /// </summary>
        public ListaPedidos()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back button. The popup then closes only through
            // an item tap or ClosingPopup.
            return true;
        }

        private void ClosingPopup(object sender, EventArgs e)
        {
            PopupNavigation.RemovePageAsync(this);
        }
    }
}
