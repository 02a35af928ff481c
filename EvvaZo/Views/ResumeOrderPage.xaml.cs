/*
 * Code-behind for a XAML content page that does nothing but build its declared markup.
 */
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvvaZo.Views {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResumeOrderPage : ContentPage
    {
        public ResumeOrderPage()
        {
            // Builds the XAML-declared elements; named controls stay null until this call runs.
            InitializeComponent();
        }
    }
}
