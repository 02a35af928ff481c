/*
 * Downloads payment conditions from condPagamento.wso through the generic sync, sending
 * Settings.PaymentConditionsLastUpdate as ultimaSync. After a run that returns records, that
 * setting becomes the current local time, which the next run sends.
 */
using EvvaZo.Models;
using EvvaZo.Services;
using EvvaZo.Utils;
using Prism.Services;

namespace EvvaZo.Sync
{
    public class PaymentConditionSync : Sync<PaymentCondition>
    {


        public PaymentConditionSync(DatabaseServices databaseServices, HttpConnectEx httpConnectEx, IPageDialogService pageDialogService, LoginServices loginServices) : base("condPagamento.wso", "RetornaCondPagamento", "Condições de pagamento", databaseServices, httpConnectEx, pageDialogService, loginServices)
        {
            _lastUpdate = Settings.PaymentConditionsLastUpdate.ToString("dd/MM/yyyy HH:mm:ss");
        }

        protected override void onFinishSync()
        {
            base.onFinishSync();
            Settings.PaymentConditionsLastUpdate = System.DateTime.Now.ToLocalTime();
        }


    }
}
