/*
 * Lets the user type or swipe a punch card number, with a PunchCardWindowViewModel given this
 * window, the punch card and the event aggregator as DataContext. Changes to PunchcardNo are
 * debounced by a one-second DispatcherTimer: the first change starts it, and on each tick the
 * whole text goes through CardData's keyboard swipe interpreter, which turns a raw swipe string
 * into the card number. KBMode_Click opens a separate modal swipe dialog and writes its result
 * into PunchcardNo, so that value goes through the same timer path. The
 * VoucherNumberInterpretationIsProcessing flag links the text handler and the tick.
 */
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.DataModels;
using POSApp.ViewModels;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for PunchCardWindow.xaml
    /// </summary>
    [Export]
    public partial class PunchCardWindow : Window
    {
        public bool IsPunchCardResult { get; set; } = false;

        [Import]
        public IRegionManager RegionManager { get; set; }
        
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// One timer is reused for every read; its Tick handler is attached once in the
        /// constructor, and its interval is set each time a read starts.
        /// </summary>
        DispatcherTimer VoucherReadTimer = new DispatcherTimer();

        public PunchCardWindow(PunchCard punchCard, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new PunchCardWindowViewModel(this, punchCard, eventAggregator);
            VoucherReadTimer.Tick += VoucherReadTimer_Tick;
        }
        [Import]
        public PunchCardWindowViewModel viewModel
        {
            get
            {
                return this.DataContext as PunchCardWindowViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }


        /// <summary>
        /// Allows a keystroke only if the resulting text is digits with at most one decimal point
        /// after them: "12", "12.5" and "12." pass, while ".5" and "1.2.3" fail. The new characters
        /// are inserted at the caret to test the text they would produce, and setting Handled to
        /// true blocks the input.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[0-9]+[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        /// <summary>
        /// Stays true from the first text change until the tick finishes, so further changes during
        /// that second do not restart the timer.
        /// </summary>
        private bool VoucherNumberInterpretationIsProcessing = false;
        private void KBMode_Click(object sender, RoutedEventArgs e)
        {

            PunchcardNumberKeyboardModeSwipeWindow keyboardModeSwipeWindow = new PunchcardNumberKeyboardModeSwipeWindow();
            keyboardModeSwipeWindow.Owner = Application.Current.MainWindow;
            keyboardModeSwipeWindow.DataContext = keyboardModeSwipeWindow;
            keyboardModeSwipeWindow.ShowDialog();
            // Any result other than Ok leaves the field unchanged.
            if (keyboardModeSwipeWindow.Result == CardSwipeDialogResult.Ok)
            {
                string punchcardNumber = keyboardModeSwipeWindow.VoucherNumber;
                try
                {
                    if (!String.IsNullOrWhiteSpace(punchcardNumber))
                    {
                        // Setting the text fires PunchcardNo_TextChanged, so this number also goes
                        // through the timer's swipe interpretation.
                        this.PunchcardNo.Text = punchcardNumber;
                        CBSpecifyPunchcardNo.Text = "Specified";
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Runs once per read. The timer is stopped first so it does not tick again, then the field
        /// text is treated as swipe data. A nonblank extracted number replaces the text; a blank
        /// one leaves the typed text as it was.
        /// </summary>
        void VoucherReadTimer_Tick(object sender, EventArgs e)
        {
            VoucherReadTimer.Stop();
            var giftCard = new CardData()
            {
                GiftCardSwipeStringNumber = this.PunchcardNo.Text
            };
            giftCard.InterpretMagtekKeyboardSwipeDataForGiftCards();
            var punchcardNumber = giftCard.GiftCardNumber;
            if (!String.IsNullOrWhiteSpace(punchcardNumber))
            {
                // This assignment raises TextChanged while the flag is still true, so it does not
                // start another read; the flag is cleared only after it.
                this.PunchcardNo.Text = punchcardNumber;
            }
            VoucherNumberInterpretationIsProcessing = false;
        }

        private void PunchcardNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (VoucherNumberInterpretationIsProcessing == false)
            {
                VoucherNumberInterpretationIsProcessing = true;
                VoucherReadTimer.Interval = new System.TimeSpan(0,0,1);
                VoucherReadTimer.Start();
            }
        }
    }
  
}
