using POSApp.Data.DataModels.Settings;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// The payment mode window of the register, which also carries the charity the customer
    /// chose to give to.
    /// </summary>
    public class PaymentModeWindow2 : PaymentModeWindow
    {
        public CharityContribution SelectedCharityContribution;
    }
}
