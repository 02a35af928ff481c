/*
 * Uploads the locally stored orders to pedidos.wso one at a time, rather than downloading records
 * as the base sync does. It renews the session when needed and shows the progress dialog. It then
 * gets the order list from OrderManagerServices and passes each order to SendOrderToCloud. When a
 * send fails, it shows one alert and stops the loop. For a non-empty list, OrderLastUpdate is
 * written once the loop ends.
 */
using EvvaZo.Models;
using EvvaZo.Services;
using EvvaZo.Utils;
using Microsoft.AppCenter.Crashes;
using Plugin.Connectivity;
using Prism.Navigation;
using Prism.Services;
using System.Threading.Tasks;

namespace EvvaZo.Sync
{
    public class OrderSync : Sync<Order>
    {
        private  OrderManagerServices _orderManagerServices;

        public OrderSync(DatabaseServices databaseServices, HttpConnectEx httpConnectEx, OrderManagerServices orderManagerServices, IPageDialogService pageDialogService, LoginServices loginServices) : base("pedidos.wso", "SalvaPedido", "Enviando Pedidos", databaseServices, httpConnectEx,  pageDialogService, loginServices)
        {
            _lastUpdate = Settings.OrderLastUpdate.ToString("dd/MM/yyyy HH:mm:ss");
            _orderManagerServices = orderManagerServices;
        }

        public override async Task excSyncAsync()
        {
           
            if(CrossConnectivity.Current.IsConnected)
            {
                //Se estiver autenticado e não tiver os dados da sessão, faz o login novamente
                await CheckLogin();

                ShowDialog();

                // A null or empty list skips the loop and the timestamp update and goes straight
                // to closing the dialog.
                var orderList =  await _orderManagerServices.GetOrderList(true);

                if (orderList != null )
                {
                    if (orderList.Count > 0)
                    {
                        // Integer share per order: with 3 orders each step adds 33, so the bar
                        // ends at 99, not 100.
                        var perc = 100 / orderList.Count;

                        foreach (var item in orderList)
                        {

                            // Progress moves before each send, so it counts attempts rather than
                            // finished uploads.
                            ProgressDialog.PercentComplete += perc;

                            //Envia os pedidos
                            try
                            {                                
                                await _orderManagerServices.SendOrderToCloud(item);
                                
                            }
                            catch (System.Exception x)
                            {
                                ProgressDialog.Hide();
                                await _pageDialogService.DisplayAlertAsync("Sem Conexão", "Erro ao fazer a sincronização, por favor verifique sua internet e tente novamente.", "Fechar");
                                Crashes.TrackError(x);
                                // One alert is enough: the orders left stay unsent for the next run.
                                break;
                            }

                        }

                        // Reached after the loop finishes or breaks, so it runs whenever the list
                        // was non-empty.
                        onFinishSync();
                    }
                }

                ProgressDialog.Hide();
                ProgressDialog.Dispose();
            }
            else
            {
                // Without a connection, nothing is loaded or sent and no dialog is opened.
                await _pageDialogService.DisplayAlertAsync("Sem Conexão", "Para fazer a sincronização é necessário estar conectado na internet", "Fechar");
            }

        }

        protected override void onFinishSync()
        {
            base.onFinishSync();
            Settings.OrderLastUpdate = System.DateTime.Now.ToLocalTime();
        }
    }
}
