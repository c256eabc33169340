/*
 * Edits event venues and their default setup and teardown minutes. The view model is created in
 * the constructor and stored as the DataContext through the imported property's setter. The
 * refresh button reloads it. Two text-changed handlers copy numeric text into nullable minute
 * properties and clear text that is not numeric. A row button opens a shared context menu at the
 * clicked button.
 */
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Common;
using POSApp.Extensions;
using System.Windows.Threading;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for VenueCenterView.xaml
    /// </summary>
    [Export]
    public partial class VenueCenterView : UserControl
    {
        [Import]
        public EventVenueViewModel viewModel
        {
            get { return this.DataContext as EventVenueViewModel; }
            set { this.DataContext = value; }
        }

        public VenueCenterView()
        {
            InitializeComponent();
            // Goes through the property setter, so this instance becomes the DataContext for all
            // bindings.
            viewModel = new EventVenueViewModel();

        }

        private void radgridview_RowLoaded(object sender, Telerik.Windows.Controls.GridView.RowLoadedEventArgs e)
        {

        }

        private void radgridview_Sorting(object sender, GridViewSortingEventArgs e)
        {

        }

        /// <summary>
        /// Handled so the click doesn't bubble; the "cmButton" menu is shown anchored to the button
        /// clicked.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {

            e.Handled = true;
            var button = sender as Button;
            var menu = this.FindResource("cmButton") as ContextMenu;
            menu.PlacementTarget = button;
            menu.IsOpen = true;
        }

        private void Refersh_Click_1(object sender, RoutedEventArgs e)
        {
            viewModel.ExecuteDataLoad();
        }

        private void radgridview_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {

        }

        /// <summary>
        /// Runs on each text change. Empty text maps to null, and integer text, including a sign or
        /// surrounding spaces, is stored. Other text is cleared. For "12a", TryParse fails and the
        /// text is set to null, which raises this handler again with empty text and sets the
        /// minutes to null.
        /// </summary>
        private void txtAddVenueSetUp_KeyDown(object sender, TextChangedEventArgs e)
        {
            if (sender != null)
            {
                TextBox s = (TextBox)sender;

                if (string.IsNullOrEmpty(s.Text))
                {
                    viewModel.DefaultSetupMinutes = null;
                    return;
                }


                if (int.TryParse(s.Text, out _))
                {
                    viewModel.DefaultSetupMinutes = Convert.ToInt32(s.Text);
                }
                else
                {
                    e.Handled = true;
                    txtAddVenueSetUp.Text = null;
                }


            }
        }

        /// <summary>
        /// Same rules as the setup handler. Clearing text such as "5x" re-enters here with empty
        /// text, leaving DefaultTearDownMinutes null.
        /// </summary>
        private void txtAddVenueTearDown_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender != null)
            {
                TextBox s = (TextBox)sender;

                if (string.IsNullOrEmpty(s.Text))
                {
                    viewModel.DefaultTearDownMinutes = null;
                    return;
                }


                if (int.TryParse(s.Text, out _))
                {
                    viewModel.DefaultTearDownMinutes = Convert.ToInt32(s.Text);
                }
                else
                {
                    e.Handled = true;
                    txtAddVenueTearDown.Text = null;
                }
            }
        }
    }

}
