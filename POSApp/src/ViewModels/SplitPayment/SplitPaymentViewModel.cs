/*
 * Declares an empty split payment view model with no members or behavior.
 */
namespace POSApp.ViewModels.SplitPayment
{
    public class SplitPaymentViewModel
    {
    }
}
