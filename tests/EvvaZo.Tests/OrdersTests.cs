/*
 * Covers the screens that show stored orders: the paged orders list and its client search, client
 * details with recent orders, and the order view with mail and delete. It also covers editing an
 * order, uploading orders to the web service and the product detail page. Orders are made through
 * Phone.NewOrder and Save as a user would, so ids run from 1 in creation order and totals follow
 * the sample prices of 5 and 20. Mail is written to the stub server's outbox folder and uploads go
 * into its Orders list, and the tests read both back.
 */
using System.IO;
using System.Linq;
using EvvaZo.Models;
using EvvaZo.popup;
using EvvaZo.ViewModels;
using EvvaZo.Views;
using Xamarin.Forms;
using Xunit;

namespace EvvaZo.Tests
{
    public class OrdersTests
    {
        /// <summary>
        /// Ids of the rows in the top page's first list, in screen order, once at least count rows
        /// show.
        /// </summary>
        private static int[] Ids(Phone phone, int count) =>
            phone.Rows<Order>(count).Select(o => o.Id).ToArray();

        [Fact]
        public void TheOrdersListPagesTenAtATimeAndOpensAnOrderOrAClientsOrders()
        {
            using (var phone = new Phone())
            {
                phone.Ready();
                phone.Menu("Pedidos");
                // With no orders stored, the list shows its empty label.
                var empty = phone.Find<Label>(l => l.Text == "Você não tem nenhum pedido lançado.", phone.On<ListOrderPage>());
                Phone.Until(() => empty.IsVisible, "the empty list");
                ((MasterPage)phone.App.MainPage).Detail.SendBackButtonPressed();
                // The back press above leaves the empty list for MainPage. Order i + 1 is then
                // made with i + 1 units at 5, and the fifth order goes to the other client.
                for (var i = 0; i < 11; i++)
                {
                    // Before the eleventh order exactly ten exist, so the first and last pages
                    // hold the same rows. The wait also requires a new ItemsSource, so it can only
                    // pass on the page that ">|" loads.
                    if (i == 10)
                    {
                        phone.Menu("Pedidos");
                        var first = phone.List(phone.On<ListOrderPage>()).ItemsSource;
                        phone.Tap(">|");
                        Phone.Until(() => phone.List().ItemsSource != first && Ids(phone, 10).SequenceEqual(Enumerable.Range(1, 10).Reverse()), "the oldest ten");
                        ((MasterPage)phone.App.MainPage).Detail.SendBackButtonPressed();
                    }
                    phone.NewOrder(i == 4 ? "Pão Quente" : "Bom Preço", "À vista", ("Açúcar Cristal 1kg", i + 1));
                    phone.Save();
                }

                phone.Menu("Pedidos");
                empty = phone.Find<Label>(l => l.Text == "Você não tem nenhum pedido lançado.", phone.On<ListOrderPage>());
                // Eleven orders are paged ten at a time, newest first: 11 down to 2 on the first
                // page, and order 1 alone on the next.
                Assert.Equal(Enumerable.Range(2, 10).Reverse(), Ids(phone, 10));
                var newest = phone.Rows<Order>(10)[0];
                // The newest order is order 11 with 11 × 5 = 55, and it is not yet synchronized.
                Assert.Equal(("11/11", "Bom Preço", 55.0, false), (newest.CodUltimoPedido, newest.cliente.NickName, newest.total, newest.synchronized));
                Assert.False(empty.IsVisible);
                phone.Type("Procurar", "padaria");
                // The typed text leaves the paging as it was: ">" and ">|" reach the page with
                // order 1, and "<" and "|<" return to 11..2.
                foreach (var (button, ids) in new[] { (">", new[] { 1 }), ("<", Enumerable.Range(2, 10).Reverse().ToArray()), (">|", new[] { 1 }), ("|<", Enumerable.Range(2, 10).Reverse().ToArray()) })
                {
                    phone.Tap(button);
                    Phone.Until(() => phone.Rows<Order>().Select(o => o.Id).SequenceEqual(ids), button);
                }

                // The loop ended on "|<", so order 11 is on screen and can be tapped.
                phone.TapRow(phone.Rows<Order>().Single(o => o.Id == 11));
                Assert.Equal(11, ((OrderConsultPageViewModel)phone.On<OrderConsultPage>().BindingContext).order.Id);

                phone.Menu("Pedidos");
                phone.On<ListOrderPage>();
                phone.Type("Procurar", "padaria");
                // The popup lists one client for the typed text, and that client is the only one
                // given an order, order 5, made at i == 4.
                phone.Tap("Buscar Clientes");
                var popup = phone.On<PopupSearchClients>();
                var client = Assert.Single(phone.Rows<Client>());
                Assert.Equal("Padaria Pão Quente", client.Name);
                phone.TapRow(client, phone.List(popup));
                phone.On<SelectOrderClientPage>();
                var order = Assert.Single(phone.Rows<Order>());
                Assert.Equal(5, order.Id);
                phone.TapRow(order);
                Assert.Equal(5, ((OrderConsultPageViewModel)phone.On<OrderConsultPage>().BindingContext).order.Id);
            }
        }

