/*
 * MEF-exported QuickBooks import control with no logic of its own; the imported QBImportViewModel
 * is stored as its DataContext, and the viewModel property reads it back from there.
 */
namespace POSApp.Views.Settings
{
    using POSApp.ViewModels;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    [Export]
    public partial class QBImportView : System.Windows.Controls.UserControl
    {
        #region Constructor

        public QBImportView()
        {
            this.InitializeComponent();
        }

        #endregion Constructor

        #region Import

        [Import]
        public QBImportViewModel viewModel
        {
            get { return DataContext as QBImportViewModel; }
            set { DataContext = value; }
        }

        #endregion Import
    }
}
