/*
 * Xamarin.Forms page whose layout is declared in XAML, compiled at build time, with no extra
 * code-behind logic.
 */
using EvvaZo.Models;
using EvvaZo.ViewModels;
using FormsComponents;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvvaZo.Views
{
    [XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class OrderConsultPage : ContentPage
    {
        public OrderConsultPage()
        {
            // Builds the page from its XAML; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
