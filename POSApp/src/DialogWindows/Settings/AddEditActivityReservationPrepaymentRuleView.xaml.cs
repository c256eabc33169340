/*
 * Hosts the dialog that adds or edits a reservation prepayment rule, optionally for a preselected
 * resource type. The constructor stores the event aggregator and builds the view model from this
 * window, the rule and that type. The viewModel property reads and writes DataContext, and the
 * close button only closes the window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    [Export]
    public partial class AddEditActivityReservationPrepaymentRuleView : Window
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [Import]
        public AddEditActivityReservationPrepaymentRuleViewModel viewModel
        {
            get
            {
                return this.DataContext as AddEditActivityReservationPrepaymentRuleViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public AddEditActivityReservationPrepaymentRuleView(ReservationPrepaymentRule rule, IEventAggregator eventAggregator, ReservationResourceType selectedResourceType = null)
        {
            EventAggregator = eventAggregator;
            // The view model is assigned before InitializeComponent, so the XAML bindings find
            // their DataContext as the elements are created.
            viewModel = new AddEditActivityReservationPrepaymentRuleViewModel(this, rule, eventAggregator, selectedResourceType);

            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
