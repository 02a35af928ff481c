/*
 * Reads the logged-in seller's orders from the local database and uploads single orders to the web
 * service. An uploaded order is marked synchronized when the server returns an id. Both methods
 * need AuthServices.UserAuth to be set by an earlier login.
 */
using EvvaZo.Models;
using EvvaZo.Utils;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace EvvaZo.Services
{
    public class OrderManagerServices
    {
        private DatabaseServices _database;
        private HttpConnectEx _httpConnectEx;

        public OrderManagerServices(DatabaseServices database, HttpConnectEx httpConnectEx)
        {
            this._database = database;
            this._httpConnectEx = httpConnectEx;
        }

        public async Task<IList<Order>> GetOrderList(bool notSyncOnly)
        {
            if (notSyncOnly)
            {
               // All orders are loaded with their children and then filtered in memory by seller
               // id. This branch also keeps only orders that are not yet synchronized.
               return await Task.Run(() => _database.DbConnection.GetAllWithChildren<Order>().Where(o => o.idVendedor == AuthServices.UserAuth.Vendedor.Id && o.synchronized == false).ToList());
            }
            else
            {
               return await Task.Run(() => _database.DbConnection.GetAllWithChildren<Order>().Where(o => o.idVendedor == AuthServices.UserAuth.Vendedor.Id).ToList());
            }
        }

        public async Task SendOrderToCloud(Order order)
        {
           OrderWebResponse response =  await _httpConnectEx.PostAsync<OrderWebResponse>("pedidos.wso","SalvaPedido", order);

            // Only a positive server id counts as success. Otherwise the order is left unchanged
            // and still appears among the unsynchronized orders.
            if (response.IdWebService > 0)
            {
                order.synchronized = true;
                order.IdWebService = response.IdWebService;
                await Task.Run(() => this._database.DbConnection.Update(order));
            }
        }



    }
}
