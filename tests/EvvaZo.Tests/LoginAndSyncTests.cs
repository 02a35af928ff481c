/*
 * Drives the app's pages through a Phone test harness the way a user would, by tapping, typing and
 * answering alerts, and checks online and offline login, syncing, the per-table update buttons and
 * client search. Every test disposes its Phone at the end. Two tests start from the folder of an
 * earlier online login, which FolderOfAnOnlineLogin builds with a Phone of its own, so the offline
 * login has a stored seller to check against. The asserts read both what is on screen and the
 * state behind it: the Database, the static Settings times and AuthServices.
 */
using System;
using System.Linq;
using EvvaZo.Models;
using EvvaZo.Services;
using EvvaZo.ViewModels;
using EvvaZo.Views;
using Xamarin.Forms;
using Xunit;

namespace EvvaZo.Tests
{
    public class LoginAndSyncTests
    {
        [Fact]
        public void OnlineLoginLeadsToMainPageAndAWrongPasswordToTheAlert()
        {
            using (var phone = new Phone())
            {
                phone.On<LoginPage>();
                phone.Type("CPF", Phone.Cpf);
                // With only the CPF typed, the login button must still be disabled.
                Assert.False(phone.Button("Entrar").IsEnabled);

                // A wrong password must give the alert and leave the login page on top once the
                // alert is answered.
                phone.LogIn(Phone.Cpf, "errada");
                var alert = phone.Alert();
                Assert.Equal("CPF ou senha inválido.", alert.Message);
                alert.SetResult(false);
                Assert.IsType<LoginPage>(phone.Top);

                // LogIn with no arguments is expected to succeed, land on MainPage inside a
                // MasterPage, and fill AuthServices.UserAuth with the seller's name.
                phone.LogIn();
                phone.On<MainPage>();
                Assert.IsType<MasterPage>(phone.App.MainPage);
                Assert.Equal("Ana Souza", AuthServices.UserAuth.Vendedor.Nome);
            }
        }

        /// <summary>
        /// The folder of an app in which the seller logged in online.
        /// </summary>
        private static string FolderOfAnOnlineLogin()
        {
            using (var online = new Phone())
            {
                online.LogIn();
                online.On<MainPage>();
                // Folder is read before the using block disposes this Phone, and the callers open
                // a new Phone on that same folder afterwards.
                return online.Folder;
            }
        }

        [Fact]
        public void OfflineLoginTakesASellerWhoLoggedInOnlineBefore()
        {
            using (var phone = new Phone(FolderOfAnOnlineLogin()))
            {
                // The seller stored by the online login must not keep the password as it was
                // typed.
                Assert.NotEqual(Phone.Senha, Assert.Single(phone.Database().Table<Vendedor>().ToList()).Senha);
                phone.Connected = false;
                // Offline, credentials other than the stored seller's get the same alert text as a
                // wrong password online.
                phone.LogIn("55566677788", "bruno456");
                Assert.Equal("CPF ou senha inválido.", phone.Alert().Message);

                phone.LogIn();
                phone.On<MainPage>();
                // IsOnlineAuth false marks the session as offline, and the sync test expects a
                // later sync to renew it.
                Assert.False(AuthServices.IsOnlineAuth);
            }
        }

        /// <summary>
        /// This reads the LastUpdate of the named row in MainPage's list; default(DateTime) means
        /// no time has been shown yet.
        /// </summary>
        private static DateTime Shown(Phone phone, string name) =>
            phone.Find<ListView>(page: phone.On<MainPage>()).ItemsSource.Cast<ShowItensMainPage>().Single(i => i.Name == name).LastUpdate;

        [Fact]
        public void SyncAllFillsTheTablesAndShowsTheTimesAndRenewsAnOfflineSession()
        {
            using (var phone = new Phone(FolderOfAnOnlineLogin()))
            {
                phone.Connected = false;
                phone.LogIn();
                phone.On<MainPage>();
                phone.Tap("Sincronizar tudo");
                // Offline, the sync is refused with the "Sem Conexão" alert before anything is
                // downloaded.
                Assert.Equal("Sem Conexão", phone.Alert().Title);

                phone.Connected = true;
                phone.Tap("Sincronizar tudo");
                // The times do not appear when the tap returns, so the test waits for two of them
                // before reading the rest and the table counts.
                Phone.Until(() => Shown(phone, "Condição de pagamento") != default && Shown(phone, "Produtos") != default, "the new times");
                // An online sync turns the offline session from the earlier login into an online
                // one.
                Assert.True(AuthServices.IsOnlineAuth);
                Assert.NotEqual(default, Shown(phone, "Clientes"));
                Assert.NotEqual(default, Shown(phone, "Forma de pagamento"));
                var db = phone.Database();
                // The expected row counts per table, in the order listed: clients, payment
                // conditions, payment methods, products, Preprod and Impest.
                Assert.Equal(new[] { 3, 3, 3, 3, 6, 8 }, new[] { db.Table<Client>().Count(), db.Table<Models.PaymentCondition>().Count(),
                    db.Table<PaymentMethods>().Count(), db.Table<Product>().Count(), db.Table<Preprod>().Count(), db.Table<Impest>().Count() });
                Assert.True(phone.NoAlert());

                phone.Connected = false;
                phone.Tap("Sincronizar tudo");
                Assert.Equal("Sem Conexão", phone.Alert().Title);
                // A sync refused offline must keep the rows and the product time that the earlier
                // online sync stored.
                Assert.Equal((3, 6), (db.Table<Product>().Count(), db.Table<Preprod>().Count()));
                Assert.NotEqual(default, Settings.ProductLastUpdate);
            }
        }

