/*
 * Code-behind for a split-payment card view. At construction it shows or hides the manual-entry
 * iframe, swipe box, submit button and credit/debit panels based on the club's card account and
 * the fee settings, then starts a two-second one-shot timer. When that timer fires, the view hands
 * several of its named controls to the injected view model, which then loads the iframe and
 * enables its button. Other handlers restrict typed input to a decimal pattern, move focus on
 * Enter, block clipboard commands in the name box, and restart the view model's own timer when
 * track data arrives.
 */
using POSApp.Models;
using POSApp.ViewModels.SplitPayment;
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Telerik.Windows.Controls;

namespace POSApp.Views.SplitPaymentUserControls
{
    /// <summary>
    ///     Interaction logic for SplitPaymentByCloverConnectView.xaml
    /// </summary>
    public partial class SplitPaymentByCloverConnectView : UserControl
    {

        private CCInformation ccInformation;

        /// <summary>
        /// MEF injects the view model here, and the setter stores it as the DataContext, so XAML
        /// bindings and this getter see the same object. The getter yields null if DataContext
        /// holds anything else.
        /// </summary>
        [Import] public CloverConnectViewModel viewModel
        {
            get { return this.DataContext as CloverConnectViewModel; }
            set { this.DataContext = value; }
        }
        /// <summary>
        /// One-shot delay: started in the constructor and stopped at its first tick.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        public SplitPaymentByCloverConnectView()
        {
            InitializeComponent();
            this.dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            this.dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            // The timer is started before SetVisibleControl, but its tick cannot run until this
            // constructor returns control to the dispatcher.
            this.dispatcherTimer.Start();
            SetVisibleControl();

        }

        /// <summary>
        /// Two independent checks run in order. A missing account, or one without manual entry,
        /// collapses the iframe column and turns the reader button into a single Submit button in
        /// column 0. A missing account also hides the manual-entry text.
        /// </summary>
        private void SetVisibleControl()
        {
            CardConnectAccount cardConnectAccount = CommonFunctions.GetCardConnectAccountForClub();
            if (cardConnectAccount == null || cardConnectAccount.AllowManualentryfromPOS != true)
            {
                IframeObjectColumn.Width = new GridLength(0);
                CCIframeWebBrowser.Visibility = Visibility.Hidden;
                tbAugustaSwipe.Visibility = Visibility.Hidden;
                SubmitButton.Visibility = Visibility.Hidden;
                UseReaderButton.SetValue(Grid.ColumnProperty, 0);
                UseReaderButton.Content = "Submit";
            }

            if (cardConnectAccount == null)
            {
                tbManual.Visibility = Visibility.Hidden;
                CCIframeWebBrowser.Visibility = Visibility.Hidden;
                tbAugustaSwipe.Visibility = Visibility.Hidden;
                SubmitButton.Visibility = Visibility.Hidden;
            }
            // The credit/debit choice shows when the two fee flags differ; when they match, both
            // on or both off, the panels keep their Hidden state from the XAML.
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) != Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard))
            {
                CreditDebitPanel.Visibility = Visibility.Visible;
                CreditDebitPanel1.Visibility = Visibility.Visible;
                CreditDebitPanel2.Visibility = Visibility.Visible;
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Validates the text as it would look after the keystroke, with the typed text
            // inserted at the caret. For example, with "12.5" and the caret at the end, typing "."
            // gives "12.5.", which fails, so the input is blocked; typing "3" gives "12.53", which
            // passes.
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch(((TextBox)sender).Text.Insert(((TextBox)sender).SelectionStart, e.Text));
        }

        private void RadComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadComboBox radComboBox = sender as RadComboBox;
            if (radComboBox != null && e.Key == Key.Return)
            {
                radComboBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }


        private void ComboBoxYear_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadComboBox radComboBox = sender as RadComboBox;
            if (radComboBox != null && e.Key == Key.Return)
            {
                radComboBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Marking the command handled in the preview phase stops copy, cut and paste from running
        /// on the text box; any other command passes through.
        /// </summary>
        private static void handleShortcutCommands(ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy ||
                e.Command == ApplicationCommands.Cut ||
                e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void RadWatermarkTextBoxCCName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);

        }
        /// <summary>
        /// Anyone can read this, but only code inside this class can assign it.
        /// </summary>
        public CCInformation CCInformation
        {
            get { return ccInformation; }
            private set { ccInformation = value; }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the hand-off happen once. viewModel must already be set through
            // DataContext, or the next line throws a NullReferenceException.
            this.dispatcherTimer.Stop();
            viewModel.CCIframeWebBrowser = CCIframeWebBrowser;
            viewModel.txtTrackData = txtTrackData;
            viewModel.AugustTextboxamount = AugustTextboxamount;
            viewModel.SubmitAugusta = SubmitAugusta;
            viewModel.SubmitAugustaCancel = SubmitAugustaCancel;
            // The controls are assigned before LoadIframe and EnableButton run.
            viewModel.LoadIframe();
            viewModel.EnableButton(true);
        }

        private void txtTrackData_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any non-empty text, such as each character of a swipe, sets the view model's timer
            // to two seconds and starts it. Clearing the box to empty starts nothing.
            if (txtTrackData.Text != "")
            {
                viewModel.dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
                viewModel.dispatcherTimer.Start();
            }
        }
    }
}
