// Stand-in for Acr.UserDialogs (not served by the registry): progress dialogs draw nothing;
// alerts and prompts are handed on to Xamarin.Forms through the page on screen.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public enum InputType
    {
        Default,
        Email
    }

    public class ProgressDialogConfig
    {
        public string Title { get; set; }
        public bool IsDeterministic { get; set; }

        public ProgressDialogConfig SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public ProgressDialogConfig SetIsDeterministic(bool isDeterministic)
        {
            IsDeterministic = isDeterministic;
            return this;
        }
    }

    public interface IProgressDialog : IDisposable
    {
        int PercentComplete { get; set; }
        void Hide();
    }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Placeholder { get; set; }
        public InputType InputType { get; set; }
        public string OkText { get; set; } = "OK";
        public string CancelText { get; set; } = "Cancel";
        public string Text { get; set; }

        public PromptConfig SetTitle(string title) { Title = title; return this; }
        public PromptConfig SetPlaceholder(string placeholder) { Placeholder = placeholder; return this; }
        public PromptConfig SetInputMode(InputType inputType) { InputType = inputType; return this; }
        public PromptConfig SetOkText(string okText) { OkText = okText; return this; }
        public PromptConfig SetCancelText(string cancelText) { CancelText = cancelText; return this; }
        public PromptConfig SetText(string text) { Text = text; return this; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
    }

    public interface IUserDialogs
    {
        IProgressDialog Progress(ProgressDialogConfig config);
        IProgressDialog Loading(string title, Action onCancel, string cancelText, bool show);
        Task<PromptResult> PromptAsync(PromptConfig config);
        Task AlertAsync(string message);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new FormsUserDialogs();
    }

    /// <summary>
    /// Draws nothing: the phone stand-in has no screen.
    /// </summary>
    internal class ProgressDialog : IProgressDialog
    {
        public int PercentComplete { get; set; }
        public void Hide() { }
        public void Dispose() => Hide();
    }

    internal class FormsUserDialogs : IUserDialogs
    {
        public IProgressDialog Progress(ProgressDialogConfig config) => new ProgressDialog();

        /// <summary>
        /// title, onCancel, cancelText and show are all ignored, so onCancel is never called. The
        /// library's Loading shows a dialog whose cancel button calls onCancel.
        /// </summary>
        public IProgressDialog Loading(string title, Action onCancel, string cancelText, bool show) => new ProgressDialog();

        public async Task<PromptResult> PromptAsync(PromptConfig config)
        {
            var text = await Application.Current.MainPage.DisplayPromptAsync(config.Title, null, config.OkText, config.CancelText,
                config.Placeholder, -1, config.InputType == InputType.Email ? Keyboard.Email : Keyboard.Default, config.Text ?? "");
            return new PromptResult(text != null, text);
        }

        public Task AlertAsync(string message) => Application.Current.MainPage.DisplayAlert(null, message, "OK");
    }
}
