/*
 * CRM centers view whose MEF-imported view model becomes its DataContext. Once imports are
 * satisfied, the first radio button is checked, so the view starts on that option.
 */
using POSApp.ViewModels.CRM;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for CRMCentersView.xaml
    /// </summary>
    [Export]
    public partial class CRMCentersView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public CRMCentersViewModel viewModel { get { return this.DataContext as CRMCentersViewModel; } set { this.DataContext = value; } }

        public CRMCentersView()
        {
            InitializeComponent();
            
        }

        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;
        }
    }
}
