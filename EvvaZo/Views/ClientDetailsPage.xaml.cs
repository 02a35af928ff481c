/*
 * Code-behind for a Xamarin.Forms page that only loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvvaZo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClientDetailsPage : ContentPage
    {
        public ClientDetailsPage()
        {
            // Builds the XAML-defined controls, which must exist before any code touches them.
            InitializeComponent();
        }
    }
}
