namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// The answer of a confirmation box.
    /// </summary>
    public class MessageBoxDialogResult
    {
        public System.Windows.Forms.DialogResult DialogResult { get; set; }
    }
}
