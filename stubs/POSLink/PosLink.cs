// Stand-in for PAX POSLink's PosLink, the link to a PAX payment terminal.
namespace POSLink
{
    /// <summary>
    /// No terminal is connected here, so every transaction ends with an error result and no payment response.
    /// </summary>
    public class PosLink
    {
        public CommSetting CommSetting { get; set; }

        public LogManagement LogManageMent { get; set; }

        public PaymentRequest PaymentRequest { get; set; }

        /// <summary>Stays null: no terminal ever answers.</summary>
        public PaymentResponse PaymentResponse { get; private set; }

        public ProcessTransResult ProcessTrans()
        {
            PaymentResponse = null;
            string destination = CommSetting == null ? "" : " (" + CommSetting.CommType + " " + (CommSetting.DestIP ?? CommSetting.SerialPort) + ")";
            return new ProcessTransResult
            {
                Code = ProcessTransResultCode.ERROR,
                Msg = "No PAX terminal is connected" + destination + "; the transaction was not sent.",
            };
        }
    }
}
