/*
 * Code-behind for the payment types settings grid, built on DataUserControl. The constructor hands
 * the XAML grid to the base class as radgridviewBase. The MEF-imported view model is stored both
 * as viewModelbase and as DataContext, so the base class and the bindings share one instance.
 * Three button handlers each open a different context menu resource under the clicked button.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for PaymentTypesView.xaml
    /// </summary>
     
    [Export]
    public partial class PaymentTypesView : DataUserControl
    {
        #region Constructors
        public PaymentTypesView()
        {
            this.InitializeComponent();
            // This must follow InitializeComponent, because radgridview exists only once the XAML
            // is loaded.
            this.radgridviewBase = this.radgridview;
        }
        #endregion
        
        #region Public Properties
        [Import]
        public POSApp.ViewModels.Settings.PaymentTypesViewModel ViewModel
        {
            get
            {
                return this.DataContext as POSApp.ViewModels.Settings.PaymentTypesViewModel;
            }
            set
            {
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }
        #endregion
        /// <summary>
        /// Marking the click handled stops it routing further up. The menu is found by resource key
        /// and opened anchored to the button that raised the click.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var button = sender as Button;
            var cm = this.FindResource("cmButton") as ContextMenu; 
            cm.PlacementTarget = button; 
            cm.IsOpen = true;
        }
        /// <summary>
        /// Same as Button_Click but with the location-based menu; Button_TerminalbasedClick below
        /// does the same with the terminal-based menu.
        /// </summary>
        private void Button_LocationbasedClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var button = sender as Button;
            var cm = this.FindResource("cmLocationbasedButton") as ContextMenu;
            cm.PlacementTarget = button;
            cm.IsOpen = true;
        }
        private void Button_TerminalbasedClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            var button = sender as Button;
            var cm = this.FindResource("cmterminalbasedButton") as ContextMenu;
            cm.PlacementTarget = button;
            cm.IsOpen = true;
        }
    }
}
