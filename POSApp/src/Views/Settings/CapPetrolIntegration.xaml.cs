/*
 * A settings control that MEF exports and composes: the imported view model becomes the control's
 * DataContext, so bindings declared in the XAML resolve against it.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for CapPetrolIntegration.xaml
    /// </summary>
    [Export]
    public partial class CapPetrolIntegration : UserControl
    {

        [Import]
        public CapPetrolIntegrationViewModel viewModel
        {
            // Yields null when DataContext holds an object of any other type, including before the
            // import is set.
            get { return DataContext as CapPetrolIntegrationViewModel; }
            set { DataContext = value; }
        }

        public CapPetrolIntegration()
        {
            InitializeComponent();

            
        }

        public void OnImportsSatisfied()
        {
            
        }
    }
}
