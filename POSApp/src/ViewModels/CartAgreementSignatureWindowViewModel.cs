/*
 * Drives the window where a cart waiver is shown and signed for one reservation participant. On
 * creation the view model asks the server for an existing waiver and fills the window's text box
 * and ink. If a record exists the window is titled for editing; otherwise it is titled for adding
 * and filled with the receipt text from settings. CompleteCommand runs OnAgreementComplete, which
 * reads the text and signature back from the window, checks both, and sends them in one request.
 * On a reply with Status 1 it sets IsSuccess and closes the window. Server replies come back
 * through callbacks, and control updates are queued on the WPF dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.ApplicationModules;
using POSApp.ApplicationModules.Logging;
using POSApp.Common;
using POSApp.DialogWindows;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
namespace POSApp.ViewModels
{
    /// <summary>
    /// NonShared makes MEF create a new instance for each import, so each window gets its own
    /// state.
    /// </summary>
    [Export(typeof(CartAgreementSignatureWindowViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CartAgreementSignatureWindowViewModel : ViewModelBase
    {

        /// <summary>
        /// The view model reads and writes this window's controls directly (text box, ink
        /// conversion, Close), so it must hold the live window before the waiver load replies.
        /// </summary>
        public CartAgreementSignatureWindow cartAgreementSignatureWindow = null;
        public bool _IsSaveEnable;
        private bool isBusy;

        /// <summary>
        /// Stays false unless a save returns a Record with Status 1. It is set just before the
        /// window closes.
        /// </summary>
        public bool _IsSuccess;
        private string titleString;

        public ICommand CompleteCommand { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }


        public bool IsSaveEnable
        {
            get
            {
                return _IsSaveEnable;
            }

            set
            {
                _IsSaveEnable = value;
                this.RaisePropertyChanged(() => IsSaveEnable);
            }
        }

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }

            set
            {
                isBusy = value;
                this.RaisePropertyChanged(() => IsBusy);
            }
        }

        public bool IsSuccess
        {
            get
            {
                return _IsSuccess;
            }

            set
            {
                _IsSuccess = value;
                this.RaisePropertyChanged(() => IsSuccess);
            }
        }

        public string TitleString
        {
            get
            {
                return titleString;
            }

            set
            {
                titleString = value;
                this.RaisePropertyChanged(() => TitleString);
            }
        }

        public long ReservationParticipantId
        {
            get
            {
                return GetPropertyValue<long>();
            }
            set
            {
                SetPropertyValue<long>(value);
            }
        }

        public long? ReservationId
        {
            get
            {
                return GetPropertyValue<long?>();
            }
            set
            {
                SetPropertyValue<long?>(value);
            }
        }

        public long? CustomerId
        {
            get
            {
                return GetPropertyValue<long?>();
            }
            set
            {
                SetPropertyValue<long?>(value);
            }
        }

        /// <summary>
        /// The waiver request is started here, so the window passed in must already expose
        /// cartAgreementTextBox, because the reply writes to it.
        /// </summary>
        public CartAgreementSignatureWindowViewModel(IEventAggregator eventAggregator,CartAgreementSignatureWindow cartAgreementSignatureWindow, long reservationParticipantId, long? BookingId,long? customerId)
        {
            IsSaveEnable = true;
            EventAggregator = eventAggregator;
            this.cartAgreementSignatureWindow = cartAgreementSignatureWindow;
            this.CustomerId = customerId;
            this.ReservationId = BookingId;
            this.ReservationParticipantId = reservationParticipantId;
            LoadCartWaiver(ReservationParticipantId, BookingId, customerId);
            CompleteCommand = new DelegateCommand(OnAgreementComplete);
        }

        /// <summary>
        /// The club id comes from the current application state, not from the arguments, so
        /// SelectedCourse and its Club must be set. Only the first returned record is used.
        /// </summary>
        public void LoadCartWaiver(long reservationParticipantId,long? reservationId,long? customerId)
        {
            IsBusy = true;
            POSDataAccess.LoadCartWaiver(ApplicationData.Instance.SelectedCourse.Club.ClubId, reservationParticipantId, reservationId, customerId, (dataResponse) =>
              {
                  if (dataResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                  {
                      this.LogoutonUnAuthorizedAccess();
                      this.IsBusy = false;
                      return;
                  }

                  if (dataResponse.StatusCode == System.Net.HttpStatusCode.OK)
                  {
                      // Deserializing and every control update are queued on the dispatcher
                      // because they touch the window.
                      Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                      {
                          CartAgreementReportDetailsResponseBody response =
                          JsonConvert.DeserializeObject<CartAgreementReportDetailsResponseBody>(dataResponse.Content);
                          // A Status other than 1, or a null Record list, shows the server's
                          // message and leaves the title unset.
                          if (response.Status == 1 && response.Record != null)
                          {
                              CartAgreementSignature agreementSignature = response.Record.FirstOrDefault();
                              // An empty Record list gives null here and falls into add mode.
                              if (agreementSignature != null && agreementSignature != default(CartAgreementSignature))
                              {
                                  TitleString = "EDIT CART WAIVER SIGNATURE";
                                  cartAgreementSignatureWindow.cartAgreementTextBox.Text = agreementSignature.CartAgreement;
                                  cartAgreementSignatureWindow.ConvertStringToInk(agreementSignature.signature);
                              }
                              else
                              {
                                  TitleString = "ADD CART WAIVER SIGNATURE";
                                  string cartAgreementReceiptText = "";
                                  // A null or empty receipt-text setting leaves the box empty,
                                  // which OnAgreementComplete later rejects.
                                  if (!string.IsNullOrEmpty(ApplicationData.Instance.Settings.PrintCartAgreementReceiptText))
                                  {
                                      cartAgreementReceiptText = ApplicationData.Instance.Settings.PrintCartAgreementReceiptText.ToString();
                                  }
                                  cartAgreementSignatureWindow.cartAgreementTextBox.Text = cartAgreementReceiptText;
                              }
                          }
                          else
                          {
                              MessageBox.Show(response.Message);
                          }
                      }));
                      // IsBusy is cleared right after the UI work is queued, so it can turn false
                      // before the text and ink are filled in.
                      IsBusy = false;
                      return;
                  }

                  // Any status other than 401 and 200 ends here with a generic alert.
                  IsBusy = false;
                  Application.Current.Dispatcher.BeginInvoke((Action)(() => {
                      RadWindow.Alert("Something went wrong");
                  }));

              });
        }

        /// <summary>
        /// The same request is sent whether the window opened in add or edit mode. The text is
        /// whatever is in the box at that moment, so edits made in the window are saved.
        /// </summary>
        public void OnAgreementComplete()
        {
            
            string cartAgreementText = "";
            string Signature = "";
            string SignatureType = "";

            cartAgreementText = cartAgreementSignatureWindow.cartAgreementTextBox.Text;
            Signature = cartAgreementSignatureWindow.AgreementSignature();
            // A fixed value that is logged and sent with every save; it is not read from the
            // window.
            SignatureType = "Microsoft.Toolkit.Wpf.UI.Controls.InkCanvas";

            // In add mode the box is filled from the PrintCartAgreementReceiptText setting, so the
            // message points there. The check applies in edit mode too.
            if (string.IsNullOrWhiteSpace(cartAgreementText))
            {
                MessageBox.Show("Need to set Print Cart Agreement Receipt settings!", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // A null, empty or whitespace result from AgreementSignature counts as no signature,
            // and nothing is sent.
            if (string.IsNullOrWhiteSpace(Signature))
            {
                MessageBox.Show("Signature required!", ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            ApplicationLogger.Info("AddSignatureForAgreement SignatureType : " + SignatureType);

            // CustomerId and ReservationId can be null here, as passed to the constructor.
            // CourseId comes from the selected course, not from the constructor.
            var requestParameters = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                CustomerId = this.CustomerId,
                ReservationId = this.ReservationId,
                ReservationParticipantId = this.ReservationParticipantId,
                CartAgreement = cartAgreementText,
                Signature = Signature,
                SignatureType = SignatureType
            };

            // IsSaveEnable is turned off while the request is in flight, so the command stays
            // disabled until a reply arrives.
            IsBusy = true;
            IsSaveEnable = false;

            
            POSDataAccess.AddEditSignatureForAgreement(requestParameters, (dataResponse) =>
              {
                  // Queued for every reply, whatever its status, so the busy state is always
                  // cleared on the UI thread.
                  Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                  {
                      IsBusy = false;
                  }));

                  if (dataResponse.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                  {
                      this.LogoutonUnAuthorizedAccess();
                      this.IsBusy = false;
                      return;
                  }

                  if (dataResponse.StatusCode == System.Net.HttpStatusCode.OK)
                  {
                      CartAgreementSignatureResponce response =
                      JsonConvert.DeserializeObject<CartAgreementSignatureResponce>(dataResponse.Content);

                      // Save is enabled again for any 200 reply. If Status is not 1, the window
                      // stays open for another try.
                      IsSaveEnable = true;

                      if (response.Record != null)
                      {
                          try
                          {
                              Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                              {
                                  // Only Status 1 closes the window. IsSuccess is set before
                                  // Close, so it is already true while the window is closing.
                                  if (response.Status == 1)
                                  {
                                      AlertManager.ShowAlert("Signature saved successfully!", duration: 2000);
                                      IsSuccess = true;
                                      cartAgreementSignatureWindow.Close();
                                  }
                              }));
                          }
                          catch (Exception ex)
                          {
                              MessageBox.Show(ex.ToString());
                          }
                      }
                      IsBusy = false;
                  }
                  else
                  {
                      Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                      {
                          IsBusy = false;
                      }));
                      
                      // 200 and 401 replies are handled above; every other status goes to the
                      // shared error-message handler.
                      this.HandleUnprocessableResponseErrorMessage();
                  }

              });
        }


    }
}
