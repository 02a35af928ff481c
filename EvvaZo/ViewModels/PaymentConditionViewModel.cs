/*
 * Lists the payment conditions stored in the local SQLite table and lets the user refresh them
 * from the server. On navigation, a progress dialog covers the table load. The sync command runs a
 * PaymentConditionSync through SyncService, reloads the list and then shows the last-update time
 * kept in Settings.
 */
using Acr.UserDialogs;
using EvvaZo.Models;
using EvvaZo.popup;
using EvvaZo.Services;
using EvvaZo.Sync;
using Newtonsoft.Json;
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
    public class PaymentConditionViewModel : ViewModelBase
    {
        DatabaseServices _dataBase;
        IProgressDialog ProgressDialog;
        List<PaymentCondition> _conditions;

        public IUserDialogs openDialog { get; }
        public Xamarin.Forms.Command SyncPaymentsConditionsCommand { get; }
        public List<PaymentCondition> Conditions
        {
            get { return _conditions; }
            set
            {
                SetProperty(ref _conditions, value);
            }
        }

        /// <summary>
        /// Mirrors Settings.PaymentConditionsLastUpdate. It is read at construction and again after
        /// each sync, so the page shows whatever value the sync left there.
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
        public SyncService SyncService { get; }

        public PaymentConditionViewModel(
            DatabaseServices database,
            INavigationService navigationService,
            SyncService _syncService) : base(navigationService)
        {
            _dataBase = database;
            openDialog = UserDialogs.Instance;
            SyncPaymentsConditionsCommand = new Xamarin.Forms.Command(SyncPaymentsConditions);

            LastSinc = Settings.PaymentConditionsLastUpdate;
            SyncService = _syncService;
        }
        /// <summary>
        /// The table is reloaded only after SyncAlone completes, so the list shows the synced rows;
        /// the timestamp is read last.
        /// </summary>
        async void SyncPaymentsConditions()
        {
            var sync = this.SyncService.CreateSync<PaymentConditionSync>();
            await SyncService.SyncAlone(sync);
            await FillsPaymentCondition();
            this.LastSinc = Settings.PaymentConditionsLastUpdate;
        }
        /// <summary>
        /// Runs the query on a thread-pool thread and assigns Conditions there, replacing the whole
        /// list rather than editing it.
        /// </summary>
        public async Task FillsPaymentCondition()
        {
            await Task.Run(() =>
            {
                Conditions = _dataBase.DbConnection.Table<PaymentCondition>().ToList();
            });
        }

        /// <summary>
        /// Keeps the dialog in ProgressDialog so OnNavigatedTo can hide it after loading.
        /// </summary>
        public void ShowDialog()
        {
            var cfg = new ProgressDialogConfig()
                .SetTitle("Aguarde")
                .SetIsDeterministic(true);
            ProgressDialog = openDialog.Progress(cfg);
        }

        /// <summary>
        /// Show, load, hide, in that order: the dialog stays up until the query has finished.
        /// </summary>
        public async override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            ShowDialog();
            await FillsPaymentCondition();
            ProgressDialog.Hide();
        }
    }
}
