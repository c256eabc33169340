/*
 * Builds a payment dialog entirely in code: one button per configured payment mode, one per custom
 * payment type not marked deleted, three receipt check boxes and a Cancel button. Every payment
 * button leads to PaymentMode_Click, which copies the button's Tag into Result and takes a
 * snapshot of the check boxes into the public fields before setting DialogResult. Callers read
 * those fields after ShowDialog returns, and only a payment button click changes them.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.Models;
using System;
using System.Linq;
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

        /// <summary>
        /// The three print flags are copied from the check boxes only when a payment button is
        /// clicked, so after Cancel they stay false.
        /// </summary>
        public bool ShouldPrintReciept;

        public bool ShouldPrintMerchantReceipt;

        public bool ShouldPrintCustomerReceipt;

        /// <summary>
        /// Stays null unless a custom payment type button was clicked; it means something only when
        /// Result is CustomPaymentType.
        /// </summary>
        public CustomPaymentTypes SelectedCustomPaymentType;

        private readonly CheckBox printReceipt = new CheckBox { Content = "Print receipt", Margin = new Thickness(3) };
        private readonly CheckBox printMerchantReceipt = new CheckBox { Content = "Merchant copy", Margin = new Thickness(3) };
        private readonly CheckBox printCustomerReceipt = new CheckBox { Content = "Customer copy", Margin = new Thickness(3) };

        public PaymentModeWindow()
        {
            Title = "Payment";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Result = PaymentDialogResult.Cancel;

            // MaxWidth makes the buttons wrap into rows instead of SizeToContent widening the
            // window to fit them. Each button takes at least 110 plus 6 of margin, which is 116,
            // so at most five fit in a row of 600.
            var modes = new WrapPanel { MaxWidth = 600 };
            var data = ApplicationData.Instance;
            // The set and order of the modes come from ConfiguredPaymentModes, given the selected
            // course, the settings and the three sale accounts fetched here. Each mode's enum name
            // becomes its button label.
            foreach (PaymentDialogResult mode in CommonFunctions.ConfiguredPaymentModes(data.SelectedCourse, data.Settings, CommonFunctions.GetCloverConnectAccountForSale(), CommonFunctions.GetCardConnectAccountForSale(), CommonFunctions.GetFPAccountForSale()))
            {
                // Tag carries the enum value that PaymentMode_Click reads back into Result.
                var button = new Button { Content = mode.ToString(), Margin = new Thickness(3), MinWidth = 110, MinHeight = 40, Tag = mode };
                button.Click += PaymentMode_Click;
                modes.Children.Add(button);
            }
            // One button per custom payment type of the club.
            foreach (CustomPaymentTypes customType in (ApplicationData.Instance.CustomPaymentTypes ?? new System.Collections.Generic.List<CustomPaymentTypes>()).Where(x => x.IsDeleted == false))
            {
                // Every custom type button shares this one Tag, so the type that was picked is
                // known only through SelectedCustomPaymentType.
                var button = new Button { Content = customType.Name, Margin = new Thickness(3), MinWidth = 110, MinHeight = 40, Tag = PaymentDialogResult.CustomPaymentType };
                // This handler is added before PaymentMode_Click, and WPF runs Click handlers in
                // the order they were added, so the type is stored before DialogResult closes the
                // dialog. Each lambda keeps its own customType because foreach declares a fresh
                // variable on each pass.
                button.Click += (s, e) => SelectedCustomPaymentType = customType;
                button.Click += PaymentMode_Click;
                modes.Children.Add(button);
            }
            var cancel = new Button { Content = "Cancel", Margin = new Thickness(3), MinWidth = 90, HorizontalAlignment = HorizontalAlignment.Right };
            // Closes without setting DialogResult, so ShowDialog returns false and Result stays
            // Cancel.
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

            // The copies default as on the split payment window: the print-receipt setting, or the
            // terminal location's "Print" behaviour where it has one.
            printReceipt.IsChecked = Convert.ToBoolean(ApplicationData.Instance.Settings?.PrintReceiptDefault);
            TerminalLocation terminalLocation = ApplicationData.Instance.CurrentTerminal?.TerminalLocation;
            // Example: with PrintReceiptDefault true, a merchant behaviour of "Print" and any
            // other customer text, the merchant box is checked and the customer box unchecked. An
            // empty or missing behaviour copies the receipt box's state instead.
            printMerchantReceipt.IsChecked = string.IsNullOrEmpty(terminalLocation?.DefaultMerchantReceiptPrintBehaviour) ? printReceipt.IsChecked : terminalLocation.DefaultMerchantReceiptPrintBehaviour == "Print";
            printCustomerReceipt.IsChecked = string.IsNullOrEmpty(terminalLocation?.DefaultCustomerReceiptPrintBehaviour) ? printReceipt.IsChecked : terminalLocation.DefaultCustomerReceiptPrintBehaviour == "Print";
        }

        private void PaymentMode_Click(object sender, RoutedEventArgs e)
        {
            // The cast holds because every button wired to this handler was built with a
            // PaymentDialogResult Tag.
            Result = (PaymentDialogResult)((Button)sender).Tag;
            // IsChecked is bool?, so the comparison == true turns an indeterminate (null) state
            // into false.
            ShouldPrintReciept = printReceipt.IsChecked == true;
            ShouldPrintMerchantReceipt = printMerchantReceipt.IsChecked == true;
            ShouldPrintCustomerReceipt = printCustomerReceipt.IsChecked == true;
            // Setting DialogResult on a window opened with ShowDialog closes it, so the fields
            // must be set first for the caller to see them. On a window opened with Show it throws
            // InvalidOperationException.
            DialogResult = true;
        }
    }
}
