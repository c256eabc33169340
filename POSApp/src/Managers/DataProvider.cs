using POSApp.Models;
using System.Collections.Generic;
using System.Linq;

namespace POSApp.Managers
{
    /// <summary>
    /// Lists the register keeps from the server for look-ups that cannot wait for a call.
    /// </summary>
    public static class DataProvider
    {
        /// <summary>
        /// The club's payment types, as the register last loaded them (PopulatePaymentSetting).
        /// </summary>
        public static List<PaymentTypesSectionlist> PaymentTypes { get; set; } = new List<PaymentTypesSectionlist>();

        /// <summary>
        /// The payment types set up for this terminal at its location.
        /// </summary>
        public static List<PaymentTypesSectionlist> GetPosPeripheralsByPaymentTerminalSettingAndStore()
        {
            return PaymentTypes.Where(p => p.TerminalId == ApplicationData.Instance.TerminalId && p.TerminalLocationId == ApplicationData.Instance.TerminalLocationId).ToList();
        }
    }
}
