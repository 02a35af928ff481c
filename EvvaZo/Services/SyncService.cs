/*
 * Downloads reference data (clients, payment conditions, payment forms, products, preprods and tax
 * rows) and uploads orders. It does this through sync objects built from the shared database,
 * HTTP, dialog and login services. Each sync runs only while the device is online; otherwise an
 * alert is shown. A full sync first clears local preprod and product data and resets some stored
 * last-update dates. It then runs the syncs one after another in a fixed order.
 */
using EvvaZo.Interfaces;
using EvvaZo.Models;
using EvvaZo.Sync;
using EvvaZo.Utils;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EvvaZo.Services
{
    public class SyncService
    {
        private DatabaseServices _dataBase = null;
        private HttpConnectEx _connection = null;
        private OrderManagerServices _orderManagerServices = null;
        private IPageDialogService _pageDialogService = null;
        private LoginServices _loginServices = null;

        public SyncService(DatabaseServices database, HttpConnectEx connectEx, OrderManagerServices orderManagerServices, IPageDialogService pageDialogService, LoginServices loginServices)
        {
            _dataBase = database;
            _connection = connectEx;
            _orderManagerServices = orderManagerServices;
            _pageDialogService = pageDialogService;
            _loginServices = loginServices;
        }

        private async Task StartSync(ISync sync)
        {
               await sync.excSyncAsync();          
        }

        private List<ISync> SyncAllObjects()
        {
            // SyncAll runs the syncs in the order of this list, awaiting each one before the next
            // starts.
            return new List<ISync>
            {
                CreateSync<ClientSync>(),
                CreateSync<PaymentConditionSync>(),
                CreateSync<PaymentFormsSync>(),
                CreateSync<ProductSync>(),
                CreateSync<PreprodSync>(),
                CreateSync<ImpestSync>()
            };
        }

        public async Task SyncAlone(ISync sync)
        {
            // Connectivity is checked again for each sync. If the connection drops partway through
            // SyncAll, an alert is shown for every remaining sync.
            if (CrossConnectivity.Current.IsConnected)
            {
                await Task.Run(async () => await StartSync(sync));
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Sem Conexão", "Para fazer a sincronização é necessário estar conectado na internet", "Fechar");
            }
        }

        private void limparPreprodEProdutos()
        {
            _dataBase.DbConnection.DeleteAll<Models.Preprod>();
            // Preprod rows are deleted and the table is recreated, while Product rows are only
            // deleted. The client, product and preprod last-update dates are reset to
            // DateTime.MinValue, and the other syncs keep their dates.
            _dataBase.DbConnection.DropTable<Preprod>();
            _dataBase.DbConnection.CreateTable<Preprod>();

            _dataBase.DbConnection.DeleteAll<Product>();


            Settings.ClientLastUpdate = default(DateTime);
            Settings.ProductLastUpdate = default(DateTime);
            Settings.PreprodLastUpdate = default(DateTime);
        }

        public async Task SyncAll()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                limparPreprodEProdutos();

                var list = SyncAllObjects();

                foreach (var item in list)
                {
                    await SyncAlone(item);
                }

            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Sem Conexão", "Para fazer a sincronização é necessário estar conectado na internet", "Fechar");
            }
        }

        public async Task SyncOrder()
        {
            // OrderSync also needs the order manager, so it is built directly rather than through
            // CreateSync.
            await SyncAlone(new OrderSync(_dataBase, _connection, _orderManagerServices,_pageDialogService,_loginServices));
        }

        public T CreateSync<T>() where T : ISync
        {
            // Activator looks for a constructor that takes these four arguments in this order. A
            // sync type without one fails at runtime with MissingMethodException.
            return (T)Activator.CreateInstance(typeof(T), _dataBase, _connection, _pageDialogService, _loginServices);
        }
    }
}
