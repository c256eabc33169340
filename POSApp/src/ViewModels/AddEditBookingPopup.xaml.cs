using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The new-booking form the tee sheet opens inside a window, bound to the tee sheet's view
    /// model: the chosen hole group and times and the player names.
    /// </summary>
    public partial class AddEditBookingPopup : UserControl
    {
        public AddEditBookingPopup(ReserveTeeViewModel reserveTeeViewModel, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            DataContext = reserveTeeViewModel;
        }

        /// <summary>
        /// The element that hosts the booking form.
        /// </summary>
        public Control BookingRadWindow { get; set; }

        public bool AllowUpdateTransform { get; set; }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this)?.Close();
        }
    }
}
