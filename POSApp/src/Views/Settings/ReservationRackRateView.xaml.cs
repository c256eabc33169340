/*
 * Reservation rack rate control that creates its own view model instead of importing one. It
 * filters typed input to signed whole numbers with the same rule as the rack rate view.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class ReservationRackRateView : System.Windows.Controls.UserControl
    {
        public ReservationRackRateView()
        {
            // DataContext is set before InitializeComponent, so XAML bindings find the view model
            // as soon as the elements are built.
            this.DataContext = new ReservationRackRateViewModel();
            InitializeComponent();
        }
        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Xceed.Wpf.Toolkit.WatermarkTextBox watermarkTextBox = sender as Xceed.Wpf.Toolkit.WatermarkTextBox;
            string str = watermarkTextBox.Text.Insert(watermarkTextBox.SelectionStart, e.Text);
            // A lone "-" passes so a negative number can be started; the pattern then requires
            // digits after any signs, e.g. "-7" passes and "7x" is blocked.
            if (str.Equals("-"))
            {
                e.Handled = false;
                return;
            }
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[+-]*[0-9]+$"); 
            e.Handled = !regex.IsMatch(str);
        }

        #region ViewModel
        /// <summary>
        /// Read-only and not imported; it returns whatever DataContext holds, which is the
        /// constructor's view model unless DataContext is replaced.
        /// </summary>
        public ReservationRackRateViewModel viewModel
        {
            get { return this.DataContext as ReservationRackRateViewModel; }
        } 
        #endregion ViewModel
    }
}
