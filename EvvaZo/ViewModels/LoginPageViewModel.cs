/*
 * Signs a user in with a CPF and password, then opens the main page. LoginCommand is enabled only
 * while both fields hold text. On success the navigation stack is replaced by MasterPage,
 * NavigationPage and MainPage, and a BaseException from the login service shows an
 * invalid-credentials alert.
 */
using EvvaZo.Services;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using Acr.UserDialogs;
using Xamarin.Forms;
using EvvaZo.Exceptions;
using Rg.Plugins.Popup.Services;
using EvvaZo.popup;

namespace EvvaZo.ViewModels
{
    public class LoginPageViewModel : BindableBase
    {
        private string _cpf;
        public string Cpf
        {
            get { return _cpf; }
            set { SetProperty(ref _cpf, value); }
        }
        private string _senha;
        public string Senha
        {
            get { return _senha; }
            set { SetProperty(ref _senha, value); }
        }

        IProgressDialog ProgressDialog;

        public IUserDialogs openDialog { get; }

        private readonly LoginServices _loginServices;
        private readonly IPageDialogService _pageDialogService;
        private readonly INavigationService _navigationService;

        public DelegateCommand LoginCommand { get; set; }

        public LoginPageViewModel(
            LoginServices loginServices,
            IPageDialogService pageDialogService,
            Interfaces.IFolderPath folderPath,
            INavigationService navigationService)
        {
            // ObservesProperty re-evaluates CanLogin whenever Cpf or Senha changes, so the
            // command's enabled state follows what is typed.
            LoginCommand = new DelegateCommand(Login, CanLogin)
                                .ObservesProperty(() => Cpf)
                                .ObservesProperty(() => Senha);
            _loginServices = loginServices;
            _pageDialogService = pageDialogService;
            _navigationService = navigationService;
            openDialog = UserDialogs.Instance;
            
        }

        private bool CanLogin()
        {
            return
                !string.IsNullOrEmpty(this.Cpf)
                && !string.IsNullOrEmpty(this.Senha);
        }

        public void ShowDialog()
        {
            var config = new ProgressDialogConfig()
                .SetTitle("Aguarde")
                .SetIsDeterministic(false);

            ProgressDialog = openDialog.Progress(config);
        }

        private async void Login()
        {

            // A progress dialog covers the whole attempt and is hidden in finally, on success and
            // failure alike.
            ProgressDialog = UserDialogs.Instance.Progress(new ProgressDialogConfig() { Title = "Aguarde..." });

            try
            {
                await _loginServices.DoLogin(Cpf, Senha);

                // The leading slash makes Prism navigate absolutely, so the stack is reset and the
                // login page is no longer behind MainPage.
                await _navigationService.NavigateAsync("/MasterPage/NavigationPage/MainPage");
            }
            catch (BaseException)
            {
                // Only BaseException becomes this alert. Other exception types are not caught
                // here.
                await _pageDialogService.DisplayAlertAsync("Erro", "CPF ou senha inválido.", "OK");
            }
            finally
            {
                ProgressDialog.Hide();
            }

        }
    }
}
