using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Adds or edits a punch card type with its rates and usage strategies; a null type opens
    /// the dialog for a new one.
    /// </summary>
    public partial class PunchCardTypeAddEditPopupView : Window
    {
        public PunchCardTypeAddEditPopupView(PunchCardType punchCardType)
        {
            InitializeComponent();
            viewModel = new AddEditPunchCardTypeViewModel(this, punchCardType);
        }

        public AddEditPunchCardTypeViewModel viewModel
        {
            get { return DataContext as AddEditPunchCardTypeViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
