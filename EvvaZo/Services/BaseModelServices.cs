using EvvaZo.Utils;
using SQLite;

namespace EvvaZo.Services
{
    //Classe pai, que recebe a classe que será uma tabela.(model)
    public abstract class BaseModelServices<T> 
    {
        protected DatabaseServices _databaseServices;
        protected HttpConnectEx _httpConnectEx;


        //Construtor e que recebe a instancia do banco e a tabela que será utilizada.
        public BaseModelServices(DatabaseServices databaseServices, HttpConnectEx httpConnectEx )
        {
            _databaseServices = databaseServices;
            _httpConnectEx = httpConnectEx;
            //cria a tabela caso ela ainda não exista
            _databaseServices.DbConnection.CreateTable<T>(CreateFlags.None);           
        }
    }
}
