/*
 * MEF-exported code-behind for the data sync view. Its imported view model is stored as the
 * DataContext, and its load command runs when the view's Loaded handler fires.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels;

namespace POSApp.Views
{
    [Export]
    public partial class SyncDataView : UserControl, IPartImportsSatisfiedNotification
    {
        public SyncDataView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When imports available.
        /// </summary>
        [Import]
        public SyncDataViewModel viewModel
        {
            get { return DataContext as SyncDataViewModel; }
            set { this.DataContext = value; }
        }

        private void SyncDataView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The null check means a load with no view model does nothing.
            viewModel?.ViewLoadedCommand.Execute(null);
        }

        public void OnImportsSatisfied()
        {
        }
    }
}
