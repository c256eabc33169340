/*
 * Clover Connect response shapes: a settings response and two plain holders of transaction and
 * receipt text.
 */
namespace POSApp.Data.DataModels
{
    public class CloverConnectResponse : BaseResponseBody
    {
        public CloverConnectSetting record { get; set; }
    }

    /// <summary>
    /// Pairs two account records, setting and settingTerminal. IsTerminalSpecific is a separate
    /// flag, not computed from whether settingTerminal is present.
    /// </summary>
    public class CloverConnectSetting
    {
        public CloverConnectAccount setting { get; set; }
        public CloverConnectAccount settingTerminal { get; set; }
        public bool IsTerminalSpecific { get; set; }
    }

    public class CloverConnectResponseDetailForPrint
    {
        public string authcode { get; set; }
        public string account { get; set; }
        public string retref { get; set; }
        public string APPLAB { get; set; }
        public string AID { get; set; }
        public string TC { get; set; }
        public string receipt { get; set; }
        public string CardBrand { get; set; }
        public string nameOnCard { get; set; }
    }

    /// <summary>
    /// Receipt text fields such as dba, addresses, phone and footer. AllowManualentryfromPOS here
    /// is a plain bool, unlike the nullable one on CloverConnectAccount.
    /// </summary>
    public class CloverConnectResponsereceipt
    {
        public string dateTime { get; set; }
        public string dba { get; set; }
        public string address2 { get; set; }
        public string phone { get; set; }
        public string footer { get; set; }
        public string nameOnCard { get; set; }
        public string address1 { get; set; }
        public string orderNote { get; set; }
        public bool AllowManualentryfromPOS { get; set; }
    }
}
