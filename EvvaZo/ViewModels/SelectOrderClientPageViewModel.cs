/*
 * Loads every order of one client from the local SQLite database, attaches its products, client,
 * payment condition and payment method, and lists them with the highest Id first. On first arrival
 * OnNavigatedTo takes the client id from the "id" navigation parameter, then keeps it in ClientCod
 * so later arrivals reload the same client. toEditOrder flags the tapped order as being edited,
 * hands it to the order service and opens OrderConsultPage.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Prism.Commands;
using Xamarin.Forms;
using EvvaZo.Models;
using Prism.Navigation;
using EvvaZo.Services;
using System.Windows.Input;


namespace EvvaZo.ViewModels
{
    internal class SelectOrderClientPageViewModel : ViewModelBaseOrder
    {
        private IProgressDialog ProgressDialog;
        private DatabaseServices _dataBase;
        public ICommand editOrder { get; }
        /// <summary>
        /// The full sorted list; Orders is set to this same instance.
        /// </summary>
        private IList<Order> OrdersWithoutFilter;

        private IList<Order> _orders;

        private INavigationService _navigationService;
        /// <summary>
        /// 0 means no client has been loaded yet. It is set after the first load and decides which
        /// branch OnNavigatedTo takes.
        /// </summary>
        private int ClientCod { get; set; }

        private OrderService _orderService;

        List<Client> clientSelected;

        public IUserDialogs openDialog { get; }

        public IList<Order> Orders
        {
            get => _orders;
            set
            {
                SetProperty(ref _orders, value);
            }
        }

        public SelectOrderClientPageViewModel(DatabaseServices database, INavigationService navigationService, OrderService orderService) : base(navigationService, orderService)
        {
            _navigationService = navigationService;
            _orderService = orderService;
            _dataBase = database;
            openDialog = UserDialogs.Instance;
            editOrder = new Command(toEditOrder);
        }

        public void ShowDialog()
        {
            var config = new ProgressDialogConfig()
                .SetTitle("Aguarde")
                .SetIsDeterministic(true);
            ProgressDialog = openDialog.Progress(config);
        }

        public async System.Threading.Tasks.Task FillsOrders(int idCliente)
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                // Each order is filled by separate queries: its ProductSelected rows, each product
                // with its Preprod, then client, payment condition and payment method. That is 1 +
                // n×(4 + 2k) queries in all; 3 orders with 2 products each take 1 + 3×8 = 25.
                var OrdersNoFiltered = _dataBase.DbConnection.Table<Order>().Where(o => o.IdClient == idCliente).ToList();

                for (int i = 0; i < OrdersNoFiltered.Count(); i++)
                {
                    var order = OrdersNoFiltered[i];

                    var p = _dataBase.DbConnection.Table<ProductSelected>().Where(o => o.orderid == order.Id).ToList();
                    for (int j = 0; j < p.Count(); j++)
                    {
                        var pId = p[j].productId;
                        var prod = _dataBase.DbConnection.Table<Product>().Where(o => o.Id == pId).FirstOrDefault();
                        var prepro = _dataBase.DbConnection.Table<Preprod>().Where(o => o.IdProduto == pId).FirstOrDefault();
                        // The Preprod row found by IdProduto is attached to the product before the
                        // product is set on its ProductSelected row.
                        prod.Preprod = prepro;
                        p[j].product = prod;
                    }
                    OrdersNoFiltered[i].products = p;

                    var client = _dataBase.DbConnection.Table<Client>().Where(o => o.Id == order.IdClient).FirstOrDefault();
                    OrdersNoFiltered[i].cliente = client;
                    var paymentConditionSelected = _dataBase.DbConnection.Table<PaymentCondition>().Where(o => o.Id == order.idPaymentCondition).FirstOrDefault();
                    OrdersNoFiltered[i].paymentCondition = paymentConditionSelected;
                    var paymentMethodSelected = _dataBase.DbConnection.Table<PaymentMethods>().Where(o => o.Id == order.idpaymentMethods).FirstOrDefault();
                    OrdersNoFiltered[i].paymentMethods = paymentMethodSelected;

                }
                // Sorted by Id descending, so the order with the highest Id comes first.
                OrdersWithoutFilter = OrdersNoFiltered.OrderByDescending(o => o.Id).ToList();
                Orders = OrdersWithoutFilter;
            });
            ProgressDialog.Hide();

        }

        public async void toEditOrder(object OrderSelected)
        {

            var orderSelected = (Order)OrderSelected;
            // The flag is set on the same object held in Orders before CreateOrEditOrder receives
            // it.
            orderSelected.editing = true;
            _orderService.CreateOrEditOrder(orderSelected);
            await NavigationService.NavigateAsync("OrderConsultPage");
        }

        public async override void OnNavigatedTo(NavigationParameters parameters)
        {

            // The first arrival reads "id" as an int. Later arrivals, such as returning from
            // OrderConsultPage, reload with the stored id, so edits made there show up in the
            // list.
            if (ClientCod == 0)
            {
                base.OnNavigatedTo(parameters);
                ShowDialog();
                await FillsOrders((int)parameters["id"]);
                ClientCod = (int)parameters["id"];

                ProgressDialog.Hide();


            }
            else
            {
                await FillsOrders(ClientCod);

            }


        }




    }
}
