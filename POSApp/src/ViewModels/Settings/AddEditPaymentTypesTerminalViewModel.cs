/*
 * Backs the dialog that adds or edits a payment type for the current terminal. When a
 * PaymentTypesSectionlist is given, the constructor copies it into bindable properties. It then
 * requests the club's payment identifiers, and once they arrive the entry matching the record is
 * preselected. Save requires a chosen identifier and sends the record, taking club and terminal
 * from ApplicationData. On success it copies the server's saved record back into the properties,
 * invokes the caller's refresh handler and closes the dialog. An Unauthorized response from either
 * request logs the user out.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Input;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Commands;
using RestSharp;
using Newtonsoft.Json;
using POSApp.Common;
using System.Windows;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddEditPaymentTypesTerminalViewModel))]
    public class AddEditPaymentTypesTerminalViewModel : ViewModelBase
    {
        /// <summary>
        /// Window that is closed after a successful save.
        /// </summary>
        AddEditPaymentTypesTerminal addEditPaymentTypesTerminal;
        private bool isVisibility;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Save Command
        /// </summary>
        public ICommand SaveCommand { get; set; }
        /// <summary>
        /// Load Icon Dialog By Create Command
        /// </summary>
        public ICommand OpenIconDialogByCreateCommand { get; set; }

        /// <summary>
        /// Callback from the opener, invoked after a successful save; the dialog closes only when
        /// this is set.
        /// </summary>
        public System.EventHandler refreshPaymentTypesListEvent { get; set; }

        /// <summary>
        /// A null paymentTypeSectionlist means add mode and leaves the fields at their defaults.
        /// GetIdentifiers runs after the fields are copied because its callback uses Identifier and
        /// CustomPaymentTypeId to preselect the matching entry.
        /// </summary>
        public AddEditPaymentTypesTerminalViewModel(PaymentTypesSectionlist paymentTypeSectionlist, EventHandler RefreshPaymentTypeListEvent, AddEditPaymentTypesTerminal addEditPaymentTypesTerminal)
        {
            this.addEditPaymentTypesTerminal = addEditPaymentTypesTerminal;

            if (RefreshPaymentTypeListEvent != null)
            {
                this.refreshPaymentTypesListEvent = RefreshPaymentTypeListEvent;
            }

            if (paymentTypeSectionlist != null)
            {
                this.ID = paymentTypeSectionlist.Id;
                this.Identifier = paymentTypeSectionlist.Identifier;
                this.Title = paymentTypeSectionlist.Title;
                this.DisplayOrder = Convert.ToString(paymentTypeSectionlist.DisplayOrder);
                this.Data = paymentTypeSectionlist.Data;
                this.TerminalLocationId = paymentTypeSectionlist.TerminalLocationId;
                this.TerminalId = paymentTypeSectionlist.TerminalId;
                this.CustomPaymentTypeId = paymentTypeSectionlist.CustomPaymentTypeId;
            }

            GetIdentifiers();
            SaveCommand = new DelegateCommand(Save);
        }

        public bool IsVisibility
        {
            get { return this.isVisibility; }
            set
            {
                this.isVisibility = value;
                this.RaisePropertyChanged("isVisibility");
            }
        }
        #region VIP UI Properties
        /// <summary>
        /// Zero for a new record; after a successful save it takes the Id the server returns.
        /// </summary>
        long _id;
        public long ID
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged("ID");
            }
        }
        string _identifier;
        public string Identifier
        {
            get { return _identifier; }
            set
            {
                _identifier = value;
                RaisePropertyChanged("Identifier");
            }
        }
        string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        string _displayOrder;
        public string DisplayOrder
        {
            get { return _displayOrder; }
            set
            {
                _displayOrder = value;
                RaisePropertyChanged("DisplayOrder");
            }
        }
        private int? _terminalLocationId;
        public int? TerminalLocationId
        {
            get { return _terminalLocationId; }
            set
            {
                _terminalLocationId = value;
                RaisePropertyChanged("TerminalLocationId");
            }
        }
        private int? _terminalId;
        public int? TerminalId
        {
            get { return _terminalId; }
            set
            {
                _terminalId = value;
                RaisePropertyChanged("TerminalId");
            }
        }
        /// <summary>
        /// Filled by GetIdentifiers; Save only proceeds when SelectedIdentifier holds one of these
        /// entries.
        /// </summary>
        ObservableCollection<Identifiers> _identifiers;
        public ObservableCollection<Identifiers> Identifiers
        {
            get { return _identifiers; }
            set
            {
                _identifiers = value;
                RaisePropertyChanged("Identifiers");
            }
        }
        long? _customPaymentTypeId;
        public long? CustomPaymentTypeId
        {
            get { return _customPaymentTypeId; }
            set
            {
                _customPaymentTypeId = value;
                RaisePropertyChanged("CustomPaymentTypeId");
            }
        }
        /// <summary>
        /// Save sends this entry's Identifier and CustomPaymentTypeId rather than the Identifier
        /// and CustomPaymentTypeId properties.
        /// </summary>
        Identifiers _selectedIdentifier;
        public Identifiers SelectedIdentifier
        {
            get { return _selectedIdentifier; }
            set
            {
                _selectedIdentifier = value;
                RaisePropertyChanged("SelectedIdentifier");
            }
        }
        bool _isIdentifier;


        string _data;
        public string Data
        {
            get { return this._data; }
            set
            {
                this._data = value;
                this.RaisePropertyChanged("Data");
            }
        }
        #endregion

        #region Save
        /// <summary>
        /// A null, empty or whitespace Title is replaced by the selected entry's DefaultTitle; for
        /// example, a Title of two spaces sends DefaultTitle. DisplayOrder is sent as the string
        /// held in the property.
        /// </summary>
        private void Save()
        {
            // A missing selection, or one whose Identifier text is empty, stops the save before
            // any request is made.
            if (SelectedIdentifier == null || string.IsNullOrEmpty(SelectedIdentifier.Identifier))
            {
                AlertManager.ShowAlert("Please select the Identifier");
                return;
            }
            // Club and terminal come from application state, not from the edited record.
            POSDataAccess.UpdatePaymentTypes(new
            {                    
                Id = ID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Identifier = SelectedIdentifier.Identifier,
                Title = string.IsNullOrEmpty(Title) || string.IsNullOrWhiteSpace(Title)? SelectedIdentifier.DefaultTitle:Title,
                DisplayOrder,
                TerminalLocationId = ApplicationData.Instance.TerminalLocationId,
                TerminalId = ApplicationData.Instance.TerminalId,
                CustomPaymentTypeId = SelectedIdentifier.CustomPaymentTypeId                
            }, new Action<IRestResponse>((xx) =>
            {
                // A 401 from the save logs the user out; statuses other than 401 and 200 produce
                // no alert.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    ClubPaymentTypesSectionObj ObjClubpPaymenttypes = JsonConvert.DeserializeObject<ClubPaymentTypesSectionObj>(xx.Content);
                    // A Status of 1 means success. The returned record then overwrites the form,
                    // so a newly added type picks up its server Id and stored values.
                    if (ObjClubpPaymenttypes.Status == 1)
                    {
                        ID = ObjClubpPaymenttypes.Record.PaymentTypeSectionObject.Id;
                        Identifier = ObjClubpPaymenttypes.Record.PaymentTypeSectionObject.Identifier;
                        Title = ObjClubpPaymenttypes.Record.PaymentTypeSectionObject.Title;
                        DisplayOrder = Convert.ToString(ObjClubpPaymenttypes.Record.PaymentTypeSectionObject.DisplayOrder);
                        TerminalLocationId = ObjClubpPaymenttypes.Record.PaymentTypeSectionObject.TerminalLocationId;
                        TerminalId = ObjClubpPaymenttypes.Record.PaymentTypeSectionObject.TerminalId;
                        CustomPaymentTypeId = ObjClubpPaymenttypes.Record.PaymentTypeSectionObject.CustomPaymentTypeId;
                        // Closing happens only inside this check, so without a refresh handler the
                        // dialog stays open after saving. The handler runs on the callback's
                        // thread, while Close is sent to the dispatcher because the window belongs
                        // to the UI thread.
                        if (refreshPaymentTypesListEvent != null)
                        {
                            refreshPaymentTypesListEvent(null, null);

                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.addEditPaymentTypesTerminal.Close();
                            }));
                        }
                    }
                    else
                    {
                        AlertManager.ShowAlert(ObjClubpPaymenttypes.Message);
                    }
                }
            }));
        }

        #endregion

        #region Common Methods

        //Load Identifires
        private void GetIdentifiers()
        {
            // Requests the club's identifiers. The list and any preselection are set only when the
            // response is 200 and the body's Status is 1.
            POSDataAccess.GetPaymentIdentifiersLst(ApplicationData.Instance.SelectedCourse.Club.ClubId, new Action<IRestResponse>((xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {

                    IdentifierResponse response = JsonConvert.DeserializeObject<IdentifierResponse>(xx.Content);
                    if (response.Status == 1)
                    {
                        Identifiers = new ObservableCollection<Identifiers>(response.Record);
                        // In add mode Identifier is empty, so no entry is preselected.
                        if (!string.IsNullOrEmpty(Identifier))
                        {
                            // An entry matches when its CustomPaymentTypeId equals the record's,
                            // with two nulls counting as equal, and its Identifier equals the
                            // record's ignoring case. For example, a stored "abc" with a null id
                            // selects the list entry "ABC" with a null id. No match leaves
                            // SelectedIdentifier null, which Save then rejects.
                            SelectedIdentifier = Identifiers.Where(x => ((x.CustomPaymentTypeId ?? (long?)null) == CustomPaymentTypeId) && x.Identifier.ToLower() == Identifier.ToLower()).FirstOrDefault();

                        }
                    }
                }
            }));

        }

        #endregion
    }
}
