/*
 * Looks up a voucher from a number the user types, through CheckGiftVoucherNoCommand, or from a
 * card swiped on the reader wrapped by MTSCRAHandler. The swipe path parses the card number out of
 * the track data, stores it in CheckGiftVoucherNo and then runs the same lookup as the command.
 * The lookup sends the number with the selected course's club id. In the REST callback it picks
 * one record from the response and, on the UI thread, opens a ViewCreditVoucherPopup for it or
 * shows a not-found alert. An unauthorized response logs the user out before anything else is
 * checked.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Report;
using POSApp.Data.Repository;
using POSApp.Handler;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    [Export(typeof(CheckGiftVoucherBalenceViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CheckGiftVoucherBalenceViewModel : ViewModelBase
    {
        #region Properties 
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand CheckGiftVoucherNoCommand { get; set; }
        private Voucher _voucher;
        private string checkGiftVoucherNo;
        /// <summary>
        /// Zero means no voucher is preselected, which switches the lookup to matching by
        /// VoucherNumber instead of Id.
        /// </summary>
        private long checkGiftVoucherId = 0;
        public MTSCRAHandler MTSCRAHandlerCheckBal { get; set; }

        public Voucher Voucher
        {
            get => _voucher;
            set
            {
                _voucher = value;
                RaisePropertyChanged(nameof(Voucher));
            }
        }
        public string CheckGiftVoucherNo
        {
            get => checkGiftVoucherNo;
            set
            {
                checkGiftVoucherNo = value;
                RaisePropertyChanged(nameof(CheckGiftVoucherNo));
            }
        }
        public long CheckGiftVoucherId
        {
            get => checkGiftVoucherId;
            set
            {
                checkGiftVoucherId = value;
                RaisePropertyChanged(nameof(CheckGiftVoucherId));
            }
        }
        private bool _IsBusy;
        public bool IsBusy
        {
            get => _IsBusy;
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        #endregion

        [ImportingConstructor]
        public CheckGiftVoucherBalenceViewModel()
        {
            InitCommand();
            // The commands are built first; then a new reader handler is created and
            // VoucherSwipeDetected is attached before InitiateCardSwipe is called, so a swipe
            // reported after that call reaches VoucherSwipeDetected.
            MTSCRAHandlerCheckBal = new MTSCRAHandler();
            this.MTSCRAHandlerCheckBal.CardSwipeDetectedEventHandler += new MTSCRAHandler.CardSwipeEventHandler(this.VoucherSwipeDetected);
            this.MTSCRAHandlerCheckBal.InitiateCardSwipe(true);
        }

        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoad);
            CheckGiftVoucherNoCommand = new DelegateCommand(CheckGiftVoucherBalence);
        }

        private void ViewLoad()
        {
            // Replaces any voucher from an earlier lookup with an empty one each time the view
            // loads.
            Voucher = new Voucher();
        }

        private void CheckGiftVoucherBalence()
        {
            POSDataAccess.GetSearchCreditVoucherListData(new { CheckGiftVoucherNo, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId },
                   delegate (IRestResponse xx)
                   {
                       // This check comes first and returns, so a 401 never reaches the OK or
                       // error branches.
                       if (xx.StatusCode == HttpStatusCode.Unauthorized)
                       {
                           this.LogoutonUnAuthorizedAccess();
                           return;
                       }

                       if (xx.StatusCode == HttpStatusCode.OK)
                       {
                           // The response is deserialized on the callback's thread; only the
                           // property updates and the dialog go through the UI dispatcher, since
                           // WPF windows and bound properties must be touched there.
                           var res = JsonConvert.DeserializeObject<Data.DataModels.Report.CreditVoucherResponseBody>(xx.Content);
                           Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                           {
                               IsBusy = false;
                               // Only the record whose Id equals CheckGiftVoucherId is shown, or,
                               // with no voucher picked, the one with the typed or swiped number. If
                               // no record matches, or the list is empty, an alert is shown
                               // instead of the popup.
                               Voucher = res.Record.Where(x => CheckGiftVoucherId == 0 ? x.VoucherNumber == CheckGiftVoucherNo : x.Id == CheckGiftVoucherId).FirstOrDefault();
                               if (Voucher != null)
                               {
                                   var dialog = new DialogWindows.ViewCreditVoucherPopup(Voucher);
                                   dialog.Owner = Application.Current.MainWindow;
                                   // ShowDialog blocks this dispatcher callback until the popup is
                                   // closed.
                                   dialog.ShowDialog();
                               }
                               else
                               {

                                   AlertManager.ShowAlert("Voucher Not found");
                               }
                           }));
                       }
                       else
                       {
                           // Any status other than 401 or 200, including a failed connection, ends
                           // here with a generic message.
                           MessageBox.Show("Something went wrong");
                       }
                   }
               );
        }

        private void VoucherSwipeDetected(object sender, SwipeEventHandlerArguments e)
        {
            SwipeCardData scd = sender as SwipeCardData;

            // If neither track check passes, cardNumber stays empty and the swipe is ignored.
            string cardNumber = "";

            //Check for HID swipe and use Track2 for Card information
            if (scd.IsHIDSwipeUsable())
            {
                // Track 2 data such as ';1234567890=2512...' is cut at '=', leaving ';1234567890';
                // the leading spaces and the ';' are then removed to give '1234567890'.
                cardNumber = scd.Track2.Split('=')[0];
                cardNumber = cardNumber.TrimStart();
                cardNumber = cardNumber.Replace(";", "");
            }
            //Check for HID swipe and use Track1 (Masked) for Card information
            else if (scd.IsHIDSwipeUsableMasked())
            {
                // Track 1 data such as '%B1234567890^NAME^...' is cut at '^' and the '%B' prefix
                // is removed, giving '1234567890'.
                cardNumber = scd.Track1Masked.Split('^')[0];
                cardNumber = cardNumber.TrimStart();
                cardNumber = cardNumber.Replace("%B", "");
            }

            if (cardNumber != "")
            {
                var VoucherNo = cardNumber;
                CheckGiftVoucherNo = VoucherNo;
                // CheckGiftVoucherNo is set first because the lookup reads it when building the
                // request.
                CheckGiftVoucherBalence();
            }
        }
    }
}
