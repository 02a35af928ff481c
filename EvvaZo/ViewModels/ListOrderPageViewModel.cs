/*
 * Pages through the logged-in seller's orders in windows of Order Ids, newest first, and opens a
 * client search popup or an order for editing. QtdTotRecords takes the Id of the Order table's
 * last row and places the first window just below it. FillsOrders then reads the seller's orders
 * in that window and attaches their products, Preprod rows, client and payment details. The four
 * paging commands move RecordPosition and Records and reload. Every window read depends on these
 * shared fields, so QtdTotRecords must run before the first read, as OnNavigatedTo does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using EvvaZo.Models;
using Prism.Commands;
using Prism.Mvvm;
using Xamarin.Forms;
using EvvaZo.Interfaces;
using Prism.Navigation;
using EvvaZo.Services;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using EvvaZo.popup;

namespace EvvaZo.ViewModels
{
    public class ListOrderPageViewModel : ViewModelBaseOrder
    {
        private IProgressDialog ProgressDialog;
        private DatabaseServices _dataBase;
        /// <summary>
        /// Orders of the current window, newest first, before the count limit. Search restores
        /// Orders from it.
        /// </summary>
        private IList<Order> OrdersWithoutFilter;
        private IList<Order> _orders;
        public string TextSearch { get; set; }

        private INavigationService _navigationService;

        private OrderService _orderService;
        public ICommand editOrder { get; }

        public ICommand SearchCommand { get; }
        public ICommand FirstRecordsCommand { get; }
        public ICommand FirstNRecordsCommand { get; }
        public ICommand LastRecordsCommand { get; }
        public ICommand LastNRecordsCommand { get; }
        public ICommand BuscarCommand { get; }
        public IUserDialogs openDialog { get; }

        public IList<Order> Orders
        {
            get { return _orders; }
            set { SetProperty(ref _orders, value); }
        }
        /// <summary>
        /// Window width in Ids. Each paging command resets it to 10 before use, because LastRecords
        /// can shrink it.
        /// </summary>
        int Records = 10;
        /// <summary>
        /// Lowest Id of the current window. It can go below zero, which only widens the range that
        /// is read.
        /// </summary>
        int RecordPosition;
        /// <summary>
        /// The Id of the last Order row.
        /// </summary>
        int LastRecordId;

        public ListOrderPageViewModel(
            DatabaseServices database,
            INavigationService navigationService,
            OrderService orderService)
            : base(navigationService, orderService)
        {
            _navigationService = navigationService;
            _orderService = orderService;
            _dataBase = database;
            openDialog = UserDialogs.Instance;
            editOrder = new Command(toEditOrder);
            SearchCommand = new Command(Search);
            FirstRecordsCommand = new Command(FirstRecords);
            FirstNRecordsCommand = new Command(FirstNRecords);
            LastNRecordsCommand = new Command(LastNRecords);
            LastRecordsCommand = new Command(LastRecords);
            BuscarCommand = new Command(Buscar);
        }

        public void ShowDialog()
        {
            var config = new ProgressDialogConfig()
                .SetTitle("Aguarde")
                .SetIsDeterministic(true);

            ProgressDialog = openDialog.Progress(config);
        }

        public async System.Threading.Tasks.Task FillsOrders()
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                // The window covers Ids from RecordPosition to RecordPosition + Records,
                // inclusive. With LastRecordId 25 and Records 10, Ids 15 to 25 are read.
                var RecordPositionLast = RecordPosition + Records;

                // Only orders of the logged-in seller are read, so a window can hold fewer orders
                // than its span of Ids.
                int idVendedor = AuthServices.UserAuth.Vendedor.Id;

                var orders = _dataBase.DbConnection.Table<Order>().Where(o => o.Id >= RecordPosition && o.Id <= RecordPositionLast && o.idVendedor == idVendedor).ToList();

                for (int i = 0; i < orders.Count(); i++)
                {

                    var order = orders[i];

                    // Each selected product gets its product row and the last matching Preprod row
                    // attached. A product with no Preprod row gets null.
                    var productSelecteds = _dataBase.DbConnection.Table<ProductSelected>().Where(o => o.orderid == order.Id).ToList();

                    for (int j = 0; j < productSelecteds.Count(); j++)
                    {
                        var productId = productSelecteds[j].productId;
                        var product = _dataBase.DbConnection.Table<Product>().Where(o => o.Id == productId).FirstOrDefault();

                        var preprod = _dataBase.DbConnection.Table<Preprod>().Where(o => o.IdProduto == productId).LastOrDefault();

                        product.Preprod = preprod;

                        productSelecteds[j].product = product;

                    }


                    orders[i].products = productSelecteds;

                    var client = _dataBase.DbConnection.Table<Client>().Where(o => o.Id == order.IdClient).FirstOrDefault();

                    orders[i].cliente = client;

                    var paymentCondition = _dataBase.DbConnection.Table<PaymentCondition>().Where(o => o.Id == order.idPaymentCondition).FirstOrDefault();

                    orders[i].paymentCondition = paymentCondition;

                    var paymentMethod = _dataBase.DbConnection.Table<PaymentMethods>().Where(o => o.Id == order.idpaymentMethods).FirstOrDefault();

                    orders[i].paymentMethods = paymentMethod;

                    // CodUltimoPedido joins this order's Id and LastRecordId, so order 18 with
                    // LastRecordId 25 gives "18/25". This expects a row whose Id is LastRecordId
                    // to exist.
                    var ultimoPedido = _dataBase.DbConnection.Table<Order>().Where(o => o.Id == LastRecordId).OrderByDescending(o => o.Id).ToList();

                    orders[i].CodUltimoPedido = orders[i].Id.ToString() + '/' + ultimoPedido[0].Id.ToString();

                }

                // Newest first. At most Records entries of this list are shown.
                OrdersWithoutFilter = orders.OrderByDescending(o => o.Id).ToList();
            });
            // Set after the background work, on the calling (UI) thread, since Orders is bound;
            // and whatever the search box holds, so that paging always shows its window.
            Orders = OrdersWithoutFilter.Take(Records).ToList();
            // ProgressDialog must already be set when this runs. The paging commands reuse the
            // dialog last opened by OnNavigatedTo or Buscar.
            ProgressDialog.Hide();
        }


        public async System.Threading.Tasks.Task QtdTotRecords()
        {
            await System.Threading.Tasks.Task.Run(() =>
            {
                // With no orders, LastRecordId keeps its earlier value, which is 0 on first use,
                // and RecordPosition becomes negative.
                if (_dataBase.DbConnection.Table<Order>().Count() > 0)
                {
                    var OrderLast = _dataBase.DbConnection.Table<Order>().Last();

                    LastRecordId = OrderLast.Id;

                }

                // Places the window so that it ends at LastRecordId.
                RecordPosition = LastRecordId - Records;

            });
        }

        public async void toEditOrder(object OrderSelected)
        {

            var order = (Order)OrderSelected;

            order.editing = true;

            _orderService.CreateOrEditOrder(order);

            await NavigationService.NavigateAsync("OrderConsultPage");

        }


        public override async void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // ShowDialog sets ProgressDialog before FillsOrders hides it. QtdTotRecords must
            // finish first so that the window is placed.
            ShowDialog();

            await QtdTotRecords();

            await FillsOrders();

            ProgressDialog.Hide();

        }

        /// <summary>
        /// Only an empty search text does anything here: it restores the current window of orders.
        /// Searching by client goes through Buscar.
        /// </summary>
        public void Search()
        {
            if (string.IsNullOrEmpty(TextSearch))
                Orders = OrdersWithoutFilter.Take(Records).ToList();
        }

        /// <summary>
        /// Callback handed to the popup. It reloads the chosen client by Id, then opens that
        /// client's order selection page with the same Id.
        /// </summary>
        public void receiveItem(Client cliente)
        {
            clientSelected = _dataBase.DbConnection.Table<Client>().Where(o => o.Id == cliente.Id).ToList();

            ToClientDetail();
        }

        public async void ToClientDetail()
        {

            NavigationParameters navigationParameters = new NavigationParameters();

            var client = clientSelected[0];

            navigationParameters.Add("id", client.Id);

            await NavigationService.NavigateAsync("SelectOrderClientPage", navigationParameters);

        }
        List<Client> clientSelected;
        List<Client> listAux;
        public async void Buscar()
        {

            // Clients whose fantasy name or name contains the text, ignoring case, are sorted by
            // fantasy name and passed to the popup.
            listAux = _dataBase.DbConnection.Table<Client>().Where(o => o.Fantasy.ToUpper().Contains(TextSearch.ToUpper()) || o.Name.ToUpper().Contains(TextSearch.ToUpper())).OrderBy(o => o.Fantasy).ToList();

            // The dialog is hidden in finally whether or not the popup opens. Only BaseException
            // is caught.
            ProgressDialog = UserDialogs.Instance.Progress(new ProgressDialogConfig() { Title = "Aguarde..." });

            try
            {

                var page = new PopupSearchClients(receiveItem, listAux, _orderService, _navigationService);

                page.Padding = 10;

                page.CloseWhenBackgroundIsClicked = false;

                await PopupNavigation.Instance.PushAsync(page, true);

            }
            catch (Exceptions.BaseException)
            {

                System.Console.WriteLine("Erro ao tentar buscar os clientes!");

            }

            finally
            {

                ProgressDialog.Hide();

            }

        }

        public async void FirstRecords()
        {
            Records = 10;

            // The newest window ends at LastRecordId and starts no lower than 0. With LastRecordId
            // 8 the start is 0, so Ids 0 to 10 are read.
            RecordPosition = (LastRecordId - Records) < 0 ? 0 : (LastRecordId - Records);

            await FillsOrders();
        }

        public async void LastRecords()
        {
            Records = 10;

            RecordPosition = 0;

            // The oldest window starts at Id 0 and spans the remainder, or a whole window when
            // the last Id is a multiple of ten. A last Id of 25 gives Records 5, so Ids 0 to 5
            // are read; a last Id of 20 gives Ids 0 to 10.
            Records = LastRecordId % Records == 0 ? Records : LastRecordId % Records;

            await FillsOrders();
        }

        public async void FirstNRecords()
        {
            Records = 10;
            // Moves one window toward newer Ids while the next start stays below LastRecordId, for
            // example from 5 to 15 with LastRecordId 25. Otherwise the position is set to
            // LastRecordId and nothing is reloaded, so the list on screen stays as it was.
            if ((RecordPosition + Records) < LastRecordId)
            {
                RecordPosition = RecordPosition + Records;

                await FillsOrders();
            }
            else
            {
                RecordPosition = LastRecordId;
            }
        }
        public async void LastNRecords()
        {
            Records = 10;
            // Moves one window toward older Ids while the start is above 0: from 15 to 5, then
            // from 5 to -5, which reads Ids 0 to 5. At 0 or below, the start becomes 0 and nothing
            // is reloaded.
            if (RecordPosition > 0)
            {
                RecordPosition = RecordPosition - Records;

                await FillsOrders();
            }
            else
            {
                RecordPosition = 0;
            }
        }

    }
}
