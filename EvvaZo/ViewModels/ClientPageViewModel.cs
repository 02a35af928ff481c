/*
 * Lists all locally stored clients, filters them by a search text, runs a client sync and opens a
 * client's details. FillsClient reads the Client table on a background task into Clients, which
 * the page binds, and into ClientsOriginal, which keeps the full list for searching. SearchClient
 * narrows Clients from ClientsOriginal. SyncClient reloads the table and the last-sync time.
 * ToClientDetail passes the chosen client's Id as the "id" parameter that
 * ClientDetailsPageViewModel reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using EvvaZo.Models;
using EvvaZo.Services;
using EvvaZo.Sync;
using Prism.Navigation;
using Acr.UserDialogs;

namespace EvvaZo.ViewModels
{
    public class ClientPageViewModel : ViewModelBase
    {

        private SyncService syncService;
        private DatabaseServices _dataBase;
        private IProgressDialog ProgressDialog;
        public ICommand SearchClientCommand { get; set; }
        public string TextSearch { get; set; }
        public ICommand OpenDetailClient { get; }
        public ICommand SyncClientCommand { get; }

        private List<Client> _clientes;
        public List<Client> Clients
        {
            get { return _clientes; }

            set { SetProperty(ref _clientes, value); }
        }
        /// <summary>
        /// Full list from the last load. Searches always start from it, so clearing the text
        /// restores every client.
        /// </summary>
        public List<Client> ClientsOriginal;

        public IUserDialogs openDialog { get; }

        /// <summary>
        /// Time of the last client sync, taken from Settings at construction and again after each
        /// sync.
        /// </summary>
        private DateTime _lastSinc;
        public DateTime LastSinc
        {
            get { return _lastSinc; }
            set { SetProperty(ref _lastSinc, value); }
        }

        public ClientPageViewModel(
            DatabaseServices database,
            INavigationService navigationService,
            SyncService _syncService
            )
            : base(navigationService)
        {
            _dataBase = database;
            openDialog = UserDialogs.Instance;
            OpenDetailClient = new Command(ToClientDetail);
            SearchClientCommand = new Command(SearchClient);
            SyncClientCommand = new Command(SyncClient);
            syncService = _syncService;
            LastSinc = Settings.ClientLastUpdate;
        }

        public async System.Threading.Tasks.Task FillsClient()
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                Clients = _dataBase.DbConnection.Table<Client>().ToList();
                // Both names point to the same list object until a search assigns a new list to
                // Clients.
                ClientsOriginal = Clients;
            });
        }

        private async void SyncClient()
        {
            // Builds the client sync and runs it on its own. The reload afterwards shows the
            // synced rows.
            var clientSync = syncService.CreateSync<ClientSync>();
            await syncService.SyncAlone(clientSync);
           
            await FillsClient();

            LastSinc = Settings.ClientLastUpdate;
        }

        public void ShowDialog()
        {
            var config = new ProgressDialogConfig()
                .SetTitle("Aguarde")
                .SetIsDeterministic(true);

            ProgressDialog = openDialog.Progress(config);
        }

        public async void ToClientDetail(object ClientSelected)
        {
            NavigationParameters navigationParameters = new NavigationParameters();

            var client = (Client)ClientSelected;

            navigationParameters.Add("id", client.Id);

            await NavigationService.NavigateAsync("ClientDetailsPage", navigationParameters);
        }

        public override async void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            ShowDialog();

            // The dialog opened just above stays up until the client list has loaded.
            await FillsClient();

            ProgressDialog.Hide();
        }


        public void SearchClient()
        {
            // Matching ignores case by comparing upper-cased text across display name, fantasy
            // name, address and nickname, so "rua" matches an address of "Rua Central". A null or
            // empty text shows the full list again.
            if (!string.IsNullOrEmpty(TextSearch))
            {

                var clientes = ClientsOriginal.Where(o => o.DisplayName.ToUpper().Contains(TextSearch.ToUpper()) ||
                                                          o.Fantasy.ToUpper().Contains(TextSearch.ToUpper()) ||
                                                          o.Address.ToUpper().Contains(TextSearch.ToUpper()) ||
                                                          o.NickName.ToUpper().Contains(TextSearch.ToUpper())).ToList();

                Clients = clientes;
                return;

            }

            Clients = ClientsOriginal;

        }
    }
}
