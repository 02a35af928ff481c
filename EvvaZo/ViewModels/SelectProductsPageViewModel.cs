using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using EvvaZo.Models;
using EvvaZo.popup;
using EvvaZo.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SQLite;
using SQLiteNetExtensions.Extensions;
using Xamarin.Forms;

namespace EvvaZo.ViewModels
{
    /// <summary>
    /// Lists the active products for the current customer's order, tracks which ones are picked and
    /// mirrors the running order total kept by OrderService.
    /// </summary>
    public class SelectProductsPageViewModel : ViewModelBaseOrder
    {
        private double _totalOrder;
        public PopupPage popupPage;
        IProgressDialog ProgressDialog;
        public IPageDialogService _dialogService;
        private DatabaseServices _dataBase;
        private ObservableCollection<ProductSelected> _products;
        private ObservableCollection<ProductSelected> ProductsOriginal;
        private bool _productExist;

        public ICommand SearchProdctCommand { get; set; }
        public ICommand NavToPaymentMethods { get; }

        public double TotalOrder
        {
            get { return _totalOrder; }
            set { SetProperty(ref _totalOrder, value); }
        }

        public string TextSearch { get; set; }

        private ProductSelected ProductClick { get; set; }

        public ICommand OpenPopupQtd { get; }
        public ICommand openDialogQuantity { get; }

        public IUserDialogs openDialog { get; }

        //Listagem de produtos
        public ObservableCollection<ProductSelected> Products
        {
            get { return _products; }

            set { SetProperty(ref _products, value); }

        }

        //capturar se existe produto adicionado ao pedido
        public bool ProductExist
        {
            get { return _productExist; }

            set { SetProperty(ref _productExist, value); }
        }
        public SelectProductsPageViewModel(DatabaseServices database, INavigationService navigationService, OrderService orderService, IPageDialogService dialogService) : base(navigationService, orderService)
        {


            CanSelectMethod();

            _dataBase = database;
            _dialogService = dialogService;
            openDialog = UserDialogs.Instance;
            OpenPopupQtd = new Xamarin.Forms.Command(OpenPopup);
            // ObservesProperty re-evaluates CanSelectMethod whenever ProductExist changes, so the
            // next-page button follows the selection state without manual RaiseCanExecuteChanged
            // calls.
            NavToPaymentMethods = new DelegateCommand(NavigationToPaymentMethods, CanSelectMethod).ObservesProperty(() => ProductExist);
            //Sinaliza que não existem produtos adicionados
            ProductExist = false;
            //Valor total do pedido
            TotalOrder = _orderService.GetTotalOrder();
            SearchProdctCommand = new Command(SearchProduct);
        }

        //habilita o botão de proxima tela caso tenha produtos adicionados
        private bool CanSelectMethod()
        {
            return ProductExist;
        }

        public void ShowDialog()
        {
            var cfg = new ProgressDialogConfig()
               .SetTitle("Aguarde")
               .SetIsDeterministic(false);
            ProgressDialog = openDialog.Progress(cfg);
        }

        /// <summary>
        /// Builds the list only while Products is null, so returning to this page keeps the current
        /// list, selections and quantities. The database work runs off the UI thread.
        /// </summary>
        public async Task FillsProduct()
        {

            await Task.Run(() =>
            {

                if (Products == null)
                {
                    List<ProductSelected> productlist = new List<ProductSelected>();

                    var productsSelected = _orderService.getProductsSelecteds();

                    // Only products with Inative equal to 0 are offered.
                    var productsList = _dataBase.DbConnection.GetAllWithChildren<Product>().Where(p => p.Inative == 0).ToList();

                    var clienteSelecionado = _orderService.Order.cliente;

                    //sinalizar os produtos que ja foram selecionados
                    if (productsSelected.Count > 0)
                    {
                        productsList.ForEach(item =>
                        {
                            // A product already in the order reuses its stored entry, so its
                            // quantity, subtotal and promotion flag come back as they were.
                            ProductSelected productSelect = productsSelected.Find(s => s.productId == item.Id);

                            if (productSelect != null)
                            {
                                productSelect.selected = true;
                                productlist.Add(productSelect);

                                //indica se existem produtos selecionados
                                ProductExist = true;
                            }
                            else
                            {

                                //inclusão do preço dos produtos - Preprod
                                Preprod preprod = _dataBase.DbConnection.Table<Preprod>().Where(p => p.TipoComercial == clienteSelecionado.TipCom && p.IdProduto == item.Id).LastOrDefault();

                                // The price row is chosen by the customer's commercial type
                                // (TipCom) and product id; when several match, LastOrDefault takes
                                // the last one in table order. A product with no match keeps
                                // whatever Preprod it already had.
                                if (preprod != null)
                                {
                                    item.Preprod = preprod;
                                    // The matched price is saved back into the product row with
                                    // InsertOrReplace.
                                    _dataBase.DbConnection.InsertOrReplace(item);
                                }

                                productlist.Add(new ProductSelected { product = item, productId = item.Id });
                            }
                        });
                    }
                    else
                    {


                        productsList.ForEach(item =>
                        {

                            //inclusão do preço dos produtos - Preprod
                            Preprod preprod = _dataBase.DbConnection.Table<Preprod>().Where(p => p.TipoComercial == clienteSelecionado.TipCom && p.IdProduto == item.Id).LastOrDefault();
                            if (preprod != null)
                            {
                                item.Preprod = preprod;
                                _dataBase.DbConnection.InsertOrReplace(item);
                            }

                            productlist.Add(new ProductSelected { product = item, productId = item.Id });
                        });
                        ProductExist = false;
                    }
                    Products = new ObservableCollection<ProductSelected>(productlist);
                    // ProductsOriginal points to the same collection, not a copy. Search filters
                    // from it and restores it when the search text is cleared.
                    ProductsOriginal = Products;

                    CanSelectMethod();
                }

            });


        }

