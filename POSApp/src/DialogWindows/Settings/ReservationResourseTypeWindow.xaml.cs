/*
 * Hosts the reservation resource type editor, whose DataContext is a
 * ReservationResourceTypeViewModel built from the event aggregator; the close button shuts the
 * window.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ReservationResourseTypeWindow.xaml
    /// </summary>
    public partial class ReservationResourseTypeWindow:Window
    {
        public ReservationResourseTypeWindow(IEventAggregator eventAggregator)
        {
            InitializeComponent();

            this.DataContext = new ReservationResourceTypeViewModel(eventAggregator);
        }
        /// <summary>
        /// Read back from DataContext, so it yields null if DataContext is later replaced with
        /// another type.
        /// </summary>
        public ReservationResourceTypeViewModel viewModel
        {
            get { return this.DataContext as ReservationResourceTypeViewModel; }
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
