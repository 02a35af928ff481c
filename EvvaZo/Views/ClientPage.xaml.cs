/*
 * A Xamarin.Forms page built from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvvaZo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClientPage : ContentPage
	{
		public ClientPage ()
		{
			// Creates the XAML-declared controls; they don't exist before this runs.
			InitializeComponent ();
		}
	}
}
