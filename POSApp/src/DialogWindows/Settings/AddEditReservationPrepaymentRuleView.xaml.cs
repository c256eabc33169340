/*
 * Hosts the dialog that adds or edits a reservation prepayment rule. The constructor stores the
 * event aggregator and builds the view model from this window, the rule and the aggregator. The
 * viewModel property reads and writes DataContext, and the close button only closes the window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    [Export]
    public partial class AddEditReservationPrepaymentRuleView : Window
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [Import]
        public AddEditReservationPrepaymentRuleViewModel viewModel
        {
            get
            {
                return this.DataContext as AddEditReservationPrepaymentRuleViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public AddEditReservationPrepaymentRuleView(ReservationPrepaymentRule rule, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;

            // Set before InitializeComponent, so the bindings resolve against this view model from
            // the start.
            viewModel = new AddEditReservationPrepaymentRuleViewModel(this, rule, eventAggregator);

            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
