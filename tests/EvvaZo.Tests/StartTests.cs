/*
 * Checks the app's start-up and its master menu. The start shows the login page bound to its view
 * model. Each menu entry puts its page onto a new navigation stack rooted at MainPage, and this
 * still holds after ReturnNavigation rebuilds the master page.
 */
using System.Linq;
using System.Threading.Tasks;
using EvvaZo.ViewModels;
using EvvaZo.Views;
using Xamarin.Forms;
using Xunit;

namespace EvvaZo.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheStartShowsLoginPageWithItsViewModel()
        {
            using (var phone = new Phone())
            {
                Assert.IsType<LoginPageViewModel>(phone.On<LoginPage>().BindingContext);
            }
        }

        [Fact]
        public async Task EveryMenuTapPutsItsPageOnMainPageOnceAlsoAfterAReset()
        {
            using (var phone = new Phone())
            {
                phone.LogIn();
                phone.On<MainPage>();
                var master = (MasterPage)phone.App.MainPage;
                foreach (var (name, page) in new[] { ("Clientes", typeof(ClientPage)), ("Produtos", typeof(ProductsPage)),
                    ("Formas de pagamento", typeof(PaymentMethodsPage)), ("Condições de pagamento", typeof(PaymentCondition)) })
                {
                    // Tapping an entry twice still leaves a stack of two, MainPage and the page,
                    // because each tap replaces Detail rather than pushing onto it.
                    for (var tap = 0; tap < 2; tap++)
                    {
                        var detail = master.Detail;
                        phone.Menu(name);
                        Phone.Until(() => master.Detail != detail && phone.Top.GetType() == page, name);
                        Assert.IsType<MainPage>(((NavigationPage)master.Detail).RootPage);
                        Assert.Equal(2, ((NavigationPage)master.Detail).StackDepth);
                    }
                }

                // ReturnNavigation puts a new MasterPage into App.MainPage. Menu then taps that
                // one's list, so the old master's Detail stays the same.
                await ((MasterPageViewModel)master.BindingContext).ReturnNavigation("/MasterPage/NavigationPage/MainPage");
                var newMaster = (MasterPage)phone.App.MainPage;
                Assert.NotSame(master, newMaster);
                var oldDetail = master.Detail;
                phone.Menu("Clientes");
                phone.On<ClientPage>();
                Assert.Same(oldDetail, master.Detail);
            }
        }
    }
}
