/*
 * Drives the home page. It shows sync categories with their last update times, offers commands to
 * sync everything or only orders, and starts a new order. FillsItens rebuilds the list from the
 * Settings timestamps and runs again after a full sync, so the times shown are current.
 * ToSelectClient places a fresh Order in the shared order service before asking MenuServices to
 * open the client selection page.
 */
using System;
using System.Windows.Input;
using EvvaZo.Models;
using EvvaZo.Services;
using Prism.Navigation;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Prism.Services;
using Microsoft.AppCenter.Crashes;

namespace EvvaZo.ViewModels
{
	public class MainPageViewModel : ViewModelBaseOrder
    {
        private readonly IPageDialogService _pageDialogService;

        SyncService _sync;

        MenuServices _menuServices;

        public ICommand ToSelectClient_Command { get; set; }

        public ObservableCollection<ShowItensMainPage> TypeObjectsSync { get; set; }

        public ICommand CommandSyncAll { get; set; }

        public ICommand CommandSyncOrders { get; set; }

        public MainPageViewModel(
            INavigationService navigationService,
            SyncService syncService,
            OrderService orderService,
            MenuServices menuServices,
            IPageDialogService pageDialogService
            )
			: base(navigationService, orderService)
		{
			Title = "Main Page";
            _sync = syncService;
            _menuServices = menuServices;
            CommandSyncAll = new Command(SyncAll);
            CommandSyncOrders = new Command(SyncOrder);

            // Created before FillsItens, which clears and refills it.
            TypeObjectsSync = new ObservableCollection<ShowItensMainPage>();

            FillsItens();


            ToSelectClient_Command = new Command(ToSelectClient);
            _pageDialogService = pageDialogService;

        }

        private async void SyncAll()
        {
            await _sync.SyncAll();
            // Settings timestamps change after a sync, so the list is rebuilt to show them.
            FillsItens();
        }
        private async void SyncOrder()
        {
            try
            {
                await _sync.SyncOrder();
            }
            catch(Exception e)
            {
                await _pageDialogService.DisplayAlertAsync("Sem Conexão", "Erro ao fazer a sincronização, por favor verifique sua internet e tente novamente.", "Fechar");
                Crashes.TrackError(e);
            }
        }

        public void FillsItens()
        {
            // Clearing first keeps the list at five entries on each refill instead of letting it
            // grow.
            TypeObjectsSync.Clear();

            TypeObjectsSync.Add(new ShowItensMainPage("Clientes", Settings.ClientLastUpdate));

            TypeObjectsSync.Add(new ShowItensMainPage("Produtos", Settings.ProductLastUpdate));

            TypeObjectsSync.Add(new ShowItensMainPage("Forma de pagamento", Settings.PaymentFormsLastUpdate));

            TypeObjectsSync.Add(new ShowItensMainPage("Condição de pagamento", Settings.PaymentConditionsLastUpdate));

            TypeObjectsSync.Add(new ShowItensMainPage("Pedidos", Settings.OrderLastUpdate));
        }

        public void ToSelectClient()
        {
            var order = new Order();

            // The empty order becomes the one being built before the client selection page opens.
            _orderService.CreateOrEditOrder(order);

            _menuServices.MenuNavigatingMessage("SelectClientPage");


        }

    }
}
