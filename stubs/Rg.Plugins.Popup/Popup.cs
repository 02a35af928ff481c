// Stand-in for Rg.Plugins.Popup (not served by the registry): popup pages kept on a stack of
// their own, over the page on screen.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Pages;

    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    internal class PopupNavigationImpl : IPopupNavigation
    {
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        /// <summary>
        /// The open popups, the newest last.
        /// </summary>
        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_popupStack) return _popupStack.ToArray(); }
        }

        /// <summary>
        /// This only records the page: nothing is shown and a page pushed twice is listed twice,
        /// whereas the plugin displays the popup and throws when the page is already on its stack.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (_popupStack)
                _popupStack.Add(page);
            return Task.CompletedTask;
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            lock (_popupStack)
                _popupStack.Remove(page);
            return Task.CompletedTask;
        }
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();

        public static Task PushAsync(PopupPage page, bool animate) => Instance.PushAsync(page, animate);

        public static Task RemovePageAsync(PopupPage page, bool animate = true) => Instance.RemovePageAsync(page, animate);
    }
}