        [Fact]
        public void ClientDetailsShowsTheClientAndItsThreeNewestOrders()
        {
            using (var phone = new Phone())
            {
                phone.Ready();
                // Four orders for one client, with ids 1 to 4.
                for (var i = 1; i <= 4; i++)
                {
                    phone.NewOrder("Bom Preço", "À vista", ("Açúcar Cristal 1kg", i));
                    phone.Save();
                }
                phone.Menu("Clientes");
                phone.On<ClientPage>();
                // The details page shows the client's street and only its three newest orders, 4,
                // 3 and 2, newest first.
                phone.TapRow(phone.Rows<Client>(3).Single(c => c.NickName == "Bom Preço"));
                var page = phone.On<ClientDetailsPage>();
                Assert.NotNull(phone.Find<Label>(l => l.Text == "Rua das Flores", page));
                Assert.Equal(new[] { 4, 3, 2 }, Ids(phone, 3));
                phone.TapRow(phone.Rows<Order>(3)[1]);
                Assert.Equal(3, ((OrderConsultPageViewModel)phone.On<OrderConsultPage>().BindingContext).order.Id);
            }
        }

        /// <summary>
        /// Opens the client's newest order through the client menu and details page, taking the
        /// first row of a list that is newest first. It returns the order view's model.
        /// </summary>
        private static OrderConsultPageViewModel ConsultNewest(Phone phone)
        {
            phone.Menu("Clientes");
            phone.On<ClientPage>();
            phone.TapRow(phone.Rows<Client>(3).Single(c => c.NickName == "Bom Preço"));
            phone.On<ClientDetailsPage>();
            phone.TapRow(phone.Rows<Order>()[0]);
            return (OrderConsultPageViewModel)phone.On<OrderConsultPage>().BindingContext;
        }

        [Fact]
        public void TheOrderViewMailsTheOrderWithAndWithoutTaxesAndDeletesIt()
        {
            using (var phone = new Phone())
            {
                phone.Ready();
                phone.NewOrder("Bom Preço", "À vista", ("Açúcar Cristal 1kg", 1));
                phone.Save();
                phone.NewOrder("Bom Preço", "30 dias", ("Café Torrado 500g", 2), ("Açúcar Cristal 1kg", 1));
                phone.Save();
                var model = ConsultNewest(phone);
                // The order view computes taxes after it opens, so the checks wait for them. The
                // 45 and 49.25 follow the same prices and rates as the summary.
                Phone.Until(() => model.TotalImposto > 0, "the taxes");
                Assert.Equal(("Mercado Bom Preço Ltda", "Dinheiro", "30 dias", 2, 45.0, 49.25),
                    (model.order.cliente.Name, model.order.paymentMethods.Name, model.order.paymentCondition.Name, model.ProductList.Count, model.Total, model.TotalImposto));

                // Each mail button prompts for an address prefilled with the client's one, and
                // accepting writes one file to the outbox. Only the taxed variant contains the
                // taxed-total text. The newest file by write time is read, because both sends
                // share the folder.
                foreach (var (button, taxes) in new[] { ("Enviar E-mail sem imposto", false), ("Enviar E-mail com imposto", true) })
                {
                    phone.Tap(button);
                    var prompt = phone.Prompt();
                    Assert.Equal("compras@bompreco.com.br", prompt.InitialValue);
                    prompt.SetResult(prompt.InitialValue);
                    Assert.Equal("E-mail enviado com sucesso.", phone.Alert().Message);
                    var mail = File.ReadAllText(Directory.GetFiles(phone.Server.Outbox).OrderBy(f => File.GetLastWriteTimeUtc(f)).Last());
                    Assert.Contains("Café Torrado 500g", mail);
                    Assert.Equal(taxes, mail.Contains("Total com imposto"));
                }
                // An address without "@" makes the send fail: the app shows its error alert and
                // the outbox keeps two files.
                phone.Tap("Enviar E-mail sem imposto");
                phone.Prompt().SetResult("compras.bompreco.com.br");
                Assert.Equal("Houve um erro ao enviar o e-mail.", phone.Alert().Message);
                Assert.Equal(2, Directory.GetFiles(phone.Server.Outbox).Length);

                // Deleting after confirmation returns to client details, whose list then holds
                // only order 1.
                phone.Tap("Excluir Pedido");
                phone.Answer("deletar esse pedido", true);
                phone.On<ClientDetailsPage>();
                Phone.Until(() => phone.Rows<Order>().Select(o => o.Id).SequenceEqual(new[] { 1 }), "the list without the order");
            }
        }

