/*
 * Shows a dialog that asks for a refund amount, prefilled with the order amount, and leaves the
 * outcome in refundAmount when the window closes. A rejected entry resets the text box to the
 * order amount and keeps the dialog open. Confirming or cancelling closes it. refundAmount is
 * non-zero only after a confirmed non-zero entry; every rejection, decline or cancel leaves it at
 * zero.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    public partial class RefundCloverOrderPopup : Window
    {
        public decimal refundAmount { get; set; }
        public decimal orderamount { get; set; }

        public RefundCloverOrderPopup(decimal amount, long? orderID)
        {
            InitializeComponent();
            refundAmounttxt.Text = amount.ToString();
            orderIdtxt.Text = orderID?.ToString();
            orderamount = amount;


        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            refundAmount = 0;
            this.Close();
        }

        private void refundBtn_Click(object sender, RoutedEventArgs e)
        {
            decimal enteredAmount;
            // Unparseable text restores the order amount and keeps the dialog open, with no alert
            // shown.
            if (!decimal.TryParse(refundAmounttxt.Text, out enteredAmount))
            {
                refundAmounttxt.Text = orderamount.ToString();
                refundAmount = 0;
                return;
            }
            refundAmount = enteredAmount;
            if (refundAmount < 0)
            {
                AlertManager.ShowAlert("Refund amount cannot be negative!");
                refundAmounttxt.Text = orderamount.ToString();
                refundAmount = 0;
                return;
            }
            // Equal to the order amount is allowed, so a full refund passes; amounts above it
            // are rejected.
            if(refundAmount> orderamount)
            {
                AlertManager.ShowAlert("Refund amount cannot be greater than Order amount!");
                refundAmounttxt.Text = orderamount.ToString();
                refundAmount = 0;
                return;
            }
            // No is the default result, so pressing Enter at this prompt declines the refund.
            MessageBoxResult result = MessageBox.Show("Do you want to refund " + refundAmount.ToString()+"?", "Confirm Refund", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (result == MessageBoxResult.Yes)
            {
                // The text box is parsed again instead of reusing enteredAmount. It gives the same
                // value, because the modal prompt leaves the text unchanged since TryParse
                // succeeded.
                refundAmount = Convert.ToDecimal(refundAmounttxt.Text);
            }
            else
            {
                refundAmount = 0;
            }
            this.Close();
        }
    }
}
