/*
 * Lists the payment conditions stored in the local SQLite database and marks the one whose name
 * matches the condition already on the order. When the user taps a condition, it is recorded in
 * the order service. ExistMethod enables the command that opens ResumeOrderPage. OnNavigatedTo
 * shows a progress dialog, awaits FillsMethods and then hides it. SetPaymentMethod moves the
 * single mark and sets ExistMethod, which the DelegateCommand observes.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Windows.Input;
using System.Threading.Tasks;
using Acr.UserDialogs;
using EvvaZo.Models;
using Newtonsoft.Json;
using Prism.Navigation;
using Prism.Services;
using EvvaZo.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Commands;
using Xamarin.Forms;

namespace EvvaZo.ViewModels
{
    public class SelectpaymentConditionPageViewModel : ViewModelBaseOrder
    {
        /// <summary>
        /// True once a condition is found on the order or tapped. CanResumeOrder returns it to
        /// decide whether NavigationsToResume can run.
        /// </summary>
        private bool _existMethod;
        public IPageDialogService _dialogService;

        private DatabaseServices _dataBase;

        private ObservableCollection<PaymentConditionSelected> _paymentCondition;

        private IProgressDialog ProgressDialog;

        public bool ExistMethod
        {
            get { return _existMethod; }
            set { SetProperty(ref _existMethod, value); }
        }

        public ICommand NavigationsToResume { get; }

        public ICommand SetPaymentCondition_Command { get; }

        public PaymentConditionSelected PaymentCondition { get; set; }
        public ObservableCollection<PaymentConditionSelected> PaymentConditionlist
        {
            get => _paymentCondition;
            set
            {
                SetProperty(ref _paymentCondition, value);
            }
        }

        public IUserDialogs openDialog { get; }

        public SelectpaymentConditionPageViewModel(DatabaseServices database, INavigationService navigationService, IPageDialogService dialogService, OrderService orderService) : base(navigationService, orderService)
        {
            CanResumeOrder();
            ExistMethod = false;
            _dialogService = dialogService;
            _dataBase = database;
            openDialog = UserDialogs.Instance;

            SetPaymentCondition_Command = new Command(SetPaymentMethod);

            // ObservesProperty re-evaluates CanResumeOrder each time ExistMethod raises a change.
            NavigationsToResume = new DelegateCommand(NavToResume, CanResumeOrder).ObservesProperty(() => ExistMethod);
        }

        private bool CanResumeOrder()
        {
            return _existMethod;
        }

        public void ShowDialog()
        {
            var config = new ProgressDialogConfig()
                .SetTitle("Aguarde")
                .SetIsDeterministic(true);
            ProgressDialog = openDialog.Progress(config);

        }

        public async Task FillsMethods()
        {
            // The order's condition is compared with each row by Name. If no name matches, nothing
            // is marked and ExistMethod stays false, so the user must tap a condition first.
            string selecteMethod = _orderService.getPaymentCondition();
            List<PaymentConditionSelected> methods = new List<PaymentConditionSelected>();

            // Only the table is read in the background: the list and ExistMethod are bound, so
            // they are set on the calling (UI) thread.
            (await System.Threading.Tasks.Task.Run(() => _dataBase.DbConnection.Table<PaymentCondition>().ToList())).ForEach(item =>
            {
                if (selecteMethod == item.Name)
                {
                    methods.Add(new PaymentConditionSelected() { condition = item, selected = true });
                    // A condition already on the order enables moving on without a new tap.
                    ExistMethod = true;
                }
                else
                {
                    methods.Add(new PaymentConditionSelected() { condition = item });
                }

            });

            PaymentConditionlist = new ObservableCollection<PaymentConditionSelected>(methods);

            CanResumeOrder();
        }

        public override async void OnNavigatedTo(NavigationParameters parameters)
        {

            base.OnNavigatedTo(parameters);
            ShowDialog();
            await FillsMethods();

            ProgressDialog.Hide();
        }

        public void SetPaymentMethod(object method)
        {
            // Unmarks the current selection by toggling it. Putting it back at its index raises a
            // Replace so the row redraws.
            var idxSel = PaymentConditionlist.IndexOf(PaymentConditionlist.Where(o => o.selected == true).FirstOrDefault());
            if (idxSel > -1)
            {
                var old = PaymentConditionlist[idxSel];
                old.selected = !old.selected;
                PaymentConditionlist[idxSel] = old;
            }

            // Toggles the tapped item. If it was the marked one, the block above has just cleared
            // it, so this toggle sets it back to true and the condition stays selected after a
            // second tap.
            PaymentCondition = (PaymentConditionSelected)method;
            PaymentCondition.selected = !PaymentCondition.selected;

            // Found by reference equality of the condition object; the reassignment raises a
            // Replace for that row.
            var idx = PaymentConditionlist.IndexOf(PaymentConditionlist.Where(o => o.condition == PaymentCondition.condition).FirstOrDefault());
            PaymentConditionlist[idx] = PaymentCondition;
            // The order service receives the condition itself, not the wrapper. ExistMethod is
            // then set true, which enables the resume command.
            _orderService.SetPaymentCondition(PaymentCondition.condition);
            ExistMethod = true;
        }

        public async void NavToResume()
        {
            await NavigationService.NavigateAsync("ResumeOrderPage");
        }
    }
}
