/*
 * Code-behind for a dialog that adds a customer for a tee-booking starter player. The constructor
 * builds the view model from the player and the event aggregator. It then subscribes to
 * EventTeeBookingAddCustomerClose, so any publisher of that event can set this window's dialog
 * result and close it.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Events;
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;

using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.CRM;

namespace POSApp.DialogWindows.Customers
{
    /// <summary>
    /// Interaction logic for StarterTeeBookingAddCustomerPopup.xaml
    /// </summary>
    public partial class StarterTeeBookingAddCustomerPopup : Window
    {
        public StarterTeeBookingAddCustomerPopup ( StarterPlayerDetail player, IEventAggregator eventAggregator )
        {
            this.InitializeComponent ( );
            this.viewModel = new StarterTeeBookingAddCustomerPopupViewModel ( player, eventAggregator );
            eventAggregator.GetEvent<EventTeeBookingAddCustomerClose> ( ).Subscribe ( x =>
                {
                    // Only the active window reacts, so a publish closes just the focused instance
                    // among any that are subscribed. Setting DialogResult requires the window to
                    // have been opened with ShowDialog.
                    if (this.IsActive)
                    {
                        this.DialogResult = x;
                        this.Close ( );
                    }
                } );
        }

        public StarterTeeBookingAddCustomerPopupViewModel viewModel
        {
            get
            {
                return this.DataContext as StarterTeeBookingAddCustomerPopupViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #region Events

        private void CloseBtn_Click ( object sender, RoutedEventArgs e )
        {
            this.Close ( );
        }

        /// <summary>
        /// Reports true to the ShowDialog caller; the plain close button leaves DialogResult unset,
        /// so ShowDialog returns false.
        /// </summary>
        private void MembershipCloseBtn_Click ( object sender, RoutedEventArgs e )
        {
            this.DialogResult = true;
            this.Close ( );
        }

        #endregion Events
    }
}
