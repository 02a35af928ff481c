using Xamarin.Forms;

namespace FormsComponents
{
    /// <summary>
    /// A Xamarin.Forms SearchBar that, with AutoSearch on, runs SearchCommand on every change of
    /// Text instead of waiting for the search key.
    /// </summary>
    public class SearchBar : Xamarin.Forms.SearchBar
    {
        public static readonly BindableProperty AutoSearchProperty =
            BindableProperty.Create(nameof(AutoSearch), typeof(bool), typeof(SearchBar), false);

        public bool AutoSearch
        {
            get => (bool)GetValue(AutoSearchProperty);
            set => SetValue(AutoSearchProperty, value);
        }

        public SearchBar()
        {
            TextChanged += (sender, e) =>
            {
                if (AutoSearch && SearchCommand != null && SearchCommand.CanExecute(SearchCommandParameter))
                    SearchCommand.Execute(SearchCommandParameter);
            };
        }
    }
}
