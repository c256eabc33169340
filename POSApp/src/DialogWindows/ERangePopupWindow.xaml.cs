/*
 * A dialog window offers three size buttons that each create an order through the E-Range settings
 * view model, plus a button that closes the window. The view model is stored in DataContext, so
 * the markup's bindings see whichever instance was assigned last.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ERangePopupWindow.xaml
    /// </summary>
    [Export]
    public partial class ERangePopupWindow : Window {

        [Import]
        public ViewModels.Settings.ErangeTabViewModel viewModel {
            get { return DataContext as ViewModels.Settings.ErangeTabViewModel; }
            set { DataContext = value; }
        }

        public ERangePopupWindow() {
            this.InitializeComponent();
        }

        private void RadButton_Click(object sender, RoutedEventArgs e) {
            var s = sender as RadButton;
            var size = "";
            // Each click assigns a new view model to DataContext, replacing any instance set
            // earlier, before the order is created.
            viewModel = new ViewModels.Settings.ErangeTabViewModel();
            // The button's Content is compared with its label: Small, Medium and Large map to
            // codes "1", "2" and "3", and any other label creates no order.
            if (s.Content.Equals("E-Range Small")) {
                size = "1";
                viewModel.CreateLsOrder(size);
            } else if (s.Content.Equals("E-Range Medium")) {
                size = "2";
                viewModel.CreateLsOrder(size);
            } else if (s.Content.Equals("E-Range Large")) {
                size = "3";
                viewModel.CreateLsOrder(size);
            }

        }

        private void btnPopUpClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }
    }
}