        [Fact]
        public void EditingAnOrderReplacesItAndItsLines()
        {
            using (var phone = new Phone())
            {
                phone.Ready();
                phone.NewOrder("Bom Preço", "30 dias", ("Café Torrado 500g", 2), ("Açúcar Cristal 1kg", 1));
                phone.Save();
                ConsultNewest(phone);
                // Editing reopens the order flow with the order's client, products and condition
                // marked again.
                phone.Tap("Editar Pedido");
                phone.On<SelectClientPage>();
                // The list comes before the mark of the order's client, as on the phone.
                Phone.Until(() => phone.Rows<ClientSelected>(2).Single(c => c.selected).client.NickName == "Bom Preço", "the order's client marked");
                phone.Tap("Produtos");
                phone.Answer("Deseja continuar?", true);
                phone.On<SelectProductsPage>();
                // Both products come back marked, so tapping the 5-priced one removes its line
                // instead of opening the popup.
                Assert.All(phone.Rows<ProductSelected>(2), p => Assert.True(p.selected));
                phone.TapRow(phone.Rows<ProductSelected>().Single(p => p.product.Name == "Açúcar Cristal 1kg"));
                phone.Tap("Condição de pagamento");
                phone.On<SelectpaymentConditionPage>();
                Assert.Equal("30 dias", phone.Rows<PaymentConditionSelected>(3).Single(c => c.selected).condition.Name);
                phone.Tap("Resumo do pedido");
                phone.On<ResumeOrderPage>();
                // Saving an edit replaces the stored order and its lines: one order of 2 × 20 = 40
                // with one line remains.
                phone.Save();

                var db = phone.Database();
                var order = Assert.Single(db.Table<Order>().ToList());
                Assert.Equal(40, order.total);
                var line = Assert.Single(db.Table<ProductSelected>().ToList());
                Assert.Equal((order.Id, 1, 2), (line.orderid, line.productId, line.quantity));
            }
        }

        [Fact]
        public void SendingOrdersUploadsEachUnsentOrderOnce()
        {
            using (var phone = new Phone())
            {
                phone.Ready();
                phone.NewOrder("Bom Preço", "À vista", ("Açúcar Cristal 1kg", 1));
                phone.Save();
                phone.NewOrder("Pão Quente", "À vista", ("Café Torrado 500g", 1));
                phone.Save();
                // Enviar pedidos uploads the unsent orders. The stub answers with ids from 1001
                // upward, which are stored as IdWebService, and it gets one product line per
                // order.
                phone.Tap("Enviar pedidos");
                Phone.Until(() => phone.Database().Table<Order>().Count(o => o.synchronized) == 2, "the orders sent");
                Assert.Equal(new[] { 1001, 1002 }, phone.Database().Table<Order>().ToList().Select(o => o.IdWebService).OrderBy(i => i));
                Assert.Equal(new[] { 1, 1 }, phone.Server.Orders.Select(o => o["products"].Count()));

                phone.NewOrder("Pão Quente", "À vista", ("Açúcar Cristal 1kg", 2));
                phone.Save();
                // After a third order, a second send uploads only that order, so the server holds
                // three orders and not five.
                phone.Tap("Enviar pedidos");
                Phone.Until(() => phone.Database().Table<Order>().Count(o => o.synchronized) == 3, "the third order sent");
                Assert.Equal(3, phone.Server.Orders.Count);

                phone.Menu("Pedidos");
                phone.On<ListOrderPage>();
                Assert.All(phone.Rows<Order>(3), o => Assert.True(o.synchronized));
            }
        }

        [Fact]
        public void TappingAProductOpensItsDetail()
        {
            using (var phone = new Phone())
            {
                phone.Ready();
                phone.Menu("Produtos");
                phone.On<ProductsPage>();
                // The detail view model fills Product after the page shows, hence the wait.
                phone.TapRow(phone.Rows<Product>(2).Single(p => p.Name == "Açúcar Cristal 1kg"));
                var detail = (ProductDetailPageViewModel)phone.On<ProductDetailPage>().BindingContext;
                Phone.Until(() => detail.Product?.Name == "Açúcar Cristal 1kg", "the product");
            }
        }
    }
}
