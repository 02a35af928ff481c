/*
 * Lets the user edit an order's observation. The constructor fills the editor with any existing
 * observation and focuses it. ClosingPopup writes the text back onto the same Order, passes it to
 * the callback, then removes the popup.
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
    public partial class PopupObervationOrder : PopupPage
    {

        private Order _order { get; set; }
        private Action<Order> _callback;
        public PopupObervationOrder(Action<Order> callback, Order order)
        {
            InitializeComponent();
            _callback = callback;
            _order = order;

            if (_order.Observation != null)
            {
                observations.Text = _order.Observation;
            }

            observations.Focus();
        }

        private void ClosingPopup(object sender, EventArgs e)
        {
            // The text is stored before the callback runs, so the callback receives the edited
            // observation.
            _order.Observation = observations.Text;
            _callback(_order);
            PopupNavigation.RemovePageAsync(this);
        }
    }
}
