/*
 * Shows one product read by primary key from the local database. OnNavigatedTo takes the id from
 * the navigation parameter "id", loads the row on a background thread behind a progress dialog,
 * and exposes it through Product.
 */
using Acr.UserDialogs;
using EvvaZo.Models;
using EvvaZo.Services;
using Microsoft.AppCenter.Crashes;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;

namespace EvvaZo.ViewModels
{
    public class ProductDetailPageViewModel : ViewModelBase
    {
        IProgressDialog ProgressDialog;
        DatabaseServices _database;
        public IUserDialogs openDialog { get; }

        Product _product;
        public Product Product
        {
            get { return _product; }
            set
            {
                SetProperty(ref _product, value);
            }
        }

        public ProductDetailPageViewModel(DatabaseServices database, INavigationService navigationService) : base(navigationService)
        {
            _database = database;
            openDialog = UserDialogs.Instance;
        }
        /// <summary>
        /// The dialog is stored so OnNavigatedTo can hide it when the lookup ends.
        /// </summary>
        public void ShowDialog()
        {
            var cfg = new ProgressDialogConfig()
                .SetTitle("Aguarde")
                .SetIsDeterministic(true);
            this.ProgressDialog = this.openDialog.Progress(cfg);
        }
        /// <summary>
        /// Find gives null when no row has this id.
        /// </summary>
        public async Task GetProduct(int id)
        {
            await Task.Run(() =>
            {
                Product = _database.DbConnection.Find<Product>(id);
            });
        }
        public async override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            ShowDialog();
            // The cast unboxes the parameter and needs it to be exactly an int;
            // ProductsPageViewModel.ToProductDetail supplies product.Id under this key.
            await GetProduct((int)parameters["id"]);
            ProgressDialog.Hide();

        }
    }
}
