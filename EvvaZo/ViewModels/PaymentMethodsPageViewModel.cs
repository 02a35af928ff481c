/*
 * Lists the payment methods (forms) stored in the local SQLite table and lets the user refresh
 * them from the server. Opening the page loads the table behind a progress dialog. The sync
 * command runs a PaymentFormsSync, reloads the list and then re-reads the last-update time from
 * Settings.PaymentFormsLastUpdate.
 */
using Acr.UserDialogs;
using EvvaZo.Models;
using EvvaZo.popup;
using EvvaZo.Services;
using EvvaZo.Sync;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace EvvaZo.ViewModels
{
    public class PaymentMethodsPageViewModel : ViewModelBase
    {
        DatabaseServices _dataBase;
        IProgressDialog ProgressDialog;

        List<PaymentMethods> _methods;
        public IUserDialogs openDialog { get; }
        public List<PaymentMethods> Methods
        {
            get { return _methods; }
            set
            {
                SetProperty(ref _methods, value);
            }
        }
        /// <summary>
        /// Taken from Settings when the view model is built and re-read after every sync, so it
        /// tracks the stored value.
        /// </summary>
        DateTime _lastSinc;
        public DateTime LastSinc
        {
            get { return _lastSinc; }
            set
            {
                SetProperty(ref _lastSinc, value);
            }
        }

        SyncService SyncService { get; }
        public System.Windows.Input.ICommand SyncPaymentsMethodsCommand { get; }
        public PaymentMethodsPageViewModel(
            DatabaseServices database,
            INavigationService navigationService,
            SyncService _syncService) : base(navigationService)
        {
            _dataBase = database;
            openDialog = UserDialogs.Instance;
            SyncPaymentsMethodsCommand = new Xamarin.Forms.Command(SyncPaymentsMethods);
            
            LastSinc = Settings.PaymentFormsLastUpdate;
            SyncService = _syncService;
        }
        /// <summary>
        /// Reloading waits for SyncAlone to finish so the list holds the rows the sync wrote, and
        /// the timestamp is read only after that.
        /// </summary>
        async void SyncPaymentsMethods()
        {
            var sync = this.SyncService.CreateSync<PaymentFormsSync>();
            await SyncService.SyncAlone(sync);
             await FillsPaymentMethods();
            LastSinc = Settings.PaymentFormsLastUpdate;
        }
        /// <summary>
        /// Queries every PaymentMethods row on a background thread and replaces Methods with the
        /// new list.
        /// </summary>
        public async Task FillsPaymentMethods()
        {
            await Task.Run(() =>
            {
                this.Methods = _dataBase.DbConnection.Table<PaymentMethods>().ToList();
            });
        }
        
        /// <summary>
        /// The created dialog is kept so it can be hidden once loading ends.
        /// </summary>
        public void ShowDialog()
        {
            var cfg = new ProgressDialogConfig()
                .SetTitle("Aguarde")
                .SetIsDeterministic(true);
            ProgressDialog = openDialog.Progress(cfg);
        }

        /// <summary>
        /// The dialog is shown before the load starts and hidden only after the awaited query
        /// returns.
        /// </summary>
        public async override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            ShowDialog();
            await FillsPaymentMethods();
            ProgressDialog.Hide();
        }
    }
}
