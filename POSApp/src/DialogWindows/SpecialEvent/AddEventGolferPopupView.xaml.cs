/*
 * A WPF dialog for adding a golfer to a banquet event. The constructor builds its view model with
 * the event, golfer, aggregator and the window itself, and stores it as the DataContext that
 * bindings read. The close button closes the window.
 */
using POSApp.Models;

using Microsoft.Practices.Prism.Events;

using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.EventManager;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Interaction logic for AddEventGolferPopupView.xaml
    /// </summary>
    [Export]
    public partial class AddEventGolferPopupView : Window
    {
        public AddEventGolferPopupView(BanquetEvent eventobj, EventGolfer eventGolfer, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            // Assigning through the property below sets DataContext.
            this.viewModel = new AddEventGolferPopupViewModel(eventobj, eventGolfer, eventAggregator, this);
        }

        [Import]
        public AddEventGolferPopupViewModel viewModel
        {
            // Yields null if DataContext holds any other type.
            get { return DataContext as AddEventGolferPopupViewModel; }
            set { this.DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
