/*
 * Sets the app up under Prism. RegisterTypes fills the container with the services and gives each
 * page the name it is navigated by. OnInitialized then builds the database tables through the
 * shared DatabaseServices and opens the login page. Any page reached later must be one of the
 * names registered here, or navigation to it has no page to create.
 */
using EvvaZo.Services;
using EvvaZo.Utils;
using EvvaZo.Views;
using Prism;
using Prism.Ioc;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace EvvaZo
{
    public partial class App : PrismApplication
    {
        public App(IPlatformInitializer initializer = null) : base(initializer)
        {
        }

        /// <summary>
        /// OnInitialized is async void, so its caller does not wait for it. The caller goes on as
        /// soon as CreateTables first yields, and an exception thrown after that point is not
        /// returned to whoever built the App.
        /// </summary>
        protected override async void OnInitialized()
        {
            // Loads App.xaml before any page exists, so resources declared there are available to
            // the pages created by navigation.
            InitializeComponent();

            // Awaited before navigating, so the login page and every later page find the tables
            // already created.
            await Container.Resolve<DatabaseServices>().CreateTables();

            await NavigationService.NavigateAsync("LoginPage");
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Singletons: each resolve gets the same instance, so the DatabaseServices whose
            // tables OnInitialized creates is the one every view model receives.
            containerRegistry.RegisterSingleton<DatabaseServices>();
            containerRegistry.RegisterSingleton<HttpConnectEx>();
            // Holds the order in progress for every page of the order path.
            containerRegistry.RegisterSingleton<OrderService>();
            // Plain registrations give a new instance on each resolve, so a value one of these
            // holds in its fields is not seen by another page's instance.
            containerRegistry.Register<VendedorServices>();
            containerRegistry.Register<LoginServices>();
            containerRegistry.Register<OrderManagerServices>();
            containerRegistry.Register<SyncService>();
            containerRegistry.Register<MenuServices>();

            // Each name here is the exact string NavigateAsync must be given to reach that page.
            containerRegistry.RegisterForNavigation<NavigationPage>("NavigationPage");
            containerRegistry.RegisterForNavigation<LoginPage>("LoginPage");
            containerRegistry.RegisterForNavigation<MasterPage>("MasterPage");
            containerRegistry.RegisterForNavigation<MainPage>("MainPage");
            containerRegistry.RegisterForNavigation<ListOrderPage>("ListOrderPage");
            containerRegistry.RegisterForNavigation<ClientPage>("ClientPage");
            containerRegistry.RegisterForNavigation<ClientDetailsPage>("ClientDetailsPage");
            containerRegistry.RegisterForNavigation<ProductsPage>("ProductsPage");
            containerRegistry.RegisterForNavigation<ProductDetailPage>("ProductDetailPage");
            containerRegistry.RegisterForNavigation<PaymentMethodsPage>("PaymentMethodsPage");
            // Views.PaymentCondition is the page, not the model of the same name in EvvaZo.Models.
            // Its navigation name has no Page suffix, unlike most names here.
            containerRegistry.RegisterForNavigation<Views.PaymentCondition>("PaymentCondition");
            containerRegistry.RegisterForNavigation<SelectClientPage>("SelectClientPage");
            containerRegistry.RegisterForNavigation<SelectOrderClientPage>("SelectOrderClientPage");
            containerRegistry.RegisterForNavigation<SelectProductsPage>("SelectProductsPage");
            containerRegistry.RegisterForNavigation<SelectpaymentConditionPage>("SelectpaymentConditionPage");
            containerRegistry.RegisterForNavigation<ResumeOrderPage>("ResumeOrderPage");
            containerRegistry.RegisterForNavigation<OrderConsultPage>("OrderConsultPage");
        }
    }
}
