/*
 * Extends a list view so that each tap clears the selection and hands the tapped item to a
 * bindable command, which runs only when it is set and allows that item.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace UXComponents.Components
{
    public class ListViewEx : ListView
    {

        public static readonly BindableProperty ItemTappedCommandProperty =
            BindableProperty.Create(nameof(ItemTappedCommand), typeof(System.Windows.Input.ICommand), typeof(ListView),
                default(ICommand), BindingMode.OneWay);

        /// <summary>
        /// There is no public setter, so the value must come from a binding or SetValue; the
        /// binding is one-way by default.
        /// </summary>
        public ICommand ItemTappedCommand
        {
            get => (ICommand)GetValue(ItemTappedCommandProperty);
        }

        public ListViewEx()
        {
            Initialize();
        }

        private void Initialize()
        {
            ItemTapped += ListView_ItemTapped;
        }


        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
            // If the command is null or CanExecute returns false, the tap does nothing beyond
            // clearing the selection.
            if (ItemTappedCommand != null && ItemTappedCommand.CanExecute(e.Item))
            {
                ItemTappedCommand.Execute(e.Item);
            }
        }
    }
}
