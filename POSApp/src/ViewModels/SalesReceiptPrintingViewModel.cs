/*
 * Declares a view model with no members beyond those of ViewModelBase.
 */
namespace POSApp.ViewModels
{
    public class SalesReceiptPrintingViewModel : ViewModelBase
    {
    }
}
