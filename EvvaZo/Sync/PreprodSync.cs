/*
 * Downloads Preprod records from preprod.wso through the generic sync, sending
 * Settings.PreprodLastUpdate as ultimaSync. After a run that returns records, that setting becomes
 * the current local time for the next request.
 */
using EvvaZo.Models;
using EvvaZo.Services;
using EvvaZo.Utils;
using Prism.Services;

namespace EvvaZo.Sync
{
    public class PreprodSync : Sync<Preprod>
    {
        public PreprodSync(DatabaseServices databaseServices, HttpConnectEx httpConnectEx, IPageDialogService pageDialogService, LoginServices loginServices) : base("preprod.wso", "RetornaPreprod", "Preço dos produtos", databaseServices, httpConnectEx, pageDialogService, loginServices)
        {
            _lastUpdate = Settings.PreprodLastUpdate.ToString("dd/MM/yyyy HH:mm:ss");
        }

        protected override void onFinishSync()
        {
            base.onFinishSync();
            Settings.PreprodLastUpdate = System.DateTime.Now.ToLocalTime();
        }
    }
}
