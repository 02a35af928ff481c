/*
 * Lists active products from the local database, filters them by a search text and opens the
 * detail page for a tapped product. FillsProduct loads only rows whose Inative is 0 into both
 * Products, the bound list, and ProductsOriginal, the unfiltered source. SearchProduct always
 * filters from ProductsOriginal, so successive searches do not narrow each other. The sync command
 * refreshes the table from the server, reloads it and updates the last-sync time from Settings.
 */
using Acr.UserDialogs;
using EvvaZo.Models;
using EvvaZo.popup;
using EvvaZo.Services;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace EvvaZo.ViewModels
{
    public class ProductsPageViewModel : ViewModelBase
    {
        SyncService syncService;
        DatabaseServices _dataBase;
        IProgressDialog ProgressDialog;
        public string TextSearch { get; set; }
        public System.Windows.Input.ICommand SearchProductCommand { get; }
        public System.Windows.Input.ICommand OpenDetailProduct { get; }
        public System.Windows.Input.ICommand SyncProductCommand { get; }

        public IUserDialogs openDialog { get; }
        /// <summary>
        /// Unfiltered list from the last load; Products is either this same instance or a filtered
        /// copy of it.
        /// </summary>
        public List<Product> ProductsOriginal { get; set; }

        List<Product> _products;
        public List<Product> Products
        {
            get { return _products; }
            set
            {
                SetProperty(ref _products, value);
            }
        }

        DateTime _lastSinc;
        public DateTime LastSinc
        {
            get { return _lastSinc; }
            set
            {
                SetProperty(ref _lastSinc, value);
            }
        }
        public ProductsPageViewModel(
            DatabaseServices database,
            INavigationService navigationService,
            SyncService _syncService)
            : base(navigationService)
        {
            _dataBase = database;
            openDialog = UserDialogs.Instance;

            OpenDetailProduct = new Xamarin.Forms.Command(ToProductDetail);
            SearchProductCommand = new Xamarin.Forms.Command(SearchProduct);
            syncService = _syncService;
            SyncProductCommand = new Xamarin.Forms.Command(SyncProduct);

            LastSinc = Settings.ProductLastUpdate;
        }
        /// <summary>
        /// The reload waits for SyncAlone, so any search filter is dropped and the full active list
        /// is shown again.
        /// </summary>
        async void SyncProduct()
        {
            var sync = this.syncService.CreateSync<Sync.ProductSync>();
            await syncService.SyncAlone(sync);
            await FillsProduct();
            LastSinc = Settings.ProductLastUpdate;
        }
        public async Task FillsProduct()
        {
            await Task.Run(() =>
            {
                Products = _dataBase.DbConnection.Table<Product>().Where(p => p.Inative == 0).ToList();
                // The same list instance is assigned, so before any search both properties refer
                // to one list.
                ProductsOriginal = Products;
            });
        }

        public void ShowDialog()
        {
            var cfg = new ProgressDialogConfig()
                .SetTitle("Aguarde")
                .SetIsDeterministic(true);
            ProgressDialog = openDialog.Progress(cfg);
        }
        public async override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            ShowDialog();
            await FillsProduct();
            ProgressDialog.Hide();
        }
        /// <summary>
        /// Receives the tapped item as the command parameter, which must be a Product, and passes
        /// its Id as the "id" parameter that ProductDetailPageViewModel reads.
        /// </summary>
        public async void ToProductDetail(object ProductSelected)
        {
            var parameters = new NavigationParameters();

            var product = (Product)ProductSelected;
            parameters.Add("id", product.Id);
            await NavigationService.NavigateAsync("ProductDetailPage", parameters);
        }

        /// <summary>
        /// Matches case-insensitively by upper-casing both DisplayName and the text, then testing
        /// for a substring. For example, "caf" becomes "CAF" and matches "Cafe Torrado". Null or
        /// empty text restores the full list.
        /// </summary>
        public void SearchProduct()
        {
            if (!string.IsNullOrEmpty(TextSearch))
            {
                // The stored search text is replaced by its upper-cased form.
                this.TextSearch = this.TextSearch.ToUpper();
                Products = ProductsOriginal
                .Where(o => o.DisplayName.ToUpper().Contains(this.TextSearch.ToUpper())).ToList();
            }
            else
            {
                Products = ProductsOriginal;
            }
        }
    }
}
