/*
 * Dialog for adding or editing reservation rate override rules. The constructor stores the
 * aggregator, then creates the view model from the window, the rules object, the aggregator and
 * the distribution flag, and assigns it as DataContext before InitializeComponent runs. The close
 * button clears IsRateSaved before closing.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddEditReservationRateOverrideRulesView.xaml
    /// </summary>
    [Export]
    public partial class AddEditReservationRateOverrideRulesView : Window
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public AddEditReservationRateOverrideRulesView(ReservationRateOverrideRules overrideRules, IEventAggregator eventAggregator,bool isDistribution = false)
        {
            EventAggregator = eventAggregator;            
            // The view model is in place before the XAML loads, so bindings attach to it as they
            // are created.
            viewModel = new AddEditReservationRateOverrideRulesViewModel(this,overrideRules, eventAggregator, isDistribution);
            InitializeComponent();
        }
        /// <summary>
        /// Reads and writes DataContext directly, so it yields null if the DataContext is anything
        /// other than this view model type.
        /// </summary>
        [Import]
        public AddEditReservationRateOverrideRulesViewModel viewModel
        {
            get { return DataContext as AddEditReservationRateOverrideRulesViewModel; }
            set
            {
                DataContext = value;
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the flag first means the view model reports the rate as unsaved after a
            // close through this button, whatever it held before.
            viewModel.IsRateSaved = false;
            Close();
        }
    }
}
