/*
 * Drives a dialog that collects an optional tip and an ink signature for a payment. The
 * constructor builds the view model from the order, the applied payments and the payment options,
 * then makes it the DataContext, which the viewModel property reads back. A tip can be typed, with
 * input filtered keystroke by keystroke and the text parsed when the box loses focus, or set by
 * preset buttons. Those buttons compute either a percentage of the selected payment method's
 * amount or a fixed dollar value. Every tip path writes both the text box and viewModel.Tip.
 * Signature turns the ink canvas into a Base64 BMP string, and changing the payment method clears
 * the canvas before the view model reselects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Sales;
using POSApp.ViewModels;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for AddSignitureWithTip.xaml
    /// </summary>
    public partial class AddSignitureWithTip
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

            [Import]
        public AddSignitureWithTipViewModel viewModel
        {
            get { return DataContext as AddSignitureWithTipViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// InitializeComponent runs first so the named controls exist, and the window passes itself
        /// to the view model, giving it a reference back to this dialog.
        /// </summary>
        public AddSignitureWithTip(IEventAggregator eventAggregator,
               OrderDetail orderDetail, bool shouldPrintReceipt, List<PaymentMethods2> AlreadyAppliedPayments,
            bool? pIsIntendedAsAPartialPayment,
            bool? pShouldTipOnSinglePayment,
            long? pPaymentMethodID)
        {
            this.InitializeComponent();

            EventAggregator = eventAggregator;

            var viewModel1 = new AddSignitureWithTipViewModel(eventAggregator, this, orderDetail, shouldPrintReceipt,AlreadyAppliedPayments,
                     pIsIntendedAsAPartialPayment,
                     pShouldTipOnSinglePayment,
                     pPaymentMethodID);

            this.viewModel = viewModel1;
        
        }



        private void TextBoxCashRecieved_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            handleKeyPressedForDecimalNumberInput(sender, e);
        }

        /// <summary>
        /// Runs before the text changes. A period key is swallowed when the text already has one,
        /// and digits, arrow keys and Backspace pass through. Any other key, Tab and Delete
        /// included, is marked handled and never reaches the box.
        /// </summary>
        private static void handleKeyPressedForDecimalNumberInput(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
            {
                if (((TextBox)sender).Text.Contains("."))
                    e.Handled = true;
                return;
            }

            if ((e.Key >= Key.D0 && e.Key <= Key.D9) ||
                (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Left) || e.Key == Key.Back)
            {
                //Is a number, do nothing
                return;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Empty text clears the tip. Parseable text is parsed with the current culture and written
        /// back in parsed form. Text that fails to parse, such as a lone period, clears both the
        /// box and viewModel.Tip instead of throwing.
        /// </summary>
        private void TextBoxCashRecieved_LostFocus(object sender, RoutedEventArgs e)
        {
            decimal? tipValue = null;

            try
            {
                if (this.TipAmountTextBox.Text == "" || this.TipAmountTextBox.Text == null)
                {
                    this.TipAmountTextBox.Text = null;
                    this.viewModel.Tip = null;
                }
                else
                {
                    tipValue = decimal.Parse(this.TipAmountTextBox.Text);

                    if (tipValue != null)
                    {
                        this.TipAmountTextBox.Text = tipValue.ToString();
                        this.viewModel.Tip = tipValue;
                    }

                }
            }
            catch (Exception)
            {

                this.TipAmountTextBox.Text = null;
                this.viewModel.Tip = null;
            }
        }

        /// <summary>
        /// Tests the text as it would read with the new input inserted at the caret. For example
        /// "12.3" plus "4" gives "12.34" and is accepted, but another "5" would give "12.345" and
        /// is rejected.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]{0,2}$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void BtnCancelGroup1_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void FinalizeBtn_Click(object sender, RoutedEventArgs e)
        {
            viewModel.OnFinalize();
        }

        /// <summary>
        /// The Content string picks the mode: a "%" makes Tag a percentage of the selected payment
        /// method's amount, and a "$" makes Tag a fixed amount. Nothing happens when no amount is
        /// selected.
        /// </summary>
        private void Amount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var amount = viewModel.SelectedPaymentMethodForTip?.Amount;

                if (amount == null)
                    return;

                decimal decimalAmount = amount.GetValueOrDefault();
                var percentage = ((Button)sender).Content as string;
                var isPercent = false;
                var isDollar = false;
                if (percentage.Contains("%"))
                    isPercent = true;
                if (percentage.Contains("$"))
                    isDollar = true;

                // "No Tip" and "Custom" both empty the box and the tip.
                var tag = ((Button)sender).Tag.ToString();
                if (tag == "No Tip")
                {
                    this.TipAmountTextBox.Text = null;
                    this.viewModel.Tip = null;
                }
                else if (tag == "Custom")
                {
                    this.TipAmountTextBox.Text = null;
                    this.viewModel.Tip = null;
                }
                else
                {
                    if (isPercent)
                    {
                        if (decimal.TryParse(tag, out decimal result))
                        {
                            result = Math.Round(result, 2);
                            // Example: amount 42.50 and Tag "15" give 6.375, which Math.Round,
                            // rounding to even by default, turns into 6.38.
                            var tipAmount = decimalAmount * result / 100;
                            tipAmount = Math.Round(tipAmount, 2);
                            this.TipAmountTextBox.Text = tipAmount.ToString();
                            this.viewModel.Tip = tipAmount;
                        }
                        else
                        {

                            Console.WriteLine("Unable to parse '{0}'.", tag);
                        }

                    }
                    // When Content holds both symbols this branch runs second, so its fixed amount
                    // replaces the percentage result.
                    if (isDollar)
                    {
                        if (decimal.TryParse(tag, out decimal result))
                        {
                            result = Math.Round(result, 2);
                            var tipAmount = result;
                            tipAmount = Math.Round(tipAmount, 2);
                            this.TipAmountTextBox.Text = tipAmount.ToString();
                            this.viewModel.Tip = tipAmount;
                        }
                        else
                        {

                            Console.WriteLine("Unable to parse '" + tag + "'.");
                        }

                    }


                }
            }
            catch (Exception ex)
            {
                // Any exception, such as Content that is not a string, is shown in a message box
                // rather than propagated.
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Returns null when the canvas has neither strokes nor child elements. Otherwise it
        /// renders the canvas at its on-screen size and returns the BMP bytes as Base64.
        /// </summary>
        public string Signature()
        {
            if (myInkCanvas.Strokes.Count() == 0 && myInkCanvas.Children.Count == 0)
            {
                return null;
            }

            var boundSize = new System.Windows.Size(myInkCanvas.ActualWidth, myInkCanvas.ActualHeight);

            // Zeroing the margin and re-running Measure and Arrange at the canvas's own size
            // places it at the origin, so the render covers exactly the canvas. The margin stays
            // zero afterwards.
            myInkCanvas.Margin = new System.Windows.Thickness(0, 0, 0, 0);

            myInkCanvas.Measure(boundSize);
            myInkCanvas.Arrange(new Rect(boundSize));

            // At 96 DPI one device-independent unit is one pixel, so the bitmap is ActualWidth by
            // ActualHeight, truncated to whole pixels.
            RenderTargetBitmap bmp2 = new RenderTargetBitmap(
                (int)boundSize.Width,
                (int)boundSize.Height,
                96,
                96,
                PixelFormats.Pbgra32);

            bmp2.Render(myInkCanvas);

            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp2));
            byte[] bit2;
            // Stream save
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                stream.Position = 0;
                bit2 = stream.ToArray();
            }

            return Convert.ToBase64String(bit2);
        }

        /// <summary>
        /// Clearing the ink before reselecting means a signature drawn for one payment method never
        /// carries over to another.
        /// </summary>
        private void RadComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            myInkCanvas.Strokes.Clear();
            myInkCanvas.Children.Clear();
            viewModel.SelectTippingPaymentMethod();

        }

        private void btnCreateGroup4_Click(object sender, RoutedEventArgs e)
        {
            myInkCanvas.Strokes.Clear();
            myInkCanvas.Children.Clear();
        }

        /// <summary>
        /// Starts the on-screen touch keyboard executable each time a touch enters the control.
        /// </summary>
        private void ShowTabTip_TouchEnter(object sender, System.Windows.Input.TouchEventArgs e)
        {
            System.Diagnostics.Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
        }
    }
}
