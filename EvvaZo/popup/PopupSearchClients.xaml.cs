/*
 * Shows a popup listing copies of the supplied clients. Tapping an item hands the chosen client to
 * the caller's callback and closes the popup. The OpenDetailClient command navigates to the client
 * detail page by id. The back button is swallowed, so the popup closes only through a tap or the
 * ClosingPopup handler.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Collections.Generic;
using EvvaZo.Models;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using EvvaZo.Services;
using Rg.Plugins.Popup.Services;
using System;
namespace EvvaZo.popup
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PopupSearchClients : PopupPage
    {


		private List<Client> _clientesBuscados;
		private OrderService _orderService;
		private INavigationService _navigationService;
		private Action<Client> _callback;
		private Action<string> receiveItem;
		private List<Client> listAux;
		private Client _client { get; set; }
        ObservableCollection<Client> clients = new ObservableCollection<Client>();
        public ICommand OpenDetailClient { get; }
        public PopupSearchClients( Action<Client> callback, List<Client> clientesBuscados,OrderService orderService, INavigationService navigationService)
        {
            InitializeComponent();
			OpenDetailClient = new Command(ToClientDetail);
			_clientesBuscados = clientesBuscados;
			_orderService = orderService;
			_navigationService = navigationService;
			_callback = callback;
			// ItemsSource is bound before the loop, so each Add updates the list through the
			// ObservableCollection's change notifications.
			ClientList.ItemsSource = clients;
			for (int i = 0; i < _clientesBuscados.Count; i++)
			{
				// Only name, id, fantasy, address, neighborhood and city are copied; other Client
				// fields keep their defaults.
				clients.Add(new Client { Name = _clientesBuscados[i].Name, Id = _clientesBuscados[i].Id, Fantasy = _clientesBuscados[i].Fantasy,
				Address = _clientesBuscados[i].Address, Neighborhood = _clientesBuscados[i].Neighborhood,City = _clientesBuscados[i].City
				});
			}
        }

		public void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// An item that isn't a Client reaches the callback as null.
			Client selectedClient = e.Item as Client;
			_callback(selectedClient);
			PopupNavigation.RemovePageAsync(this, true);
		}
		public async void ToClientDetail(object ClientSelected)
        {
            NavigationParameters parameters = new NavigationParameters();
            Client selectedClient = (Client)ClientSelected;
            parameters.Add("id", selectedClient.Id);
			await _navigationService.NavigateAsync("ClientDetailsPage", parameters);
        }

        /// <summary>
        /// Only loads the XAML; the callback, services and list stay unset.
        /// </summary>
        public PopupSearchClients()
        {
            InitializeComponent();
        }

    	protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so the popup stays open.
            return true;
        }
        void ClosingPopup(object sender, EventArgs e)
        {

            PopupNavigation.RemovePageAsync(this,true);

        }
    }
}
