/*
 * Sets up the login screen: warns when Config.UriDefault contains "dev" and chains input focus
 * from CpfEntry to PasswordEntry.
 */
using System;
using EvvaZo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvvaZo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            // Must run first, because the named controls used below are only assigned once the
            // XAML loads.
            InitializeComponent();

            if(Config.UriDefault.Contains("dev"))
            {
                verificadorModoDev.Text = "Você está em modo de desenvolvimento!";
            }

            // Completing CpfEntry, such as with the return key, moves the cursor straight to
            // PasswordEntry.
            CpfEntry.Completed += (s, e) =>
            {
                PasswordEntry.Focus();
            };
        }
    }
}
