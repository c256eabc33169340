/*
 * Hosts the dialog for adding or editing an event type meal. The constructor keeps the aggregator
 * and creates the view model from the window, the meal record and the aggregator. Through the
 * viewModel setter, it stores the view model in DataContext before InitializeComponent builds the
 * XAML.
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
    public partial class AddEditEventTypeMealPopupView : Window
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public AddEditEventTypeMealPopupView(EventTypeMeal eventTypeMeal, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            viewModel = new AddEditEventTypeMealPopupViewModel(this,  eventTypeMeal, eventAggregator);
            this.InitializeComponent();
        }

        [Import]
        public AddEditEventTypeMealPopupViewModel viewModel
        {
            // The getter reads DataContext with an as cast, so a DataContext of any other type
            // reads as null.
            get { return DataContext as AddEditEventTypeMealPopupViewModel; }

            set { this.DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
