/*
 * Hosts the dialog for adding or editing an event type department. The constructor stores the
 * aggregator and builds the view model from the window, the record and the aggregator. It does
 * this before loading the XAML, so bindings find their DataContext at once. The MEF attributes
 * mark the window for export and its properties for import.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    [Export]
    public partial class AddEditEventTypeDepartmentPopupView : Window
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public AddEditEventTypeDepartmentPopupView(EventTypeDepartment eventTypeDepartment, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            // Assigning viewModel goes through the setter below, which stores the view model in
            // DataContext.
            viewModel = new AddEditEventTypeDepartmentPopupViewModel(this,  eventTypeDepartment, eventAggregator);
            this.InitializeComponent();
        }

        [Import]
        public AddEditEventTypeDepartmentPopupViewModel viewModel
        {
            // viewModel keeps no field of its own, so reading it returns whatever DataContext
            // holds, or null if that is another type.
            get { return DataContext as AddEditEventTypeDepartmentPopupViewModel; }

            set { this.DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
