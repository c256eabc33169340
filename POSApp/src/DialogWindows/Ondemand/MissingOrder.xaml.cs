/*
 * A dialog window for missed on-demand orders whose data context is a MissedOrderViewModel, either
 * created in the constructor or supplied by MEF through the imported property. Either of its two
 * close handlers simply closes the window.
 */
using POSApp.ViewModels.Ondemand;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;

using Telerik.Windows.Controls;

namespace POSApp.DialogWindows.Ondemand
{
    /// <summary>
    /// Interaction logic for Missing Order.xaml
    /// </summary>
    [Export]
    public partial class MissingOrder : Window
    {
        [Import]
        public MissedOrderViewModel viewModel
        {
            get
            {
                return this.DataContext as MissedOrderViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public MissingOrder()
        {
            InitializeComponent();
            // If MEF composes this window, the imported view model is set after construction and
            // replaces the instance created here.
            this.DataContext = new MissedOrderViewModel();
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
