/*
 * MEF-exported code-behind for the staff-switching view. Its imported view model becomes the
 * DataContext, and when the view loads it runs that view model's load command.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels;

namespace POSApp.Views
{
    [Export]
    public partial class SwitchStaffView : UserControl, IPartImportsSatisfiedNotification
    {
        public SwitchStaffView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When imports available.
        /// </summary>
        [Import]
        public SwitchStaffViewModel viewModel
        {
            // Returns null when the DataContext is unset or of another type.
            get { return DataContext as SwitchStaffViewModel; }
            set { this.DataContext = value; }
        }

        private void SwitchStaffView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Skipped when no view model is present.
            viewModel?.ViewLoadedCommand.Execute(null);
        }

        public void OnImportsSatisfied()
        {
        }
    }
}
