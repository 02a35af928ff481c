/*
 * Downloads clients from clientes.wso through the generic sync, sending Settings.ClientLastUpdate
 * as ultimaSync. After a run that returns records, that setting becomes the current local time,
 * which the next ClientSync sends.
 */
using EvvaZo.Models;
using EvvaZo.Services;
using EvvaZo.Utils;
using Prism.Services;

namespace EvvaZo.Sync
{
   public class ClientSync : Sync<Client>
    {
        public ClientSync(DatabaseServices databaseServices, HttpConnectEx httpConnectEx, IPageDialogService pageDialogService, LoginServices loginServices)
            : base("clientes.wso", "RetornaClientes", "Clientes", databaseServices, httpConnectEx, pageDialogService, loginServices)
        {
            // The base constructor leaves _lastUpdate unset, so it is filled here.
            _lastUpdate = Settings.ClientLastUpdate.ToString("dd/MM/yyyy HH:mm:ss");
        }

        protected override void onFinishSync()
        {
            base.onFinishSync();
            Settings.ClientLastUpdate = System.DateTime.Now.ToLocalTime();
        }
    }
}
