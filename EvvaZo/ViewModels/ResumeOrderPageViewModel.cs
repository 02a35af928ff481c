/*
 * Backs the last step of creating or editing an order held by the shared order service. It shows
 * products and totals, lets the user pick a payment method and add an observation through a popup,
 * and can cancel or save the order. Construction reads the order and builds the payment-method
 * choices from the local table; OnNavigatedTo recomputes taxes before copying products and totals.
 * Saving stamps the service's order and writes it with its products to SQLite, then resets
 * navigation to the main page. Cancelling destroys the order and does the same reset.
 */
using Acr.UserDialogs;
using EvvaZo.Models;
using EvvaZo.popup;
using EvvaZo.Services;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvvaZo.ViewModels
{
    public class ResumeOrderPageViewModel : ViewModelBaseOrder
    {
        DatabaseServices _dataBase;
        PaymentMethodsSelected _selectedItem;
        /// <summary>
        /// Index of the service's current payment method within Conditions: 0 when none is set, -1
        /// when its Id is not among the table rows.
        /// </summary>
        public int indexOf { get; set; }
        /// <summary>
        /// Null is ignored. Any other value updates the service's payment method before the
        /// selection change is raised, so the order follows the picker at once.
        /// </summary>
        public PaymentMethodsSelected SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (value != null)
                {
                    _orderService.setPaymentMethod(value.paymentMethod);
                    SetProperty(ref _selectedItem, value);
                }

            }
        }
        IList<PaymentMethodsSelected> _conditions;

        public IList<PaymentMethodsSelected> Conditions
        {
            get { return _conditions; }
            set
            {
                SetProperty(ref _conditions, value);
            }
        }

        public IPageDialogService _dialogService;
        public System.Windows.Input.ICommand AlterPaymentForm { get; }
        public System.Windows.Input.ICommand CloseOrderCommand { get; }
        public System.Windows.Input.ICommand OpenPopupQtd { get; }
        public System.Windows.Input.ICommand SaveOrderCommand { get; }
        public IUserDialogs openDialog { get; }

        IList<ProductSelected> _productList;
        public IList<ProductSelected> ProductList
        {
            get { return _productList; }
            set
            {
                SetProperty(ref _productList, value);
            }
        }

        double _total;
        public double Total
        {
            get { return _total; }
            set
            {
                SetProperty(ref _total, value);
            }
        }
        double _totalImposto;
        public double TotalImposto
        {
            get { return _totalImposto; }
            set
            {
                SetProperty(ref _totalImposto, value);
            }
        }
        /// <summary>
        /// Snapshot handed to the observation popup; receiveItem refreshes it from the service.
        /// </summary>
        public Order order { get; set; }
        public object Debub { get; private set; }
        public ResumeOrderPageViewModel(
            DatabaseServices database,
            INavigationService navigationService,
            OrderService orderService,
            IPageDialogService dialogService) : base(navigationService, orderService)
        {
            _dialogService = dialogService;
            _dataBase = database;
            order = _orderService.ReturnOrder();
            openDialog = UserDialogs.Instance;
            OpenPopupQtd = new Xamarin.Forms.Command(OpenPopup);
            AlterPaymentForm = new Xamarin.Forms.Command(NavigationToPaymentMethods);
            CloseOrderCommand = new Xamarin.Forms.Command(CloseOrder);
            SaveOrderCommand = new Xamarin.Forms.Command(SaveOrder);

            FillPaymentMethod();
        }
        /// <summary>
        /// Passed to the observation popup as its callback. Only Observation is taken from the
        /// returned order, and the snapshot is then re-read from the service.
        /// </summary>
        public void receiveItem(Order ret)
        {
            _orderService.UpdateObservation(ret.Observation);
            order = _orderService.ReturnOrder();

        }
        /// <summary>
        /// Taxes are awaited before products and totals are copied, so the displayed figures
        /// include the recomputation.
        /// </summary>
        public async override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            await _orderService.AtualizaImpostos();
            ProductList = _orderService.Order.products;
            Total = _orderService.Order.total;
            TotalImposto = _orderService.Order.totalImposto;
        }
        /// <summary>
        /// The popup receives the current order and receiveItem, and a tap on its background does
        /// not dismiss it.
        /// </summary>
        public async void OpenPopup()
        {

            await PopupNavigation.PushAsync(new PopupObervationOrder(receiveItem, order)
            {
                CloseWhenBackgroundIsClicked = false,
                Padding = 10
            }, true);
        }
        /// <summary>
        /// Pops one page from the navigation stack.
        /// </summary>
        public async void NavigationToPaymentMethods()
        {
            await NavigationService.GoBackAsync();
        }
        /// <summary>
        /// Rows are wrapped in table order, and indexOf becomes the position whose paymentMethod.Id
        /// equals the service's current method. For example, with Ids 2, 5 and 8 and a current
        /// method of Id 8, indexOf is 2.
        /// </summary>
        void FillPaymentMethod()
        {
            var list = new List<PaymentMethodsSelected>();
            _dataBase.DbConnection.Table<PaymentMethods>().ToList().ForEach(item =>
            {
                list.Add(new PaymentMethodsSelected { paymentMethod = item });
            });
            Conditions = list;
            var payMethodSelected = _orderService.getPaymentMethod();
            if (payMethodSelected != null)
                indexOf = Conditions.IndexOf(Conditions
                    .Where(o => o.paymentMethod.Id == payMethodSelected.Id).FirstOrDefault());
            else
                indexOf = 0;
        }
        /// <summary>
        /// Requires confirmation. On Sim the service's order is destroyed, and the absolute URI
        /// replaces the navigation stack with the main page, so back navigation cannot return to
        /// the discarded order.
        /// </summary>
        public async void CloseOrder()
        {
            if (await _dialogService.DisplayAlertAsync("Atenção", "Deseja realmente cancelar o pedido?", "Sim", "Não"))
            {
                _orderService.DestroyOrder();
                await NavigationService.NavigateAsync("/MasterPage/NavigationPage/MainPage");
            }
            
        }
        /// <summary>
        /// After confirmation, stamps the order with today's date as dd/MM/yyyy and the logged-in
        /// seller, and stores it with its products.
        /// </summary>
        public async void SaveOrder()
        {
            if (await _dialogService.DisplayAlertAsync("Atenção", "Você tem certeza que deseja finalizar esse pedido?", "Sim", "Não"))
            {
                var ret = _orderService.ReturnOrder();
                ret.DateOrder = DateTime.Now.ToString("dd/MM/yyyy");
                ret.idVendedor = AuthServices.UserAuth.Vendedor.Id;
                try
                {

                    // When editing, the order's existing ProductSelected rows are deleted by
                    // orderid first. Insert-or-replace only writes the current products, so
                    // without this delete, rows for products removed during editing would remain.
                    if (ret.editing)
                    {
                        _dataBase.DbConnection.Execute("delete from ProductSelected where orderid = ?", ret.Id);
                        _dataBase.DbConnection.InsertOrReplaceWithChildren(ret);
                    }
                    else
                    {
                        // A new order is inserted, or replaced if a row with its Id exists,
                        // together with its product rows.
                        _dataBase.DbConnection.InsertOrReplaceWithChildren(ret);
                    }
                        
                    // Reached only if the save succeeded; on an exception the user stays on this
                    // page and is told.
                    await NavigationService.NavigateAsync("/MasterPage/NavigationPage/MainPage");
                }
                catch (Exception)
                {
                    // The exception detail is discarded; the order remains in the service, so the
                    // user can confirm again.
                    await _dialogService.DisplayAlertAsync("Erro", "Houve um erro ao finalizar o pedido.", "OK");
                }
            }
        }
    }
}
