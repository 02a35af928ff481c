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

        public void InsertOrReplace(Vendedor vendedor)
        {
            this._databaseServices.DbConnection.InsertOrReplace(vendedor);
        }

        public Vendedor LocalFindByLoginAndPassword(string cpf, string password)
        {
           return this._databaseServices.DbConnection.Find<Vendedor>(v => v.Cpf == cpf && v.Senha == password);
        }

        public async Task<LoginResponse> GetWsVendedorByLoginAndPassword(string cpf, string password)
        {
            Login login = new Login(cpf, password);
            return await _httpConnectEx.PostAsync<LoginResponse>("login.wso", "loginWebApp", login);
        }

    }
}
