/*
 * Downloads payment forms from formasPagamento.wso into the PaymentMethods table through the
 * generic sync, sending Settings.PaymentFormsLastUpdate as ultimaSync. After a run that returns
 * records, that setting becomes the current local time.
 */
using EvvaZo.Models;
using EvvaZo.Services;
using EvvaZo.Utils;
using Prism.Services;

namespace EvvaZo.Sync
{
    public class PaymentFormsSync : Sync<PaymentMethods>
    {


        public PaymentFormsSync(DatabaseServices databaseServices, HttpConnectEx httpConnectEx, IPageDialogService pageDialogService, LoginServices loginServices) : base("formasPagamento.wso", "RetornaFormasPagamento", "Formas de pagamento", databaseServices, httpConnectEx, pageDialogService, loginServices)
        {
            _lastUpdate = Settings.PaymentFormsLastUpdate.ToString("dd/MM/yyyy HH:mm:ss");
        }

        protected override void onFinishSync()
        {
            base.onFinishSync();
            Settings.PaymentFormsLastUpdate = System.DateTime.Now.ToLocalTime();
        }


    }
}
