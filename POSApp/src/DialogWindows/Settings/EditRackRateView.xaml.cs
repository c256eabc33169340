/*
 * Hosts AddRackPopupViewModel for one rack rate and keeps the event aggregator in a field. After
 * the window closes, by whatever path, it publishes EventRateRefresh with true.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.Events;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Edits the schedules of one rack rate from the register; on closing, the register reloads its
    /// rates through EventRateRefresh.
    /// </summary>
    public partial class EditRackRateView : Window
    {
        /// <summary>
        /// Kept because OnClosed needs it; when it is null, the publish is skipped.
        /// </summary>
        private readonly IEventAggregator eventAggregator;

        public AddRackPopupViewModel viewModel { get => this.DataContext as AddRackPopupViewModel; set => this.DataContext = value; }

        public EditRackRateView(RACKRate rackRate, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.eventAggregator = eventAggregator;
            viewModel = new AddRackPopupViewModel(rackRate) { EventAggregator = eventAggregator };
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Runs after base.OnClosed, so subscribers are told only once the window has closed,
            // whether through the close button or the title bar.
            eventAggregator?.GetEvent<EventRateRefresh>().Publish(true);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
