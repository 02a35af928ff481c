/*
 * Loads the active clients from the local SQLite database, lets the user mark one for the current
 * order, and moves on to product selection after a confirmation. OnNavigatedTo shows a progress
 * dialog and awaits FillsClient. FillsClient keeps the full list in ClientsOriginal and marks any
 * client the order service already holds. SearchClient points Clients either at a filtered copy of
 * that list or back at the list itself. SetClientSelected moves the single mark in both lists and
 * sets ClientExist, which enables the command that calls AlertClientSelect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using EvvaZo.Models;
using EvvaZo.Services;
using SQLite;
using Xamarin.Forms;
using System.Windows.Input;

namespace EvvaZo.ViewModels
{
    public class SelectClientPageViewModel : ViewModelBaseOrder
    {
        public IPageDialogService _dialogService;
        private IProgressDialog ProgressDialog;
        private DatabaseServices _dataBase;

        public string TextSearch { get; set; }

        private ObservableCollection<ClientSelected> _clientes;
        public ICommand searchClientCommand { get; set; }

        public ObservableCollection<ClientSelected> Clients
        {
            get => _clientes;
            set
            {
                SetProperty(ref _clientes, value);
            }
        }

        /// <summary>
        /// The full list as loaded. Clients is either this same instance or a filtered copy made
        /// from it, and SetClientSelected tells the two apart by reference.
        /// </summary>
        private ObservableCollection<ClientSelected> ClientsOriginal;

        /// <summary>
        /// Starts false in the constructor and only becomes true once a client is marked, either by
        /// loading or by a tap.
        /// </summary>
        private bool _clientExist;


        public bool ClientExist
        {
            get { return _clientExist; }
            set { SetProperty(ref _clientExist, value); }
        }

        public ICommand SetClientSelected_Command { get; }

        public ICommand NavigationSelectProducts_Command { get; }

        public IUserDialogs openDialog { get; }

        public SelectClientPageViewModel(DatabaseServices database, INavigationService navigationService, IPageDialogService dialogService, OrderService orderService) : base(navigationService, orderService)
        {
            CanSelectProduct();
            _dialogService = dialogService;
            _dataBase = database;
            openDialog = UserDialogs.Instance;

            SetClientSelected_Command = new Command(SetClientSelected);

            // ObservesProperty re-runs CanSelectProduct whenever ClientExist raises a change, so
            // the button enables as soon as a client is marked.
            NavigationSelectProducts_Command = new DelegateCommand(AlertClientSelect, CanSelectProduct).ObservesProperty(() => ClientExist);
            ClientExist = false;
            searchClientCommand = new Command(SearchClient);
        }

        private bool CanSelectProduct()
        {
            return ClientExist;
        }

        public async System.Threading.Tasks.Task FillsClient()
        {
            // Read before loading, so that a client already on the order shows as marked when the
            // page opens again.
            Client clientSelected = _orderService.GetClientOder();
            List<ClientSelected> clients = new List<ClientSelected>();

            await System.Threading.Tasks.Task.Run(() =>
            {
                // Keeps only rows whose Inative is 0, sorted by NickName.
                _dataBase.DbConnection.Table<Client>().OrderBy(o => o.NickName).Where(o => o.Inative == 0).ToList().ForEach(item =>
                {

                    clients.Add(new ClientSelected() { client = item, idClientNome = item.idClientName });

                });
            });

            // The list is built in the background; Clients and ClientExist are bound, so they
            // are set on the calling (UI) thread.
            Clients = new ObservableCollection<ClientSelected>(clients);
            ClientsOriginal = Clients;
            if (clientSelected != null)
            {

                // If the stored client is not in the loaded list, FirstOrDefault gives null and
                // IndexOf returns -1. Nothing is then marked and ClientExist keeps its current
                // value.
                int idx = Clients.IndexOf(Clients.Where(o => o.client.Id == clientSelected.Id).FirstOrDefault());
                if (idx > -1)
                {
                    Clients[idx].selected = true;
                    ClientExist = true;
                }
            }
            CanSelectProduct();
        }

        public void ShowDialog()
        {
            var config = new ProgressDialogConfig()
                .SetTitle("Aguarde")
                .SetIsDeterministic(true);
            ProgressDialog = openDialog.Progress(config);

        }

        public override async void OnNavigatedTo(NavigationParameters parameters)

        {
            base.OnNavigatedTo(parameters);
            ShowDialog();
            await FillsClient();

            ProgressDialog.Hide();
        }

        public void SetClientSelected(Object client)
        {
            // Finds the currently marked row, or -1 if none is marked. Putting the same item back
            // at its index makes the ObservableCollection raise a Replace, so the row redraws
            // unmarked.
            var idxSel = Clients.IndexOf(Clients.Where(o => o.selected == true).FirstOrDefault());

            if (idxSel > -1)
            {
                var old = Clients[idxSel];
                old.selected = false;
                Clients[idxSel] = old;
            }

            var clientSelected = (ClientSelected)client;

            var idx = Clients.IndexOf(Clients.Where(o => o.client.Id == clientSelected.client.Id).FirstOrDefault());

            // A fresh item goes into the slot so the list raises a Replace for the row. When the
            // tapped client was already marked, the step above has just cleared it, so the
            // negation sets it back to true: a second tap keeps it selected.
            var updateItem = new ClientSelected();
            updateItem.client = Clients[idx].client;
            updateItem.selected = !Clients[idx].selected;
            updateItem.idClientNome = Clients[idx].client.idClientName;


            Clients[idx] = updateItem;
            // Under a search the mark moves in the whole list too, where the old one may be hidden.
            if (Clients != ClientsOriginal)
            {
                // Clears every mark in the full list, then puts the new item where that client
                // sits. Items in the filtered copy come from ClientsOriginal, so the client is
                // found there.
                ClientsOriginal.Where(o => o.selected).ToList().ForEach(o => o.selected = false);
                ClientsOriginal[ClientsOriginal.IndexOf(ClientsOriginal.First(o => o.client.Id == updateItem.client.Id))] = updateItem;
            }

            // AlertClientSelect later reads the confirmation details from
            // _orderService.Order.cliente.
            _orderService.SetClientOder(clientSelected);
            ClientExist = true;
        }

        public async void AlertClientSelect()
        {
            string nickname = _orderService.Order.cliente.NickName;
            string address = _orderService.Order.cliente.Address;
            string number = _orderService.Order.cliente.Number;
            string city = _orderService.Order.cliente.City;
            string complement = _orderService.Order.cliente.Complement;
            string neighborhood = _orderService.Order.cliente.Neighborhood;

            // Builds the confirmation text from nickname, address, number, neighborhood and city.
            // Navigation happens only when the user answers "Sim".
            var message = " Cliente selecionado: " + Environment.NewLine + " " + nickname + " " + Environment.NewLine + address + ", " + number + " - " + neighborhood + ", " + city + Environment.NewLine + Environment.NewLine + "Deseja continuar?";
            var display = await _dialogService.DisplayAlertAsync("Atenção", message, "Sim", "Não");
            if (display)
            {
                NavToSelectProducts();
            }

        }

        public async void NavToSelectProducts()
        {
            await NavigationService.NavigateAsync("SelectProductsPage");
        }

        public void SearchClient()
        {
            if (!string.IsNullOrEmpty(TextSearch))
            {
                // Matches case-insensitively by upper-casing both sides and keeps a client if any
                // of six fields contains the text. For example, "cent" matches neighborhood
                // "Centro". The search always starts from ClientsOriginal, so a new search does
                // not narrow the previous result.
                var resultado = ClientsOriginal.Where(o => o.client.idClientName.ToUpper().Contains(TextSearch.ToUpper())
                    || o.client.Fantasy.ToUpper().Contains(TextSearch.ToUpper())
                    || o.client.Name.ToUpper().Contains(TextSearch.ToUpper())
                    || o.client.Address.ToUpper().Contains(TextSearch.ToUpper())
                    || o.client.Neighborhood.ToUpper().Contains(TextSearch.ToUpper())
                    || o.client.City.ToUpper().Contains(TextSearch.ToUpper())
               ).ToList();
                Clients = new ObservableCollection<ClientSelected>(resultado);
                return;
            }
            // Null or empty text restores the original instance. That makes Clients ==
            // ClientsOriginal again, so SetClientSelected skips the second update.
            Clients = ClientsOriginal;
        }
    }
}
