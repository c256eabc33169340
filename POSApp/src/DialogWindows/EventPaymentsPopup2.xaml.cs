/*
 * Hosts EventPaymentsPopupViewModel2, built from the event, payment option, event aggregator and
 * golfer, as the data context. The viewModel property reads and writes DataContext, returning null
 * if the context holds another type. The close button only closes the window.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels;
using System.Windows;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Takes a deposit or payment for an event or one of its golfers through
    /// EventPaymentsPopupViewModel2.
    /// </summary>
    public partial class EventPaymentsPopup2 : Window
    {
        public EventPaymentsPopup2(EventsOption eventOption, PaymentsOption paymentOption, IEventAggregator eventAggregator, EventGolfer eventGolfer)
        {
            InitializeComponent();
            viewModel = new EventPaymentsPopupViewModel2(eventOption, paymentOption, eventAggregator, eventGolfer);
        }

        public EventPaymentsPopupViewModel2 viewModel
        {
            get { return DataContext as EventPaymentsPopupViewModel2; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
