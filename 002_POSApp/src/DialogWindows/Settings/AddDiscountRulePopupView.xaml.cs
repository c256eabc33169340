using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    public partial class AddDiscountRulePopupView : Window
    {
    }
}
