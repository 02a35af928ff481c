/*
 * Runs the real App headless in the test process and gives tests a user's-eye API. Tests tap
 * buttons and rows by text, type into fields by placeholder, answer alerts and prompts, and wait
 * for pages. Each Phone gets a new temp folder for the app's database, a web-service stub on a
 * free loopback port, and a fresh App loaded into Forms. Almost every call polls through Until,
 * because the app updates its pages asynchronously, and a call fails the test after ten seconds.
 * Ready, NewOrder and Save chain the lower calls in the order the screens require.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EvvaZo.Example;
using EvvaZo.Models;
using EvvaZo.Services;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using WebService;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Headless;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvvaZo.Tests
{
    /// <summary>
    /// The app as its user has it: started as the example starts it, on the phone stand-in,
    /// against the web-service stand-in on a free port of its own.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        /// <summary>
        /// Default credentials for LogIn, and so for Ready.
        /// </summary>
        public const string Cpf = "11122233344", Senha = "ana123";

        /// <summary>
        /// Alerts and prompts the app raises, captured through MessagingCenter and kept in arrival
        /// order until Alert or Prompt takes them.
        /// </summary>
        private readonly ConcurrentQueue<AlertArguments> _alerts = new ConcurrentQueue<AlertArguments>();
        private readonly ConcurrentQueue<PromptArguments> _prompts = new ConcurrentQueue<PromptArguments>();
        /// <summary>
        /// Subscription token, so that Dispose removes only this Phone's handlers.
        /// </summary>
        private readonly object _subscriber = new object();

        /// <summary>
        /// Forms is initialised once per process, before any App is built.
        /// </summary>
        static Phone() => Forms.Init();

        public Phone(string folder = null)
        {
            // The phone has no synchronization context: the app's work goes on where it started.
            SynchronizationContext.SetSynchronizationContext(null);
            Folder = folder ?? Directory.CreateTempSubdirectory("evvazo-").FullName;
            // A free port is found by binding port 0 on loopback and releasing it. The stub then
            // listens on that port and the app's base address points at it. Config.UriDefault, the
            // connectivity override and the popup stack are shared by the whole process, which is
            // why the assembly disables parallel tests.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            StartServer();
            Config.UriDefault = $"http://localhost:{_port}/";
            Connected = true;
            AuthServices.Sair();
            // PopupNavigation.Instance is a singleton, so popups an earlier Phone left open are
            // removed before the new App starts.
            foreach (var popup in PopupNavigation.Instance.PopupStack)
                PopupNavigation.RemovePageAsync(popup);
            // Subscribing before the App exists also catches alerts raised during start-up.
            MessagingCenter.Subscribe<Page, AlertArguments>(_subscriber, Page.AlertSignalName, (page, alert) => _alerts.Enqueue(alert));
            MessagingCenter.Subscribe<Page, PromptArguments>(_subscriber, Page.PromptSignalName, (page, prompt) => _prompts.Enqueue(prompt));
            App = new App(new PlatformInitializer(Folder));
            Forms.LoadApplication(App);
        }

        private readonly int _port;

        public string Folder { get; }
        public App App { get; }
        public WebServiceStub Server { get; private set; }

        /// <summary>
        /// Starts the web service anew: it knows no session of before.
        /// </summary>
        public void StartServer()
        {
            // The old stub is disposed first, freeing the port for the new stub on the same port,
            // so the app's address stays valid.
            Server?.Dispose();
            Server = new WebServiceStub(_port, Path.Combine(AppContext.BaseDirectory, "sample-data.json"), Path.Combine(Folder, "outbox"));
        }

        public bool Connected
        {
            // Write-only, through the connectivity plugin's override. Dispose sets it back to
            // true.
            set => ((ConnectivityImplementation)CrossConnectivity.Current).Override = value;
        }

        /// <summary>
        /// The page on top: an open popup, else the page on screen, once the platform shows it.
        /// </summary>
        public Page Top
        {
            get
            {
                var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
                if (popup != null)
                    return popup;
                Page page = App.MainPage;
                // Descends from a MasterDetailPage to its Detail and from a NavigationPage to its
                // current page. A page not yet rendered yields null, so callers keep waiting.
                while (true)
                {
                    if (page is MasterDetailPage master)
                        page = master.Detail;
                    else if (page is NavigationPage navigation)
                        page = navigation.CurrentPage;
                    else
                        return page != null && page.IsPlatformEnabled ? page : null;
                }
            }
        }

        public T On<T>() where T : Page
        {
            // The message is built when the call starts, so on timeout it names the page that was
            // on top then.
            Until(() => Top is T, typeof(T).Name + " on top, not " + Top?.GetType().Name);
            return (T)Top;
        }

        public static void Until(Func<bool> condition, string what = "the condition")
        {
            // An exception inside the condition counts as not yet, so a condition may touch lists
            // or casts that are not ready. SpinUntil retries for up to ten seconds.
            if (!SpinWait.SpinUntil(() => { try { return condition(); } catch (Exception) { return false; } }, TimeSpan.FromSeconds(10)))
                Assert.Fail("Waited in vain for " + what);
        }

        public AlertArguments Alert()
        {
            AlertArguments alert = null;
            // Takes the oldest unanswered alert. The caller must answer it with SetResult, since
            // that completes the app's awaited display call.
            Until(() => _alerts.TryDequeue(out alert), "an alert");
            return alert;
        }

        public void Answer(string message, bool accept)
        {
            var alert = Alert();
            Assert.Contains(message, alert.Message);
            alert.SetResult(accept);
        }

        public PromptArguments Prompt()
        {
            PromptArguments prompt = null;
            Until(() => _prompts.TryDequeue(out prompt), "a prompt");
            return prompt;
        }

        public bool NoAlert() => _alerts.IsEmpty;

        /// <summary>
        /// Depth-first, root first, over logical children. A ListView's header element is added so
        /// that controls in list headers can be found.
        /// </summary>
        public static IEnumerable<Element> Elements(Element root)
        {
            yield return root;
            var children = ((IElementController)root).LogicalChildren.AsEnumerable();
            if (root is ListView list && list.HeaderElement != null)
                children = children.Append(list.HeaderElement);
            foreach (var element in children.SelectMany(Elements))
                yield return element;
        }

        public T Find<T>(Func<T, bool> match = null, Page page = null) where T : Element
        {
            T found = null;
            // Without a page it searches Top, read again on each poll, so it also finds controls
            // on a page that appears during the wait.
            Until(() => (found = Elements(page ?? Top).OfType<T>().FirstOrDefault(match ?? (e => true))) != null, "a " + typeof(T).Name);
            return found;
        }

        public Button Button(string text) => Find<Button>(b => b.Text.Trim() == text);

        public void Tap(string button)
        {
            var found = Button(button);
            // Waits until the button is enabled, then raises the click through the controller, so
            // a disabled button ends in a timeout rather than a silent tap.
            Until(() => found.IsEnabled, button + " enabled");
            ((IButtonController)found).SendClicked();
        }

        public void Type(string placeholder, string text) =>
            Find<InputView>(e => (e as Entry)?.Placeholder == placeholder || (e as SearchBar)?.Placeholder == placeholder).Text = text;

        public ListView List(Page page = null) => Find<ListView>(page: page);

        /// <summary>
        /// The rows of the first list on the page: their items once it has some.
        /// </summary>
        public List<T> Rows<T>(int atLeast = 1)
        {
            List<T> rows = null;
            // Reads the first ListView of the top page. An ItemsSource that is not a sequence of
            // T, or holds fewer than atLeast items, counts as not yet.
            Until(() => (rows = (List().ItemsSource as IEnumerable<T>)?.ToList())?.Count >= atLeast, "rows of " + typeof(T).Name);
            return rows;
        }

        public void TapRow(object item, ListView list = null)
        {
            list = list ?? List();
            // The item is looked up by equality in ItemsSource, then the wait lets the cell at
            // that index exist before the tap is raised.
            var index = list.ItemsSource.Cast<object>().ToList().IndexOf(item);
            Assert.True(index >= 0, "no such row");
            Until(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems.Count > index, "the row on screen");
            list.NotifyRowTapped(index, null);
        }

        public void LogIn(string cpf = Cpf, string senha = Senha)
        {
            On<EvvaZo.Views.LoginPage>();
            Type("CPF", cpf);
            Type("Senha", senha);
            Tap("Entrar");
        }

        /// <summary>
        /// Logged in, with every table downloaded, on MainPage.
        /// </summary>
        public void Ready()
        {
            LogIn();
            On<EvvaZo.Views.MainPage>();
            Tap("Sincronizar tudo");
            // The download is done once Settings.ImpestLastUpdate leaves its default value.
            Until(() => Settings.ImpestLastUpdate != default, "the downloads");
        }

        public void Menu(string name)
        {
            var list = List(((MasterDetailPage)App.MainPage).Master);
            // Menu entries are rows of the master page's list, matched by Nome.
            TapRow(list.ItemsSource.Cast<EvvaZo.Menu>().Single(m => m.Nome == name), list);
        }

        /// <summary>
        /// From MainPage through a new order's pages, each by tapping as a user does, to
        /// ResumeOrderPage.
        /// </summary>
        public void NewOrder(string client, string condition, params (string name, int quantity)[] products)
        {
            ToProducts(client);
            foreach (var (name, quantity) in products)
                Pick(name, quantity);
            Tap("Condição de pagamento");
            On<EvvaZo.Views.SelectpaymentConditionPage>();
            TapRow(Rows<PaymentConditionSelected>(3).Single(c => c.condition.Name == condition));
            Tap("Resumo do pedido");
            On<EvvaZo.Views.ResumeOrderPage>();
        }

        /// <summary>
        /// ResumeOrderPage's view model, once the page shows the order's lines and totals.
        /// </summary>
        public EvvaZo.ViewModels.ResumeOrderPageViewModel Summary()
        {
            var model = (EvvaZo.ViewModels.ResumeOrderPageViewModel)On<EvvaZo.Views.ResumeOrderPage>().BindingContext;
            // ProductList stays null until the view model has loaded the order.
            Until(() => model.ProductList != null, "the order's lines and totals");
            return model;
        }

        /// <summary>
        /// Finishes the order on ResumeOrderPage, back to MainPage.
        /// </summary>
        public void Save()
        {
            Summary();
            Tap("Finalizar pedido");
            Answer("finalizar esse pedido", true);
            On<EvvaZo.Views.MainPage>();
        }

        private SQLite.SQLiteConnection _database;

        /// <summary>
        /// The app's database, read beside the app.
        /// </summary>
        public SQLite.SQLiteConnection Database() => _database ?? (_database = new SQLite.SQLiteConnection(Path.Combine(Folder, "EvvaZo.db3")));

        public Page ToProducts(string client)
        {
            Tap("Novo pedido");
            On<EvvaZo.Views.SelectClientPage>();
            // Waits for two client rows before matching one by nickname.
            TapRow(Rows<ClientSelected>(2).Single(c => c.client.NickName == client));
            Tap("Produtos");
            Answer("Deseja continuar?", true);
            return On<EvvaZo.Views.SelectProductsPage>();
        }

        public void Pick(string product, int quantity)
        {
            // The products page is kept so that the wait below ends once the popup is gone and
            // this page is back on top.
            var page = Top;
            TapRow(Rows<ProductSelected>().Single(p => p.product.Name == product));
            On<EvvaZo.popup.PopupQtdProducts>();
            // Writes the quantity straight into the popup's entry instead of using + and -.
            Find<Entry>().Text = quantity.ToString();
            Tap("Fechar");
            Until(() => Top == page, "the popup closed");
        }

        public void Dispose()
        {
            // Unsubscribing keeps alerts raised for later Phones out of this queue. The
            // connectivity override is reset because it is shared by the whole process.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(_subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(_subscriber, Page.PromptSignalName);
            Connected = true;
            _database?.Dispose();
            Server.Dispose();
        }
    }
}