        /// <summary>
        /// The progress dialog is shown before the load and hidden after it, so the user cannot
        /// interact with a half-built list.
        /// </summary>
        public override async void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            //inicia o popup de loading
            ShowDialog();

            await FillsProduct();
            //remove popup de loading
            ProgressDialog.Hide();

        }


        /// <summary>
        /// Captura o item selecionado
        /// </summary>
        public void receiveItem(ProductSelected ret)
        {

            // Called back by the quantity popup. Subtotal is quantity times the unit price, using
            // the promotion price when usePromotion is set. For example, 3 units at 2.50 gives
            // 7.50.
            if (ret.usePromotion)
            {
                ret.subTotal = ret.quantity * ret.product.Preprod.PrecoPromocao;
                ret.unitPrice = ret.product.Preprod.PrecoPromocao;

            }
            else
            {
                ret.subTotal = ret.quantity * ret.product.Preprod.Valor;
                ret.unitPrice = ret.product.Preprod.Valor;
            }

            //Grava os produtos selecionados em banco de dados
            _orderService.AddProduct(ret);

            //incrimenta o valor total do pedido
            _orderService.SumTotalOrder(ret.subTotal);

            // The product is saved and its subtotal added to the order first, so the displayed
            // total is read back from the order rather than computed here.
            TotalOrder = _orderService.Order.total;

            //altera produto na lista de produtos
            Products[Products.IndexOf(Products.Where(o => o.product == ret.product).FirstOrDefault())] = ret;

            // Receiving an item means at least one product is in the order.
            ProductExist = true;
        }

        /// <summary>
        /// Abre o popup com a opção da quantidade.
        /// </summary>
        public async void OpenPopup(object ProductSelected)
        {
            // Each tap flips the product's selected flag, so a second tap on a picked product
            // removes it from the order.
            ProductClick = (ProductSelected)ProductSelected;
            //altera o status da seleção, se está como true passa pra false e vise versa. 
            ProductClick.selected = !ProductClick.selected;
                       
            //guarda ´posição do item na lista de produto e atualiza a lista
            int indice = Products.IndexOf(Products.Where(o => o.product == ProductClick.product).FirstOrDefault());

            if (ProductClick.selected)
            {
                //atualiza a lista
                ProductClick.quantity = 1;
                // A newly picked product starts at quantity 1 before the popup lets the user
                // change it.
                Products[indice] = ProductClick;

                

                var popupPage = new PopupQtdProducts(receiveItem, ProductClick);

                popupPage.Padding = new Thickness(10);
                // Tapping outside cannot close the popup, so the user must finish through it, and
                // it reports back through receiveItem.
                popupPage.CloseWhenBackgroundIsClicked = false;
                await PopupNavigation.Instance.PushAsync(popupPage);

            }
            else
            {
                // Deselecting clears the promotion flag and removes the product from the order.
                ProductClick.usePromotion = false;
                //se já foi selecionado anteriormente o produto, e a quantida e subtotal for removida zera o valor
                _orderService.RemuveProduct(ProductClick);

                //decrementa o valor total do pedido
                _orderService.DecTotalOrder(ProductClick.subTotal);

                TotalOrder = _orderService.Order.total;
                // Quantity and subtotal are zeroed only after the total was reduced by the old
                // subtotal. For example, a 7.50 subtotal takes 7.50 off the order total, whereas
                // zeroing first would take off 0.
                ProductClick.quantity = 0;
                ProductClick.subTotal = 0;
                Products[indice] = ProductClick;
            }

            // Read from the whole list, since a search may hide products that are still picked.
            ProductExist = ProductsOriginal.Contains(ProductsOriginal.Where(o => o.selected == true).FirstOrDefault());

        }

        public async void NavigationToPaymentMethods()
        {
            // The target is resolved by its registered page name, so this string must match the
            // registration.
            await NavigationService.NavigateAsync("SelectpaymentConditionPage");
        }

        /// <summary>
        /// The search text is upper-cased and written back to TextSearch, then matched against the
        /// upper-cased name, so a name is found in any case. Empty or null text restores the full
        /// list.
        /// </summary>
        public void SearchProduct()
        {
            if (!string.IsNullOrEmpty(TextSearch))
            {
                TextSearch = TextSearch.ToUpper();
                var listaPesquisa = ProductsOriginal.Where(o => o.product.DisplayName.ToUpper().Contains(TextSearch)).ToList();
                Products = new ObservableCollection<ProductSelected>(listaPesquisa);
                return;
            }
            Products = ProductsOriginal;
        }
    }
}
