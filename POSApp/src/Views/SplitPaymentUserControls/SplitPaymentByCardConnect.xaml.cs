/*
 * Card payment panel for a split payment. The constructor adjusts the layout from club and fee
 * settings, then starts a two-second timer. The first tick stops the timer, hands the named
 * controls to the view model, loads the card iframe and enables the button. Later track-data input
 * restarts the view model's own timer. The other handlers keep the amount text decimal, move focus
 * on Enter in the combo boxes and block clipboard commands in the card-name box.
 */
using POSApp.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MTSCRANET;
using System.Text.RegularExpressions;
using System.ComponentModel.Composition;
using System.Web;
using System.Printing;
using System.Windows.Threading;
using POSApp.ViewModels.SplitPayment;
using SelectionMode = System.Windows.Controls.SelectionMode;

namespace POSApp.Views.SplitPaymentUserControls
{
    /// <summary>
    /// Interaction logic for SplitPaymentByCardConnect.xaml
    /// </summary>

    public partial class SplitPaymentByCardConnect : UserControl
    {
        public SplitPaymentByCardConnect()
        {
            InitializeComponent();
            // The timer is created by its field initializer before this body runs, so the handler
            // can be attached here.
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
            dispatcherTimer.Start();
            SetVisibleControl();
        }
        private void SetVisibleControl()
        {
            var account = CommonFunctions.GetCardConnectAccountForClub();
            // With no account found the XAML layout stays as is; otherwise manual entry is hidden
            // unless the flag is exactly true.
            if(account != null && account.AllowManualentryfromPOS != true)
            {
                IframeObjectColumn.Width = new GridLength(0);
                CCIframeWebBrowser.Visibility = Visibility.Collapsed;
                tbAugustaSwipe.Visibility = Visibility.Collapsed;
                SubmitButton.Visibility = Visibility.Collapsed;
                // The reader button takes over the freed first column and doubles as the submit
                // action.
                UseReaderButton.SetValue(Grid.ColumnProperty, 0);
                UseReaderButton.Content = "Submit";
            }
            // The credit/debit panels appear only when the convenience-fee setting and the
            // debit-card fee setting differ; if they agree they keep their XAML visibility.
            if(Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) != Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard))
            {
                CreditDebitPanel.Visibility = Visibility.Visible;
                CreditDebitPanel1.Visibility = Visibility.Visible;
                CreditDebitPanel2.Visibility = Visibility.Visible;
            }
        }
        [Import]
        public POSApp.ViewModels.SplitPayment.CardConnectViewModel viewModel
        {
            get
            {
                return this.DataContext as POSApp.ViewModels.SplitPayment.CardConnectViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Accepts forms such as "12", "12.", ".5" and "12.34", and also the empty string;
            // "1.2.3" or any letter fails.
            Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            // Tests the text as it would read with the typed characters inserted at the caret;
            // setting Handled rejects the keystroke.
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
        private void RadComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var control = sender as Telerik.Windows.Controls.RadComboBox;
            if (control != null)
            {
                if (e.Key == Key.Return)
                {
                    control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
        private void ComboBoxYear_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var control = sender as Telerik.Windows.Controls.RadComboBox;
            if (control != null)
            {
                if (e.Key == Key.Return)
                {
                    control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
        private static void handleShortcutCommands(ExecutedRoutedEventArgs e)
        {
            // Marking these commands handled stops copy, cut and paste from taking effect.
            if (e.Command == ApplicationCommands.Copy || e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
            {
                e.Handled = true;
            }
        }

        private void RadWatermarkTextBoxCCName_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            handleShortcutCommands(e);
        }
        public CCInformation CCInformation { get => ccInformation; private set { ccInformation = value; } }

        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the tick run once. The body reads viewModel from the
            // DataContext, which must be set within the two seconds.
            dispatcherTimer.Stop();
            viewModel.CCIframeWebBrowser = CCIframeWebBrowser;
            viewModel.txtTrackData = txtTrackData;
            viewModel.AugustTextboxamount = AugustTextboxamount;
            viewModel.SubmitAugusta = SubmitAugusta;
            viewModel.SubmitAugustaCancel = SubmitAugustaCancel;
            viewModel.LoadIframe();
            viewModel.EnableButton(true);
        }

        private CCInformation ccInformation;

        private void txtTrackData_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only non-empty text schedules the view model's timer two seconds out; clearing the
            // box does not start it.
            if(txtTrackData.Text != "")
            {
                viewModel.dispatcherTimer.Interval = new TimeSpan(0, 0, 2);
                viewModel.dispatcherTimer.Start();
            }
        }
    }
}
