/*
 * Downloads Impest records from impest.wso, titled Impostos, through the generic sync, sending
 * Settings.ImpestLastUpdate as ultimaSync. After a run that returns records, that setting becomes
 * the current local time for the next request.
 */
using EvvaZo.Models;
using EvvaZo.Services;
using EvvaZo.Utils;
using Prism.Services;

namespace EvvaZo.Sync
{
    public class ImpestSync : Sync<Impest>
    {
        public ImpestSync(DatabaseServices databaseServices, HttpConnectEx httpConnectEx, IPageDialogService pageDialogService, LoginServices loginServices) : base("impest.wso", "RetornaImpest", "Impostos", databaseServices, httpConnectEx, pageDialogService, loginServices)
        {
            _lastUpdate = Settings.ImpestLastUpdate.ToString("dd/MM/yyyy HH:mm:ss");
        }

        protected override void onFinishSync()
        {
            base.onFinishSync();
            Settings.ImpestLastUpdate = System.DateTime.Now.ToLocalTime();
        }
    }
}
