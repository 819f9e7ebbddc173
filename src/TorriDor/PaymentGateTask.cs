using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.PaymentProcessing;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.LogFolder;

namespace TorriDor
{
    /// <summary>
    /// Asks the payment server which gate the partner pays through, with its keys. Until it has
    /// answered once, the last known gate stays in use.
    /// </summary>
    public class PaymentGateTask : Task, IPaymentProcessingTask
    {
        public PaymentGateTask() : base("PaymentGateTask", false)
        {
        }

        public override void ExecuteTask()
        {
            var request = new PaymentGateRequest();
            var responseString = PPServerRequester.SendPostRequest(request.Generate(), "get-payment-gate", "payment-gate").Result;
            if (responseString == null)
            {
                LpLogger.LOG_W("Cannot get payment gate");
                return;
            }

            var response = new PaymentGateResponse(responseString);
            if (response.Gate == null)
            {
                LpLogger.LOG_W("Unknown payment gate: " + responseString);
                return;
            }

            Engine.Instance.Model.PPServerGate = response.Gate.Value;
            BasePaymentModel.CurrentGateInfo = response.GateInfo;
            Engine.ScheduleSaveModelImmediately();
        }
    }
}
