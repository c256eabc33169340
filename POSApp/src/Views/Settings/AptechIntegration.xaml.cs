/*
 * MEF-exported user control whose DataContext is the imported AptechIntegrationViewModel; the
 * constructor only loads the XAML.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for AptechIntegration.xaml
    /// </summary>
    [Export]
    public partial class AptechIntegration : UserControl
    {
        /// <summary>
        /// MEF sets this after the constructor runs, so DataContext is still empty there; the
        /// getter returns null if DataContext holds another type.
        /// </summary>
        [Import]
        public AptechIntegrationViewModel viewModel
        {
            get { return DataContext as AptechIntegrationViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AptechIntegration()
        {
            this.InitializeComponent();
        }

        public void OnImportsSatisfied()
        {
            
        }
    }
}
