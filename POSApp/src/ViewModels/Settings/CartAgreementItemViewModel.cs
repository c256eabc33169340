/*
 * Shows a single cart agreement (waiver) record: the view's loaded command requests it from the
 * server for the selected club and the participant, reservation and customer ids given at
 * construction. The result is turned into a title, an agreement text and a signature image. A 401
 * logs the user out, and any other non-200 status shows a generic alert. The busy flag is set
 * before the request and cleared on every path. Work that touches the UI is queued onto the
 * application dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Views.Settings;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System;
using System.ComponentModel;
using RestSharp;
using System.Net;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(CartAgreementItemViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CartAgreementItemViewModel : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// The view is kept so the response handler can pass the signature data to it for drawing
        /// as an image.
        /// </summary>
        public CartAgreementItemView cartAgreementItemView;
        private bool isBusy;
        public ICommand ViewLoadedCommand { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// These ids are the query keys for LoadCartWaiver. They are stored through the base
        /// class's GetPropertyValue/SetPropertyValue under their own names, not in backing fields.
        /// </summary>
        public long reservationParticipantId
        {
            get { return GetPropertyValue<long>("reservationParticipantId"); }
            set { SetPropertyValue(value, "reservationParticipantId"); }
        }

        public long? reservationId
        {
            get { return GetPropertyValue<long?>("reservationId"); }
            set { SetPropertyValue(value, "reservationId"); }
        }

        public long? selectedCustomerId
        {
            get { return GetPropertyValue<long?>("selectedCustomerId"); }
            set { SetPropertyValue(value, "selectedCustomerId"); }
        }

        private string displayTitleString;
        public string DisplayTitleString
        {
            get { return displayTitleString; }
            set
            {
                displayTitleString = value;
                RaisePropertyChanged("DisplayTitleString");
            }
        }

        private string cartAgreement;
        public string CartAgreement
        {
            get { return cartAgreement; }
            set
            {
                cartAgreement = value;
                RaisePropertyChanged("CartAgreement");
            }
        }

        /// <summary>
        /// The ids are set before the command is created, so a load started by the view's loaded
        /// event already sees them.
        /// </summary>
        public CartAgreementItemViewModel(IEventAggregator eventAggregator, CartAgreementItemView cartAgreementItemView, long reservationParticipantId, long? reservationId, long? selectedCustomerId)
        {
            EventAggregator = eventAggregator;
            this.cartAgreementItemView = cartAgreementItemView;
            this.reservationParticipantId = reservationParticipantId;
            this.reservationId = reservationId;
            this.selectedCustomerId = selectedCustomerId;
            ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(LoadCartAgreementItem);
        }

        public void LoadCartAgreementItem()
        {
            // Stays true until one of the status branches below clears it.
            IsBusy = true;

            POSDataAccess.LoadCartWaiver(ApplicationData.Instance.SelectedCourse.Club.ClubId, reservationParticipantId,reservationId, selectedCustomerId, (xx =>
            {
                // On an unauthorized response the session is ended and none of the body is read.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Deserializing and setting the bound properties run through the dispatcher
                    // because the response callback may arrive off the UI thread.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {

                        CartAgreementReportDetailsResponseBody response = JsonConvert.DeserializeObject<CartAgreementReportDetailsResponseBody>(xx.Content);

                        // A non-1 status or a null Record goes to the else branch and shows the
                        // server's Message instead.
                        if (response.Status == 1 && response.Record != null)
                        {
                            // A successful status with an empty Record list leaves record null
                            // here, in which case nothing is shown.
                            CartAgreementSignature record = response.Record.FirstOrDefault();
                            if (record == null)
                            {
                                return;
                            }

                            // For example, Id 12, ReservationId 345, FirstName "First" and
                            // LastName "Last" give "12 | 345 | First Last".
                            DisplayTitleString = record.Id.ToString() + " | " + record.ReservationId.ToString() + " | " + record.FirstName + " " + record.LastName;

                            CartAgreement = record.CartAgreement;

                            //Image Conversion
                            cartAgreementItemView.ConvertSignatureToImage(record.signature);
                        }
                        else
                        {
                            MessageBox.Show(response.Message);
                        }
                    }));
                    // This runs right after the UI work is queued, so IsBusy can become false
                    // before the dispatched block has filled the fields.
                    IsBusy = false;
                }
                else
                {
                    // Busy is cleared first. The alert is then queued to the UI thread.
                    IsBusy = false;
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        RadWindow.Alert("Something went wrong");
                    }));
                }
            }));
        }

    }
}
