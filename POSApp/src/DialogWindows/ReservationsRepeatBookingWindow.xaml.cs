/*
 * Code-behind for a repeat-booking dialog. The constructor builds a
 * ReservationsRepeatBookingViewModel from the given event aggregator and appointment, and the
 * viewModel property stores it directly in DataContext. Because of that, the bindings and the
 * property always refer to one object. The close handler only closes the window.
 */
namespace POSApp.DialogWindows
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using MvvmValidation;
    using POSApp.ViewModels;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.ServiceLocation;

    /// <summary>
    /// Interaction logic for ReservationsRepeatBookingWindow.xaml
    /// </summary>
    [Export]
    public partial class ReservationsRepeatBookingWindow : Window
    {
        public ReservationsRepeatBookingWindow(IEventAggregator eventAggregator, ResevationAppt resevationAppt)
        {
            this.InitializeComponent();
            // Assigning viewModel sets DataContext, after InitializeComponent so that bindings
            // resolve against the new view model.
            viewModel = new ReservationsRepeatBookingViewModel(eventAggregator, resevationAppt);
        }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// The property has no field of its own: the getter casts DataContext and returns null if
        /// it holds some other type. If a MEF container composes this instance, the import replaces
        /// the view model built in the constructor.
        /// </summary>
        [Import]
        public ReservationsRepeatBookingViewModel viewModel { get { return this.DataContext as ReservationsRepeatBookingViewModel; } set { this.DataContext = value; } }

        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }

        private void CloseEditCashPayoutPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
