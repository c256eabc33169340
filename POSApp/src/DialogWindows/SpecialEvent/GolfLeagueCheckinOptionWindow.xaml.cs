/*
 * Shows a dialog whose view model is built from a list of check-in option objects. On closing, it
 * clears the golf-league check-in view model held by the shared order view model, after first
 * removing any orders listed as processing there from the application's order list.
 */
using POSApp.Data.DataModels;
using POSApp.ViewModels.EventManager;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Interaction logic for GolfLeagueCheckinOptionWindow.xaml
    /// </summary>
    [Export]
    public partial class GolfLeagueCheckinOptionWindow : Window
    {
        /// <summary>
        /// Both the getter and the setter go through DataContext, so this property and the XAML
        /// bindings always refer to the same object.
        /// </summary>
        [Import]
        public GolfLeagueCheckinOptionViewModel viewModel { get => DataContext as GolfLeagueCheckinOptionViewModel; set => DataContext = value;}

        public GolfLeagueCheckinOptionWindow(List<Object> CheckinOptionList)
        {
            // DataContext is assigned before InitializeComponent, so bindings created from the
            // XAML start against this view model.
            this.viewModel = new GolfLeagueCheckinOptionViewModel(this, CheckinOptionList);
            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            var salesMgmtViewModel = ApplicationData.Instance.OrderViewModel;
            if (salesMgmtViewModel.golfLeagueCheckinOptionViewModel != null && salesMgmtViewModel.golfLeagueCheckinOptionViewModel.ProcessingOrders != null)
            {
                // Each processing order is removed from AllPOSOrders, so orders left in progress
                // when the dialog closes do not stay in the application's list.
                salesMgmtViewModel.golfLeagueCheckinOptionViewModel.ProcessingOrders.ForEach(a => ApplicationData.Instance.AllPOSOrders.Remove(a));
            }
            // Clearing the reference after cleanup means a later close does not remove the same
            // orders again.
            salesMgmtViewModel.golfLeagueCheckinOptionViewModel = null;
            base.OnClosed(e);
        }
    }
}
