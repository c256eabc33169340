/*
 * A Telviro integration settings view exported via MEF; the imported view model is kept as
 * DataContext for the XAML bindings, and the property reads it back by cast.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for TelviroIntegration.xaml
    /// </summary>
    [Export]
    public partial class TelviroIntegration : UserControl
    {
        [Import]
        public TelviroIntegrationViewModel viewModel
        {
            get { return DataContext as TelviroIntegrationViewModel; }
            set { DataContext = value; }
        }

        public TelviroIntegration()
        {
            InitializeComponent();
        }

        public void OnImportsSatisfied()
        {
            
        }
    }
}
