/*
 * Opens one SQLite connection to a file in the platform's personal folder and creates the app's
 * tables on it. Other services reach the database through the shared DbConnection property.
 */
using EvvaZo.Interfaces;
using EvvaZo.Models;
using SQLite;
using System;
using System.IO;
using System.Threading.Tasks;

namespace EvvaZo.Services
{
    public class DatabaseServices
    {
        public SQLiteConnection DbConnection { get; }

        public DatabaseServices(IFolderPath folderPath)
        {
            // The file name is Config.DbName plus ".db3". The connection opens in the constructor,
            // so the folder path must be usable when this service is built.
            string dbName = Config.DbName + ".db3";
            DbConnection = new SQLiteConnection(Path.Combine(folderPath.PersonalFolder, dbName));
        }

        public async Task CreateTables()
        {
            // Runs the synchronous CreateTable calls off the calling thread. If one call throws,
            // the later tables are not created and the exception does not reach the caller.
            await Task.Run(() =>
            {
                try
                {
                    DbConnection.CreateTable<Client>();
                    DbConnection.CreateTable<Product>();
                    DbConnection.CreateTable<PaymentMethods>();
                    DbConnection.CreateTable<PaymentCondition>();
                    DbConnection.CreateTable<ProductSelected>();
                    DbConnection.CreateTable<Order>();
                    DbConnection.CreateTable<Preprod>();
                    DbConnection.CreateTable<Impest>();
                }
                catch (Exception)
                {

                }
            });
        }
    }
}
