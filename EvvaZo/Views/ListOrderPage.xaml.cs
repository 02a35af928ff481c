/*
 * Defines a Xamarin.Forms content page whose layout comes from compiled XAML.
 */
namespace EvvaZo.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ListOrderPage : global::Xamarin.Forms.ContentPage {
        
        public ListOrderPage() {
            // Builds the XAML-defined controls, so they exist only after this call.
            this.InitializeComponent();
        }
    }
}
