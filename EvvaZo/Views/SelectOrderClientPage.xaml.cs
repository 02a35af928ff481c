/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using EvvaZo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace EvvaZo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectOrderClientPage : ContentPage
    {
        public SelectOrderClientPage()
        {
            // Builds the XAML-declared controls; named elements are unset until this runs.
            InitializeComponent();
        }
    }
}
