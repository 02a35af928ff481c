/*
 * Downloads products from produtos.wso through the generic sync, sending
 * Settings.ProductLastUpdate as ultimaSync. After a run that returns records, that setting becomes
 * the current local time, which the next ProductSync sends.
 */
using EvvaZo.Models;
using EvvaZo.Services;
using EvvaZo.Utils;
using Prism.Services;

namespace EvvaZo.Sync
{
    public class ProductSync : Sync<Product>
    {

        public ProductSync(DatabaseServices databaseServices, HttpConnectEx httpConnectEx, IPageDialogService pageDialogService, LoginServices loginServices) : base("produtos.wso", "RetornaProdutos", "Produtos", databaseServices, httpConnectEx, pageDialogService, loginServices)
        {
            _lastUpdate = Settings.ProductLastUpdate.ToString("dd/MM/yyyy HH:mm:ss");
        }

        protected override void onFinishSync()
        {
            base.onFinishSync();
            Settings.ProductLastUpdate = System.DateTime.Now.ToLocalTime();
        }
    }
}
