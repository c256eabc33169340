using POSApp.Data.DataModels.Settings;
using System;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Asks how an order is paid: one button per payment mode, and whether to print the receipt,
    /// the merchant copy and the customer copy. Cancel, or closing the window, leaves Result at
    /// Cancel.
    /// </summary>
    public class PaymentModeWindow : Window
    {
        public PaymentDialogResult Result;

        public bool ShouldPrintReciept;

        public bool ShouldPrintMerchantReceipt;

        public bool ShouldPrintCustomerReceipt;

        public CustomPaymentTypes SelectedCustomPaymentType;

        private readonly CheckBox printReceipt = new CheckBox { Content = "Print receipt", Margin = new Thickness(3), IsChecked = true };
        private readonly CheckBox printMerchantReceipt = new CheckBox { Content = "Merchant copy", Margin = new Thickness(3) };
        private readonly CheckBox printCustomerReceipt = new CheckBox { Content = "Customer copy", Margin = new Thickness(3) };

        public PaymentModeWindow()
        {
            Title = "Payment";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Result = PaymentDialogResult.Cancel;

            var modes = new WrapPanel { MaxWidth = 600 };
            foreach (PaymentDialogResult mode in Enum.GetValues(typeof(PaymentDialogResult)))
            {
                if (mode == PaymentDialogResult.Cancel)
                {
                    continue;
                }
                var button = new Button { Content = mode.ToString(), Margin = new Thickness(3), MinWidth = 110, MinHeight = 40, Tag = mode };
                button.Click += PaymentMode_Click;
                modes.Children.Add(button);
            }
            var cancel = new Button { Content = "Cancel", Margin = new Thickness(3), MinWidth = 90, HorizontalAlignment = HorizontalAlignment.Right };
            cancel.Click += (s, e) => Close();

            var panel = new StackPanel { Margin = new Thickness(10) };
            var receipts = new StackPanel { Orientation = Orientation.Horizontal };
            receipts.Children.Add(printReceipt);
            receipts.Children.Add(printMerchantReceipt);
            receipts.Children.Add(printCustomerReceipt);
            panel.Children.Add(modes);
            panel.Children.Add(receipts);
            panel.Children.Add(cancel);
            Content = panel;
        }

        private void PaymentMode_Click(object sender, RoutedEventArgs e)
        {
            Result = (PaymentDialogResult)((Button)sender).Tag;
            ShouldPrintReciept = printReceipt.IsChecked == true;
            ShouldPrintMerchantReceipt = printMerchantReceipt.IsChecked == true;
            ShouldPrintCustomerReceipt = printCustomerReceipt.IsChecked == true;
            DialogResult = true;
        }
    }
}
