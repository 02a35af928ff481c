/*
 * Code-behind for a Xamarin.Forms content page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvvaZo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectProductsPage : ContentPage
    {
        public SelectProductsPage()
        {
            // Builds the XAML-declared elements, so it must run before they are accessed.
            InitializeComponent();
        }
    }
}
