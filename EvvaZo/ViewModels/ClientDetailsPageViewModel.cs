/*
 * Loads one client and that client's newest orders for display, and lets a chosen order be
 * reopened for editing. OnNavigatedTo reads the client Id from the navigation parameters on first
 * arrival and keeps it in ClientCod, so later arrivals reload the same client without parameters.
 * GetClient does the database reads on a background task and replaces Client and Orders, which the
 * page binds to. Choosing an order marks it as being edited, passes it to the shared order service
 * and moves to the order page.
 */
using System.Windows.Input;
using Prism.Navigation;
using EvvaZo.Models;
using Acr.UserDialogs;
using EvvaZo.Services;
using System.Collections.ObjectModel;
using SQLiteNetExtensions.Extensions;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;

namespace EvvaZo.ViewModels
{
    /// <summary>
    /// Shows one customer and up to three of their most recent orders, any of which can be reopened
    /// for editing.
    /// </summary>
    public class ClientDetailsPageViewModel : ViewModelBaseOrder
    {

        private IProgressDialog ProgressDialog;
        private DatabaseServices _database;
        /// <summary>
        /// Id of the client shown. A value of 0 means none has been loaded yet, which sends
        /// OnNavigatedTo down its first-arrival path.
        /// </summary>
        private int ClientCod;
        public IUserDialogs openDialog { get; }

        private Client _client;
        public Client Client
        {
            get { return _client; }
            set { SetProperty(ref _client, value); }
        }

        ObservableCollection<Order> _orders;

        public ObservableCollection<Order> Orders
        {
            get { return _orders; }
            set { SetProperty(ref _orders, value); }
        }


        public ICommand editOrder { get; }

        public ClientDetailsPageViewModel(
                DatabaseServices database,
                INavigationService navigationService,
                OrderService orderService) : base(navigationService, orderService)
        {
            _database = database;
            openDialog = UserDialogs.Instance;
            editOrder = new Command(toEditOrder);
            ClientCod = 0;

        }


        public void ShowDialog()
        {
            var config = new ProgressDialogConfig()
                .SetTitle("Aguarde")
                .SetIsDeterministic(true);

            ProgressDialog = openDialog.Progress(config);
        }
        public async System.Threading.Tasks.Task GetClient(int id)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                // SQLite-net Find returns null when no row has this Id, and Client is then null.
                Client = _database.DbConnection.Find<Client>(id);

                try
                {

                    // Every order is read with its child rows, then filtered in memory to this
                    // client and sorted by descending Id, so index 0 is the newest.
                    var orders = _database.DbConnection.GetAllWithChildren<Order>().Where(o => o.cliente.Id == id).OrderByDescending(o => o.Id).ToList();
                    var ordersSelected = new List<Order>();

                    int limit;

                    // Three or fewer orders are all taken; more are cut to three. With 2 orders, 2
                    // are shown; with 7, the 3 newest are shown.
                    if (orders.Count() <= 3)
                    {
                        limit = orders.Count();
                    }
                    else
                    {
                        limit = 3;
                    }

                    for (int i = 0; i < limit; i++)
                    {
                        ordersSelected.Add(orders[i]);
                    }
                    // A new collection replaces the old one, so the bound page gets one property
                    // change. An exception anywhere in this try block leaves Orders as it was.
                    Orders = new ObservableCollection<Order>(ordersSelected);
                }
                catch (System.Exception)
                {

                }

            });
        }

        public override async void OnNavigatedTo(NavigationParameters parameters)
        {
            // On first arrival the progress dialog is shown, the client named by the "id"
            // parameter is loaded and its Id is remembered. Later arrivals, such as coming back to
            // this page, reload with the stored Id, without the dialog and without the base call.
            if (ClientCod == 0)
            {
                base.OnNavigatedTo(parameters);
                ShowDialog();
                await GetClient((int)parameters["id"]);
                ClientCod = (int)parameters["id"];
                ProgressDialog.Hide();
            }
            else { await GetClient(ClientCod); }

        }


        public async void toEditOrder(object OrderSelected)
        {

            var order = (Order)OrderSelected;

            // The order is marked before it is handed to the order service and OrderConsultPage is
            // opened.
            order.editing = true;

            _orderService.CreateOrEditOrder(order);

            await NavigationService.NavigateAsync("OrderConsultPage");

        }

    }

}
