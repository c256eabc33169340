using System.Threading.Tasks;
using System.Windows;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// Confirmation boxes awaited by the view models.
    /// </summary>
    public static class TelerikMessageBox
    {
        /// <summary>
        /// Asks whether to delete; an empty message asks the default question.
        /// </summary>
        public static Task<MessageBoxDialogResult> ConfirmationDeleteAsync(string message)
        {
            var answer = MessageBox.Show(string.IsNullOrEmpty(message) ? "Are you sure you want to delete?" : message,
                "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            return Task.FromResult(new MessageBoxDialogResult
            {
                DialogResult = answer == MessageBoxResult.Yes ? System.Windows.Forms.DialogResult.Yes : System.Windows.Forms.DialogResult.No
            });
        }
    }
}
