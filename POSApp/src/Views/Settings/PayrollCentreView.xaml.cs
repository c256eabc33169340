/*
 * MEF-exported payroll centre control; its imported view model becomes its DataContext, and once
 * imports finish the first radio button is checked as the default selection.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class PayrollCentreView : System.Windows.Controls.UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public PayrollCenterViewModel viewModel
        {
            get { return this.DataContext as PayrollCenterViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// MEF calls this after setting viewModel, which happens after the constructor's
        /// InitializeComponent has created rdBtn1.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;
        }

        public PayrollCentreView()
        {
            InitializeComponent();
        }
    }
}
