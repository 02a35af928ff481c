/*
 * Backs a screen for an order held by the shared order service. From it the user can e-mail the
 * order report, delete the order, edit it or change its payment method. The constructor takes a
 * snapshot of the order and builds the payment-method choices from the local PaymentMethods table,
 * working out which entry to preselect. OnNavigatedTo asks the service to recompute taxes and then
 * copies its product list and totals into bindable properties. Choosing a payment method writes
 * straight through to the order service, so the order's state lives in the service rather than in
 * this view model.
 */
using Acr.UserDialogs;
using EvvaZo.Models;
using EvvaZo.popup;
using EvvaZo.Services;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvvaZo.ViewModels
{
    public class OrderConsultPageViewModel : ViewModelBaseOrder
    {
        PaymentMethodsSelected _selectedItem;
        /// <summary>
        /// Position in Conditions of the order's current payment method, set by FillPaymentMethod.
        /// It is 0 when the service has no method. It is -1 when that method's Id is not among the
        /// loaded rows, because FirstOrDefault then gives null and no entry of Conditions is null.
        /// </summary>
        public int indexOf { get; set; }
        /// <summary>
        /// A null assignment is ignored entirely: the service keeps its payment method and the
        /// stored selection is not cleared. Any other value is passed to the order service before
        /// the property change is raised.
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

        MenuServices _menuServices;
        public IPageDialogService _dialogService;

        public System.Windows.Input.ICommand DeleteCommand { get; }
        public System.Windows.Input.ICommand EnviarEmailCommand { get; }
        public System.Windows.Input.ICommand EnviarEmailImpCommand { get; }
        public System.Windows.Input.ICommand EditCommand { get; }
        private DatabaseServices _dataBase;
        public IUserDialogs openDialog { get; }

        /// <summary>
        /// Snapshot of the service's order, taken in the constructor and refreshed by receiveItem;
        /// the product list and totals are read from the service instead.
        /// </summary>
        public Order order { get; set; }
        public object Debub { get; private set; }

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
        public OrderConsultPageViewModel(
            DatabaseServices database,
            INavigationService navigationService,
            OrderService orderService,
            IPageDialogService dialogService,
            MenuServices menuServices) : base(navigationService, orderService)
        {
            _dialogService = dialogService;
            _dataBase = database;
            order = _orderService.ReturnOrder();
            openDialog = UserDialogs.Instance;

            // Each command calls a method of this class directly; the two e-mail commands differ
            // only in the report type they request.
            EnviarEmailCommand = new Xamarin.Forms.Command(EnviarEmail);
            EnviarEmailImpCommand = new Xamarin.Forms.Command(EnviarEmailImp);
            DeleteCommand = new Xamarin.Forms.Command(DeleteOrder);
            EditCommand = new Xamarin.Forms.Command(EditOrder);

            _menuServices = menuServices;

            // Runs synchronously, so Conditions and indexOf are already set when the constructor
            // returns.
            FillPaymentMethod();
        }
        /// <summary>
        /// Callback taking an edited order. Only its Observation is copied into the service, and
        /// the snapshot is then re-read from the service rather than taken from the argument.
        /// </summary>
        public void receiveItem(Order ret)
        {
            _orderService.UpdateObservation(ret.Observation);
            order = _orderService.ReturnOrder();

        }
        /// <summary>
        /// Sends the report with taxes (ComImposto) to an address the user confirms, prefilled with
        /// the client's e-mail; cancelling the prompt does nothing.
        /// </summary>
        public async void EnviarEmailImp()
        {
            var emailPrompt = await UserDialogs.Instance.PromptAsync(new PromptConfig()
                .SetTitle("Qual e-mail você deseja enviar?")
                .SetPlaceholder("E-mail")
                .SetInputMode(InputType.Email)
                .SetOkText("Enviar")
                .SetCancelText("Cancelar")
                .SetText(_orderService.Order.cliente.Email));
            if (emailPrompt.Ok)
            {
                var loadDg = UserDialogs.Instance.Loading("Enviando e-mail...", null, null, true);
                // Only a return value of exactly 1 is treated as success; 0 is also the value left
                // when the call throws.
                int isSendEmail = 0;
                try
                {
                    isSendEmail = await _orderService.EnviarEmail(emailPrompt.Text, Order.TipoRelatorio.ComImposto);

                }
                catch (Exception e)
                {
                    await UserDialogs.Instance.AlertAsync("Houve um erro ao enviar o e-mail, por favor verifique sua internet e tente novamente.");
                    // The exception is reported to App Center Crashes and swallowed, so execution
                    // continues to hide the loading dialog.
                    Crashes.TrackError(e);

                }
                // Reached after both success and failure, because the exception is caught above.
                loadDg.Hide();
                if (isSendEmail == 1)
                {
                    await UserDialogs.Instance.AlertAsync("E-mail enviado com sucesso.");
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync("Houve um erro ao enviar o e-mail.");
                }
            }
        }
        /// <summary>
        /// Same flow as EnviarEmailImp, but requests the report without taxes (SemImposto).
        /// </summary>
        public async void EnviarEmail()
        {
            var emailPrompt = await UserDialogs.Instance.PromptAsync(new PromptConfig()
               .SetTitle("Qual e-mail você deseja enviar?")
               .SetPlaceholder("E-mail")
               .SetInputMode(InputType.Email)
               .SetOkText("Enviar")
               .SetCancelText("Cancelar")
               .SetText(_orderService.Order.cliente.Email));
            if (emailPrompt.Ok)
            {
                int isSendEmail = 0;
                var loadDg = UserDialogs.Instance.Loading("Enviando e-mail...", null, null, true);
                try
                {
                    isSendEmail = await _orderService.EnviarEmail(emailPrompt.Text, Order.TipoRelatorio.SemImposto);

                }
                catch (Exception e)
                {
                    await UserDialogs.Instance.AlertAsync("Houve um erro ao enviar o e-mail, por favor verifique sua internet e tente novamente.");
                    Crashes.TrackError(e);
                }
                loadDg.Hide();
                if (isSendEmail == 1)
                {
                    await UserDialogs.Instance.AlertAsync("E-mail enviado com sucesso.");
                }
                else
                {
                    await UserDialogs.Instance.AlertAsync("Houve um erro ao enviar o e-mail.");
                }

            }

        }

        /// <summary>
        /// Taxes are awaited first so the products and both totals copied afterwards reflect the
        /// recomputed values. ProductList receives the service's own list reference.
        /// </summary>
        public async override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            await _orderService.AtualizaImpostos();
            ProductList = _orderService.Order.products;
            Total = _orderService.Order.total;
            TotalImposto = _orderService.Order.totalImposto;
        }
        public async void NavigationToPaymentMethods()
        {
            // Pops one page from the navigation stack.
            await NavigationService.GoBackAsync();
        }
        /// <summary>
        /// Wraps every PaymentMethods row in a PaymentMethodsSelected, in table order, then finds
        /// the preselected index by matching Id against the service's current method. For example,
        /// with rows of Id 4, 7 and 9 and a current method of Id 7, indexOf becomes 1.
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
        /// After confirmation, removes the order through the service and returns to the previous
        /// page; answering No changes nothing.
        /// </summary>
        public async void DeleteOrder()
        {
            if (await _dialogService.DisplayAlertAsync("Atenção", "Deseja realmente deletar esse pedido?", "Sim", "Não"))
            {
                _orderService.DeleteOrder();
                await NavigationService.GoBackAsync();
            }
        }
        /// <summary>
        /// Pushes SelectClientPage; the order service is not touched here.
        /// </summary>
        public async void EditOrder()
        {
            await NavigationService.NavigateAsync("SelectClientPage");
        }
    }
}
