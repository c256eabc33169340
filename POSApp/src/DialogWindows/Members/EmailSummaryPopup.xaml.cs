/*
 * Shows an email summary dialog whose data context is an EmailSummaryViewModel built from the
 * object passed to the constructor. The close button closes the window.
 */
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Members;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for EmailSummaryPopup.xaml
    /// </summary>
    public partial class EmailSummaryPopup : Window
    {
        object obj;
        public EmailSummaryPopup(object obj)
        {
            InitializeComponent();
            this.DataContext = new EmailSummaryViewModel(obj);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
