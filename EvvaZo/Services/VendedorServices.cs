using EvvaZo.Models;
using System;
using System.Threading.Tasks;
using EvvaZo.Sync;
using EvvaZo.Utils;

namespace EvvaZo.Services
{
    public class VendedorServices : BaseModelServices<Vendedor>
    {
      public VendedorServices(DatabaseServices databaseServices, HttpConnectEx httpConnectEx) : base(databaseServices,httpConnectEx)
        {

        }

        /// <summary>
        /// Stores the seller with a salted hash of the password in Senha, never the password.
        /// </summary>
        public void InsertOrReplace(Vendedor vendedor)
        {
            vendedor.Senha = BCrypt.Net.BCrypt.HashPassword(vendedor.Senha);
            this._databaseServices.DbConnection.InsertOrReplace(vendedor);
        }

        /// <summary>
        /// The seller whose stored hash matches the password. A row stored before passwords were
        /// hashed holds no hash and matches none until the seller's next online login.
        /// </summary>
        public Vendedor LocalFindByLoginAndPassword(string cpf, string password)
        {
           var vendedor = this._databaseServices.DbConnection.Find<Vendedor>(v => v.Cpf == cpf);
           return vendedor?.Senha?.StartsWith("$2") == true && BCrypt.Net.BCrypt.Verify(password, vendedor.Senha) ? vendedor : null;
        }

        public async Task<LoginResponse> GetWsVendedorByLoginAndPassword(string cpf, string password)
        {
            Login login = new Login(cpf, password);
            return await _httpConnectEx.PostAsync<LoginResponse>("login.wso", "loginWebApp", login);
        }

    }
}
