/*
 * MEF-exported QuickBooks integration control; its imported view model becomes its DataContext,
 * and after MEF finishes importing, the first radio button is checked so a choice is already
 * selected.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for QuickBooksIntegration.xaml
    /// </summary>
    [Export]
    public partial class QuickBooksIntegration : System.Windows.Controls.UserControl, IPartImportsSatisfiedNotification
    {
        public QuickBooksIntegration()
        {
            InitializeComponent();
        }

        [Import]
        public QuickBooksIntegrationViewModel ViewModel
        {
            get { return this.DataContext as QuickBooksIntegrationViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// MEF calls this after ViewModel is set; rdBtn1 already exists because InitializeComponent
        /// ran in the constructor.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;
        }
    }
}
