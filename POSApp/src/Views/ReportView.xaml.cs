/*
 * Code-behind for a reports view whose DataContext is an MEF-imported ReportsViewModel. It
 * forwards the loaded event and section selection changes to view model commands, without a
 * parameter.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views
{
    [Export]
    public partial class ReportView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public ViewModels.ReportsViewModel viewModel {  set { this.DataContext = value; }  get { return this.DataContext as ViewModels.ReportsViewModel;} }
        public ReportView()
        {
            InitializeComponent();
        }   

        public void OnImportsSatisfied()
        {
            
        }

        private void ReportView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            viewModel?.ViewLoadedCommand.Execute(null);
        }

        private void Sections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null-conditional call skips the command while DataContext is not a
            // ReportsViewModel, such as before the import assigns it.
            viewModel?.SectionChangedCommand.Execute(null);
        }
    }
}
