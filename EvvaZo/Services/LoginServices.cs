/*
 * Logs a seller in by CPF and password, choosing an online or a local login method by network
 * connectivity. The result goes into the static AuthServices.UserAuth, which other services read
 * the seller id from.
 */
using EvvaZo.Interfaces;
using EvvaZo.Methods;
using EvvaZo.Models;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;

namespace EvvaZo.Services
{
    public class LoginServices
    {
        public LoginServices(VendedorServices vendedorServices)
        {
            this._vendedorServices = vendedorServices;
        }

        private VendedorServices _vendedorServices;

        private ILoginMethod GetMethodLogin()
        {
            ILoginMethod method = null;

            if (CrossConnectivity.Current.IsConnected)
            {
                method = new LoginOnlineMethod(this._vendedorServices);                
            }
            else
            {
                method = new LoginLocalMethod(this._vendedorServices);
            }

            return method;
        }


        public async Task DoLogin(string cpf, string senha)
        {
            // Connectivity is checked on every call, so a login made while offline takes the local
            // path.
            AuthServices.UserAuth = await GetMethodLogin().MakeLogin(cpf,senha);

        }
    }
}
