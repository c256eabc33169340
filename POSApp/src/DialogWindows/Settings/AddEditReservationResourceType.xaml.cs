/*
 * Dialog that edits one flag of a ReservationResourceType. The constructor stores the view model
 * and the resource type, builds the XAML, then LoadData copies
 * UserCanSelectResourcesInOnlineReservations into the Value_1 checkbox. Save writes the checkbox
 * back onto the same object and closes; Close shuts the window without writing, leaving the object
 * unchanged.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for EditReservationResourceType.xaml
    /// </summary>
    public partial class EditReservationResourceType : Window
    {
        ReservationResourceTypeViewModel reservationResourceViewModel;
        ReservationResourceType reservationResourceType;
        public EditReservationResourceType(ReservationResourceTypeViewModel reservationResourceModel, ReservationResourceType reservationResourceType)
        {
            this.reservationResourceViewModel = reservationResourceModel;
            this.reservationResourceType = reservationResourceType;
            this.InitializeComponent();
            // Must follow InitializeComponent, because Value_1 only exists once the XAML has been
            // loaded.
            LoadData();
        }
        public void LoadData()
        {
            this.Value_1.IsChecked = reservationResourceType.UserCanSelectResourcesInOnlineReservations;            
        }
        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // The change lands on the object the caller passed in, so no result needs to be
            // returned from the dialog.
            this.reservationResourceType.UserCanSelectResourcesInOnlineReservations = this.Value_1.IsChecked.Value;
            base.Close();
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }
    }
}
