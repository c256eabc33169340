/*
 * Declares an interface with no members for payment processing views.
 */
namespace POSApp.ViewModels.Payment
{
    public interface IPaymentProcessingView
    {
    }
}
