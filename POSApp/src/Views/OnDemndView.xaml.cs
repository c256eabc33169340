/*
 * Shows on-demand orders next to a map that uses Azure imagery tiles. The view model, held as the
 * DataContext, is refreshed when the view loads. Buttons center the map on the home location or on
 * an order's coordinates, or print a panel, and two input handlers keep the cancellation time box
 * to digits only.
 */
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.Map;

namespace POSApp.Views
{
    [Export]
    public partial class OnDemndView : UserControl
    {
        public OnDemndView()
        {
            InitializeComponent();
            CustomAzureMapProvider provider = new CustomAzureMapProvider();
            radMap.Provider = provider;
            // The map starts at zoom 15; the home button uses 16 and an order's location uses 18,
            // each closer in.
            radMap.ZoomLevel = 15;
        }

        [Import]
        public OnDemandViewModel viewModel
        {
            get { return this.DataContext as OnDemandViewModel; }
            set { this.DataContext = value; }
        }

        private void Select_Printer_Click(object sender, RoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            // A cancelled or closed dialog yields false or null, and nothing is printed.
            if (!printDialog.ShowDialog().GetValueOrDefault())
                return;

            printDialog.PrintVisual(grdPanel, "");
        }

        private void OnDemndView_Loaded(object sender, RoutedEventArgs e)
        {
            // The null check skips the refresh when no view model has been set.
            viewModel?.RefreshCommand.Execute(null);
        }

        private void HomeButton_Click(object sender, RoutedEventArgs e)
        {
            radMap.Center = viewModel.CenterLocation;
            radMap.ZoomLevel = 16;
        }

        private void FindLocationButton_Click(object sender, RoutedEventArgs e)
        {
            // Each button's Tag carries its order, and orders lacking either coordinate are
            // skipped.
            var order = (POSApp.Data.DataModels.OnDemand.OnDemandOrder)((Button)sender).Tag;
            if (order == null || string.IsNullOrEmpty(order.Latitude) || string.IsNullOrEmpty(order.Longitude))
                return;

            // Coordinates are parsed with the invariant culture, so the stored decimal separator
            // does not depend on the machine's culture.
            Location location = new Location(Convert.ToDouble(order.Latitude, CultureInfo.InvariantCulture), Convert.ToDouble(order.Longitude, CultureInfo.InvariantCulture));
            radMap.Center = location;
            radMap.ZoomLevel = 18;
        }

        private void OrderCancellationTimeTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            // Any input chunk that contains a non-digit, such as a typed letter, is rejected.
            e.Handled = regex.IsMatch(e.Text);
        }

        private void OrderCancellationTimeTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                // Space is also blocked at the key level.
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }
    }
}
