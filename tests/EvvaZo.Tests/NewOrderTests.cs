/*
 * Drives a new order through the app's screens the way a user would, then checks what each screen
 * shows and what lands in the app's SQLite file. Phone does the tapping of buttons and rows, the
 * typing into search boxes and the answering of alerts. Each test first calls Ready, which logs in
 * and downloads the sample tables, so client, product and condition rows exist. The flow runs in a
 * fixed order: client selection, products through the quantity popup, payment condition, summary,
 * then finishing or cancelling. Each step's forward button stays disabled until that step has a
 * choice.
 */
using System.Linq;
using EvvaZo.Models;
using EvvaZo.popup;
using EvvaZo.ViewModels;
using EvvaZo.Views;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace EvvaZo.Tests
{
    public class NewOrderTests
    {
        [Fact]
        public void SelectClientListsTheActiveOnesSearchesMarksOneAndAsksBeforeProducts()
        {
            using (var phone = new Phone())
            {
                phone.Ready();
                phone.Tap("Novo pedido");
                phone.On<SelectClientPage>();
                // The sample data lists two clients here, in this order. Waiting for at least two
                // rows keeps the check off a half-filled list.
                Assert.Equal(new[] { "Bom Preço", "Pão Quente" }, phone.Rows<ClientSelected>(2).Select(c => c.client.NickName));
                Assert.False(phone.Button("Produtos").IsEnabled);
                // Each search text, whatever its letter case, leaves exactly one client row.
                foreach (var (text, client) in new[] { ("2 - padaria", "Pão Quente"), ("JARDIM", "Pão Quente"), ("curitiba", "Bom Preço"), ("da praça", "Bom Preço") })
                {
                    phone.Type("Procurar", text);
                    Assert.Equal(client, Assert.Single(phone.Rows<ClientSelected>()).client.NickName);
                }
                // Clearing the search brings both rows back, and the row taps below index into
                // that full list.
                phone.Type("Procurar", "");

                // Tapping the second client after the first leaves only the second marked, so
                // selection is single.
                phone.TapRow(phone.Rows<ClientSelected>(2)[0]);
                phone.TapRow(phone.Rows<ClientSelected>(2)[1]);
                Assert.Equal(new[] { false, true }, phone.Rows<ClientSelected>(2).Select(c => c.selected));
                phone.Tap("Produtos");
                // The confirmation names the marked client and its address. Refusing it keeps the
                // client page on top.
                var alert = phone.Alert();
                Assert.Contains("Pão Quente", alert.Message);
                Assert.Contains("Avenida Brasil, 45 - Jardim América, São Paulo", alert.Message);
                alert.SetResult(false);
                Assert.IsType<SelectClientPage>(phone.Top);
                phone.Tap("Produtos");
                phone.Answer("Deseja continuar?", true);
                phone.On<SelectProductsPage>();
            }
        }

        [Fact]
        public void TheQuantityPopupPutsLinesInTheOrderAndTheTotalFollows()
        {
            using (var phone = new Phone())
            {
                phone.Ready();
                // The products page's view model carries TotalOrder. The steps below poll it,
                // because the total changes after the popup closes, not at the tap.
                var model = (SelectProductsPageViewModel)phone.ToProducts("Bom Preço").BindingContext;
                Assert.Equal(new[] { 20.0, 5.0 }, phone.Rows<ProductSelected>(2).Select(p => p.product.Preprod.Valor));
                Assert.False(phone.Button("Condição de pagamento").IsEnabled);

                phone.TapRow(phone.Rows<ProductSelected>().Single(p => p.product.Name == "Café Torrado 500g"));
                var popup = phone.On<PopupQtdProducts>();
                var quantity = phone.Find<Entry>();
                Assert.True(phone.Find<Switch>().IsVisible);
                // "-" leaves 1 and two "+" give 3. The popup starts at 1: further down, one "+" on
                // the 5-priced product adds 10.
                phone.Tap("-");
                Assert.Equal("1", quantity.Text);
                phone.Tap("+");
                phone.Tap("+");
                Assert.Equal("3", quantity.Text);
                // A quantity of 0 is refused, and Fechar leaves the same popup on top.
                quantity.Text = "0";
                phone.Tap("Fechar");
                Assert.Same(popup, phone.Top);
                quantity.Text = "3";
                // When the switch is on, the line is priced promotionally: 3 units give 45, that
                // is 15 each against the listed 20.
                phone.Find<Switch>().IsToggled = true;
                phone.Tap("Fechar");
                Phone.Until(() => model.TotalOrder == 45, "the promotional total");
                Assert.True(phone.Button("Condição de pagamento").IsEnabled);

                phone.TapRow(phone.Rows<ProductSelected>().Single(p => p.product.Name == "Açúcar Cristal 1kg"));
                phone.On<PopupQtdProducts>();
                // This product has no switch. 2 units at 5 add 10, so 45 + 10 = 55.
                Assert.False(phone.Find<Switch>().IsVisible);
                phone.Tap("+");
                phone.Tap("Fechar");
                Phone.Until(() => model.TotalOrder == 55, "the total of both lines");

                // Tapping a product that already has a line removes the line instead of opening
                // the popup: 55 - 45 = 10.
                phone.TapRow(phone.Rows<ProductSelected>().Single(p => p.product.Name == "Café Torrado 500g"));
                Phone.Until(() => model.TotalOrder == 10, "the total without the first line");
                Assert.IsType<SelectProductsPage>(phone.Top);

                // The same holds on a filtered list: picking the single match and tapping it again
                // leaves the total at 10.
                phone.Type("Procurar", "café");
                Assert.Equal("Café Torrado 500g", Assert.Single(phone.Rows<ProductSelected>()).product.Name);
                phone.Pick("Café Torrado 500g", 1);
                phone.TapRow(phone.Rows<ProductSelected>().Single());
                Phone.Until(() => model.TotalOrder == 10, "the total without the line again");
                Assert.True(phone.Button("Condição de pagamento").IsEnabled);
            }
        }

        [Fact]
        public void AConditionIsMarkedOneAtATimeBeforeTheSummary()
        {
            using (var phone = new Phone())
            {
                phone.Ready();
                phone.ToProducts("Bom Preço");
                phone.Pick("Açúcar Cristal 1kg", 1);
                phone.Tap("Condição de pagamento");
                phone.On<SelectpaymentConditionPage>();
                Assert.False(phone.Button("Resumo do pedido").IsEnabled);
                // Tapping one condition and then another leaves only the last one marked. The
                // summary button is enabled once one is marked.
                phone.TapRow(phone.Rows<PaymentConditionSelected>(3).Single(c => c.condition.Name == "30 dias"));
                phone.TapRow(phone.Rows<PaymentConditionSelected>(3).Single(c => c.condition.Name == "À vista"));
                Assert.Equal(new[] { "À vista" }, phone.Rows<PaymentConditionSelected>(3).Where(c => c.selected).Select(c => c.condition.Name));
                phone.Tap("Resumo do pedido");
                phone.On<ResumeOrderPage>();
            }
        }

        [Fact]
        public void TheSummaryShowsTheTaxesAndStoresEachOrderWithItsSellerOrDropsIt()
        {
            using (var phone = new Phone())
            {
                phone.Ready();
                // Two units at 20 plus one at 5 give 45. The taxed total of 49.25 splits into 2 ×
                // 22 = 44 for the first line, which is 10% on it, and 5.25 for the second line.
                phone.NewOrder("Bom Preço", "30 dias", ("Café Torrado 500g", 2), ("Açúcar Cristal 1kg", 1));
                var model = phone.Summary();
                Assert.Equal((45, 49.25), (model.Total, model.TotalImposto));
                var cafe = model.ProductList.Single(p => p.product.Name == "Café Torrado 500g");
                Assert.Equal((20, 22, 44), (cafe.unitPrice, cafe.unitWithTax, cafe.totalWithTax));
                // The assertion further down shows that picker index 1 is stored as payment method
                // id 2.
                phone.Find<Picker>().SelectedIndex = 1;
                phone.Tap("Adicionar informações");
                phone.On<PopupObervationOrder>();
                phone.Find<Editor>().Text = "entregar pela manhã";
                phone.Tap("Fechar");
                phone.On<ResumeOrderPage>();
                phone.Tap("Finalizar pedido");
                // Refusing the finish confirmation keeps the summary on top. Accepting stores the
                // order and returns to MainPage.
                phone.Answer("finalizar esse pedido", false);
                Assert.IsType<ResumeOrderPage>(phone.Top);
                phone.Tap("Finalizar pedido");
                phone.Answer("finalizar esse pedido", true);
                phone.On<MainPage>();

                // A second order is finished and a third is cancelled after confirmation, so only
                // two orders reach the database.
                phone.NewOrder("Pão Quente", "À vista", ("Açúcar Cristal 1kg", 3));
                phone.Save();

                phone.NewOrder("Pão Quente", "À vista", ("Café Torrado 500g", 1));
                phone.Summary();
                phone.Tap("Cancelar pedido");
                phone.Answer("cancelar o pedido", true);
                phone.On<MainPage>();

                var db = phone.Database();
                var orders = db.Table<Order>().ToList();
                Assert.Equal(2, orders.Count);
                var first = orders[0];
                // The first order keeps client 1, seller 1, condition id 2 for the 30-day
                // condition, the observation and the untaxed 45, not 49.25. Its date is today's,
                // as dd/MM/yyyy.
                Assert.Equal((1, 2, 2, 1, "entregar pela manhã", 45.0), (first.IdClient, first.idpaymentMethods, first.idPaymentCondition, first.idVendedor, first.Observation, first.total));
                Assert.Equal(System.DateTime.Now.ToString("dd/MM/yyyy"), first.DateOrder);
                // Lines are keyed by order id, product id and quantity: product 1, priced 20, ×2
                // and product 2 ×1 for the first order, and product 2 ×3 for the second. The
                // cancelled order has no lines. The sort makes the check independent of storage
                // order.
                Assert.Equal(new[] { (first.Id, 1, 2), (first.Id, 2, 1), (orders[1].Id, 2, 3) },
                    db.Table<ProductSelected>().ToList().Select(l => (l.orderid, l.productId, l.quantity)).OrderBy(l => l));
            }
        }
    }
}
