/*
 * Lets the user pick a quantity for a selected product and, when a promotion exists, whether to
 * use it. Plus and minus buttons change the quantity text. ClosingPopup parses that text, stores
 * it and the toggle on the same ProductSelected, calls the callback, and removes the popup.
 */
using EvvaZo.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvvaZo.popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupQtdProducts : PopupPage
    {
        private ProductSelected _product { get; set; }
        private Action<ProductSelected> _callback;
        public PopupQtdProducts(Action<ProductSelected> callback, ProductSelected product)
        {
            InitializeComponent();
            _callback = callback;
            _product = product;
            qtd_products.Text = _product.quantity.ToString();

            usePromotion.IsVisible = false;
            textPromotion.IsVisible = false;

            // The toggle and its label stay hidden when there is no product or its promotional
            // price is exactly 0.0.
            if (_product.product != null && _product.product.Preprod.PrecoPromocao != 0.0)
            {
                usePromotion.IsVisible = true;
                textPromotion.IsVisible = true;

            }

        }

        /// <summary>
        /// Returning true swallows the hardware back button, so the popup closes only through
        /// ClosingPopup.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        private void ClosingPopup(object sender, EventArgs e)
        {
            // Empty text or "0" keeps the popup open and skips the callback.
            if (qtd_products.Text != "" && qtd_products.Text != "0")
            {
                _product.quantity = Int32.Parse(qtd_products.Text);
                _product.usePromotion = usePromotion.IsToggled;

                _callback(_product);
                PopupNavigation.RemovePageAsync(this);
            }
        }

        private void IncrementQtd(object sender, EventArgs e)
        {
            var qtd = 0;
            // Empty text counts as 0, so pressing plus on an empty field gives "1".
            if (qtd_products.Text != "")
            {
                qtd = Int32.Parse(qtd_products.Text);
            }
            qtd++;
            qtd_products.Text = qtd.ToString();
        }

        private void DecrementQtd(object sender, EventArgs e)
        {
            var qtd = 0;
            if (qtd_products.Text != "")
            {
                qtd = Int32.Parse(qtd_products.Text);
            }

            // The quantity never drops below 1. For example, "1" stays "1", and empty text stays
            // empty.
            if (qtd > 1)
            {
                qtd--;
                qtd_products.Text = qtd.ToString();
            }
        }

    }
}
