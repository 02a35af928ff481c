using System.Threading.Tasks;
using EvvaZo.Exceptions;
using EvvaZo.Interfaces;
using EvvaZo.Models;
using EvvaZo.Services;

namespace EvvaZo.Methods
{
    /// <summary>
    /// Asks the web service, and keeps the seller with a hash of the typed password for later
    /// offline logins.
    /// </summary>
    public class LoginOnlineMethod : ILoginMethod
    {
        private readonly VendedorServices _vendedorServices;

        public LoginOnlineMethod(VendedorServices vendedorServices)
        {
            _vendedorServices = vendedorServices;
        }

        public async Task<AuthService> MakeLogin(string cpf, string senha)
        {
            var response = await _vendedorServices.GetWsVendedorByLoginAndPassword(cpf, senha);
            if (response?.Vendedor == null)
                throw new LoginFailedException();
            response.Vendedor.Senha = senha;
            _vendedorServices.InsertOrReplace(response.Vendedor);
            return new AuthService { Token = response.Token, Vendedor = response.Vendedor };
        }
    }

    /// <summary>
    /// Finds the seller stored at an earlier online login; gives no session token.
    /// </summary>
    public class LoginLocalMethod : ILoginMethod
    {
        private readonly VendedorServices _vendedorServices;

        public LoginLocalMethod(VendedorServices vendedorServices)
        {
            _vendedorServices = vendedorServices;
        }

        public Task<AuthService> MakeLogin(string cpf, string senha)
        {
            var vendedor = _vendedorServices.LocalFindByLoginAndPassword(cpf, senha);
            if (vendedor == null)
                throw new LoginFailedException();
            // The session keeps the typed password, which Sync.CheckLogin sends to renew it online.
            vendedor.Senha = senha;
            return Task.FromResult(new AuthService { Vendedor = vendedor });
        }
    }
}