        [Fact]
        public void EachUpdateButtonDownloadsItsTableAndEachPageShowsItsOwnTime()
        {
            using (var phone = new Phone())
            {
                phone.LogIn();
                phone.On<MainPage>();
                // Each entry gives the menu item, the update button on that page, the page type
                // expected on top, and the Settings time that page should show.
                var pages = new (string menu, string button, Type page, Func<DateTime> time)[] {
                    ("Clientes", "Atualizar Clientes", typeof(ClientPage), () => Settings.ClientLastUpdate),
                    ("Produtos", "Atualizar Produtos", typeof(ProductsPage), () => Settings.ProductLastUpdate),
                    ("Formas de pagamento", "Atualizar Formas de Pagamento", typeof(PaymentMethodsPage), () => Settings.PaymentFormsLastUpdate),
                    ("Condições de pagamento", "Atualizar Condição de Pagamento", typeof(Views.PaymentCondition), () => Settings.PaymentConditionsLastUpdate) };
                // This reads LastSinc by reflection from the view model of the page on top, so
                // each of these view models needs a DateTime property named LastSinc.
                DateTime Shown() => (DateTime)phone.Top.BindingContext.GetType().GetProperty("LastSinc").GetValue(phone.Top.BindingContext);
                void Open(string menu, Type page)
                {
                    var previous = phone.Top;
                    phone.Menu(menu);
                    // Checking for a page other than the previous one makes the loop wait for a
                    // new instance even when the same page type is already on top.
                    Phone.Until(() => phone.Top != previous && phone.Top.GetType() == page, menu);
                }

                foreach (var (menu, button, page, _) in pages)
                {
                    Open(menu, page);
                    phone.Tap(button);
                    phone.Rows<object>(2);
                    Phone.Until(() => Shown() != default, menu + " time");
                }

                // Forms were downloaded before conditions, so an earlier time shows that each
                // table keeps a time of its own rather than a shared one.
                Assert.True(Settings.PaymentFormsLastUpdate < Settings.PaymentConditionsLastUpdate);
                // Going in reverse, the first page reopened is the type already on top, so a new
                // instance must show the stored time, not the one it just set.
                foreach (var (menu, _, page, time) in pages.Reverse())
                {
                    Open(menu, page);
                    Assert.Equal(time(), Shown());
                }
            }
        }

        [Fact]
        public void ADownloadWithASessionTheServiceDoesNotKnowGivesTheWarning()
        {
            using (var phone = new Phone())
            {
                phone.LogIn();
                phone.On<MainPage>();
                // The service is started anew, so it does not know the session token from the
                // login above.
                phone.StartServer();
                phone.Menu("Clientes");
                phone.On<ClientPage>();
                phone.Tap("Atualizar Clientes");
                Assert.Equal("Houve um erro de comunicação, por favor tenta novamente mais tarde.", phone.Alert().Message);
                // A failed download must leave the client time unset.
                Assert.Equal(default, Settings.ClientLastUpdate);
            }
        }

        [Fact]
        public void ClientSearchFiltersInAnyCaseAndAnEmptyBoxShowsAll()
        {
            using (var phone = new Phone())
            {
                phone.Ready();
                phone.Menu("Clientes");
                phone.On<ClientPage>();
                Assert.Equal(3, phone.Rows<Client>(3).Count);
                // Each text must leave exactly one client. "AVENIDA" checks that case is ignored,
                // and both "praça" and "AVENIDA" find clients whose names do not contain them, so
                // the filter looks beyond the name.
                foreach (var (text, name) in new[] { ("praça", "Mercado Bom Preço Ltda"), ("AVENIDA", "Padaria Pão Quente"), ("pão quente", "Padaria Pão Quente"), ("empório f", "Empório Fechado") })
                {
                    phone.Type("Procurar", text);
                    Assert.Equal(name, Assert.Single(phone.Rows<Client>()).Name);
                }
                // Clearing the box brings back all three clients.
                phone.Type("Procurar", "");
                Assert.Equal(3, phone.Rows<Client>().Count);
            }
        }
    }
}
