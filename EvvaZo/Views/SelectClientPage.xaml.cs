/*
 * Code-behind for a Xamarin.Forms page whose constructor builds its layout from the compiled XAML
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvvaZo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectClientPage : ContentPage
    {
        public SelectClientPage()
        {
            // Loads the elements defined in the XAML, so controls named in the markup can be used
            // only after this call.
            InitializeComponent();
        }

        private void ListaMenu_ItemTapped(object sender, ItemTappedEventArgs e)
        {

        }
    }
}
