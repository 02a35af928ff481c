/*
 * Holds the order being edited as one mutable Order, with setters for its client, payment method,
 * payment condition, products, observation and totals. CreateOrEditOrder must run before the
 * setters, because Order starts null and most of them dereference it. AtualizaImpostos rebuilds
 * the totals using per-state tax rows from the local database. EnviarEmail posts the order to the
 * web service to be emailed.
 */
using EvvaZo.Models;
using EvvaZo.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EvvaZo.Services
{
    public class OrderService
    {
        private DatabaseServices _databaseServices;
        private HttpConnectEx _httpConnect = null;

        public OrderService(DatabaseServices databaseServices, HttpConnectEx httpConnect)
        {
            this._databaseServices = databaseServices;
            this._httpConnect = httpConnect;            
        }

        public Order Order { get; set; } = null;

        public void SetClientOder(ClientSelected client)
        {
            // Sets both the client object and its id field, so the two stay consistent.
            Order.cliente = client.client;
            Order.IdClient = client.client.Id;
        }

        public Client GetClientOder()
        {
            if (Order != null)
            {
                return Order.cliente;
            }
            return null;
        }

        public void SumTotalOrder(double value)
        {
            this.Order.total += value;
        }

        public void DecTotalOrder(double value)
        {
            this.Order.total -= value;
            // Clamps the total at zero. For example, a total of 10 minus 15 gives -5, which is
            // reset to 0.
            if (this.Order.total < 0)
            {
                this.Order.total = 0;
            }

        }

        public double GetTotalOrder()
        {
            return this.Order.total;
        }

        public void AddProduct(ProductSelected product)
        {
            Order.products.Add(product);
        }

        public void RemuveProduct(ProductSelected product)
        {
            Order.products.Remove(product);
        }

        public string getClientNome()
        {
            return this.Order.cliente.Name;
        }

        public void setPaymentMethod(PaymentMethods methodSet)
        {
            this.Order.paymentMethods = methodSet;
            Order.idpaymentMethods = methodSet.Id;
        }

        public PaymentMethods getPaymentMethod()
        {
            if (Order.paymentMethods != null)
            {
                return Order.paymentMethods;
            } else
            {
                return null;
            }
        }

        public Order ReturnOrder()
        {
            return this.Order;
        }

        public void CreateOrEditOrder()
        {
            Order = new Order();
        }

        public void CreateOrEditOrder(Order order)
        {
            Order = order;
        }

        public void UpdateObservation(string observation)
        {
            Order.Observation = observation;
        }

        public List<ProductSelected> getProductsSelecteds()
        {
            return this.Order.products;
        }

        public void SetPaymentCondition(PaymentCondition item)
        {
            Order.paymentCondition = item;
            Order.idPaymentCondition = item.Id;
        }

        public string getPaymentCondition()
        {
            if (this.Order.paymentCondition != null)
            {
                return this.Order.paymentCondition.Name;
            } else { 
                return "";
            }
        }

        public void DeleteOrder()
        {
            // Order?.Id > 0 is false both when Order is null and when its Id is 0, so only an
            // order with a positive Id is deleted.
            if (Order?.Id > 0)
            {
                _databaseServices.DbConnection.Delete(Order);
            }
        }

        public async Task<int> EnviarEmail(string email, Order.TipoRelatorio tipoRelatorio = Order.TipoRelatorio.SemImposto)
        {
            Order.Email = email;
            Order.Tipo = tipoRelatorio;
            // The response body is parsed with int.Parse, which throws a FormatException if the
            // body is not an integer.
            return int.Parse(await _httpConnect.PostAsyncNotJson("pedidos.wso", "EnviarEmailPedido", Order));
        }

        private async Task<double?> GetTax(int preprodId)
        {
            return await Task.Run(() =>
            {
                // Matches the tax row on the product's preprod id and the client's state. With no
                // match, Find returns null and so does this method.
                return _databaseServices.DbConnection.Find<Impest>(i => i.PreProdId == preprodId && i.Estado == Order.cliente.State)?.Imposto;
            });
        }

        public async Task AtualizaImpostos()
        {
            // Both totals are rebuilt from zero, so running this twice gives the same result. For
            // example, items with subtotals 10 and 5 give a total of 15, and a missing tax row
            // counts as a tax of 0.
            Order.totalImposto = 0;
            Order.total = 0;
            foreach (var item in Order.products)
            {
                double? tax = await GetTax(item.product.Preprod.Id);
                item.AtualizaImposto(tax.GetValueOrDefault());
                Order.totalImposto += item.totalWithTax;
                Order.total += item.subTotal;
            }
        }

        public void DestroyOrder()
        {
            // Replaces the order with a new empty Order rather than null, so the setters keep
            // working afterwards.
            this.CreateOrEditOrder();
        }
       
    }
}
