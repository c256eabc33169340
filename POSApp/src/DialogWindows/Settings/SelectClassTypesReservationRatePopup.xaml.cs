/*
 * Window for choosing class types for a reservation rate. After InitializeComponent the
 * constructor builds a SelectClassTypesReservationRateViewModel from the rule info and sets it as
 * DataContext, which the viewModel property also reads and writes. Arrow keys pressed on a closed
 * RadComboBox open its drop-down, and the close button closes the window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for SelectClassTypesReservationRatePopup.xaml
    /// </summary>
    [Export]
    public partial class SelectClassTypesReservationRatePopup : Window
    {
        public SelectClassTypesReservationRatePopup(ReservationClassRuleInfo reservationClassRuleInfo)
        {
            InitializeComponent();
            this.DataContext = new SelectClassTypesReservationRateViewModel(reservationClassRuleInfo);
        }

        [Import]
        public SelectClassTypesReservationRateViewModel viewModel
        {
            get { return DataContext as SelectClassTypesReservationRateViewModel; }
            set
            {
                DataContext = value;
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Handled is left false, so after the drop-down is opened the arrow key still reaches the
        /// combo box; a key pressed while the drop-down is already open passes through untouched.
        /// </summary>
        private void ddlClassTypeGeneral_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var comboBox = sender as RadComboBox;
            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Left || e.Key == Key.Right)
            {
                if (!comboBox.IsDropDownOpen)
                {
                    comboBox.IsDropDownOpen = true;
                }
            }
        }

        private void ddlClassType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
