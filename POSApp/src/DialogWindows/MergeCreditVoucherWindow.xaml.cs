/*
 * A dialog that shows credit vouchers through a MergeCreditVoucherViewModel built from the
 * vouchers passed to its constructor. The typed DataContext property hides the base one and casts
 * it, so it returns null if some other object is set. Changing the combo box selection calls
 * SelectedClubChanged on the view model, and the close button sets DialogResult to false.
 */
using log4net;
using POSApp.ViewModels;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for MergeCreditVoucherWindow.xaml
    /// </summary>
    public partial class MergeCreditVoucherWindow : Window
    {
        public MergeCreditVoucherViewModel DataContext
        {
            get
            {
                return base.DataContext as MergeCreditVoucherViewModel;
            }
            set
            {
                base.DataContext = value;
            }
        }

        public MergeCreditVoucherWindow(IEnumerable<Data.DataModels.CreditVoucher> creditVouchers)
        {
            InitializeComponent();
            this.DataContext = new MergeCreditVoucherViewModel(creditVouchers);
        }

        private void OnCloseButtonClicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            this.DataContext.SelectedClubChanged();
        }
    }
}
