/*
 * Tips summary screen whose XAML binds to a TipsSummaryViewModel held in DataContext. The
 * code-behind also opens the "cmButton" context menu resource under whichever button was clicked.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Report;
using POSApp.Common;
using POSApp.Config;
using System.Net.Mail;
using POSApp.Data;
using Telerik.Windows.Controls;
using Telerik.Windows;
using Rh.DateRange.Picker;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for TipsSummaryView.xaml
    /// </summary>

    [Export]
    public partial class TipsSummaryView : UserControl
    {
        RadSplitButton spltBtn;
        public TipsSummaryView()
        {
            InitializeComponent();
            // Gives the view a working DataContext without composition. If MEF later satisfies the
            // import, the setter replaces this instance.
            viewModel = new TipsSummaryViewModel();
        }
        [Import]
        public TipsSummaryViewModel viewModel
        {
            get
            {
                return DataContext as TipsSummaryViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            spltBtn = sender as RadSplitButton;
        }

        /// <summary>
        /// The menu is looked up from resources on each click and anchored to the clicked button
        /// through PlacementTarget before being opened.
        /// </summary>
        protected void Button_Click(object sender, RoutedEventArgs e)
        {
            // if we didn't mark this as Handled, the ContextMenu would close immediately after the current event handling
            e.Handled = true;
            var button = sender as Button;
            var contextMenu = this.FindResource("cmButton") as ContextMenu;
            contextMenu.PlacementTarget = button;
            contextMenu.IsOpen = true;
        }
    }
}
