/*
 * Declares an empty UserControl subclass that adds no members of its own.
 */
using System.Windows.Controls;

namespace POSApp.ViewModels.Payment
{
    public class SalesandPaymentView : UserControl
    {
    }
}
