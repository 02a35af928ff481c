/*
 * Code-behind for a compiled XAML page, holding no logic beyond building the markup-declared view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvvaZo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentMethodsPage : ContentPage
    {
        public PaymentMethodsPage ()
        {
            InitializeComponent();
        }
	}
}
