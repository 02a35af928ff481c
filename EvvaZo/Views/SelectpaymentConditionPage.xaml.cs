/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvvaZo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectpaymentConditionPage : ContentPage
	{
		public SelectpaymentConditionPage ()
		{
			// Builds the XAML-declared layout; named elements are unset before this runs.
			InitializeComponent ();
		}
	}
}
