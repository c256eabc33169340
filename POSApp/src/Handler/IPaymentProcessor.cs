/*
 * Declares an async payment-status lookup by payment id, and a terminal-message handler that
 * answers through a callback taking response details and a flag.
 */
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using System;
using System.IO.Ports;
using System.Threading.Tasks;

namespace POSApp.Handler
{
    public interface IPaymentProcessor
    {
        Task<string> VerifyPaymentStatusAsync(long paymentId);
    }

    interface ITerminalMessageHandler
    {
        void OnMessage(string responseMessage, FirstPayTerminalType firstPayTerminalType,
            Action<FirstPayResponseDetails, bool> callback);
    }
}
