using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels;

namespace POSApp.Views
{
    /// <summary>
    /// The CRM screen of the top menu: the module's sections on the left, the chosen section's view
    /// in the CRMNavigationRegion.
    /// </summary>
    [Export]
    public partial class CRMView : UserControl
    {
        public CRMView()
        {
            InitializeComponent();
        }

        [Import]
        public CRMViewModel viewModel
        {
            get { return DataContext as CRMViewModel; }
            set { DataContext = value; }
        }

        private void CRMView_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel?.ViewLoadedCommand.Execute(null);
        }

        private void SectionsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsLoaded)
            {
                viewModel?.SectionChangedCommand.Execute(null);
            }
        }
    }
}
