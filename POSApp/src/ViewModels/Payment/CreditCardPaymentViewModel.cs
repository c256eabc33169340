/*
 * Declares an empty view model that adds no members to ViewModelBase.
 */
namespace POSApp.ViewModels.Payment
{
    public class CreditCardPaymentViewModel : ViewModelBase
    {
    }
}
