using System.Windows;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The value a permission flag of ApplicationData (ShowReceipts, ShowRefund, …) holds when the
    /// user may use the action.
    /// </summary>
    public static class UserPermissions
    {
        public const Visibility Permitted = Visibility.Visible;
    }
}
