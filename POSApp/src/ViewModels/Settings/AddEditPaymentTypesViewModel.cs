/*
 * Backs the dialog that adds or edits a club payment type. The constructor copies an existing
 * section, if one is given, into bindable properties, then loads the club's identifier list
 * asynchronously and preselects the matching entry. Save checks the selection and posts the values
 * for the selected course's club. When the reply has Status 1, Save writes the returned record
 * back into the properties, raises the refresh handler and closes the dialog. Both server
 * callbacks log out on HTTP 401 and otherwise act only on HTTP 200.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;


namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddEditPaymentTypesViewModel))]
    public class AddEditPaymentTypesViewModel : ViewModelBase
    {
        #region [Properties]

        /// <summary>
        /// Dialog window that a successful save closes; it is passed into the constructor and kept
        /// for the life of the view model.
        /// </summary>
        AddEditPaymentTypes addEditPaymentTypes = null;
        private bool isVisibility = false;
        public bool IsVisibility
        {
            get { return isVisibility; }
            set { isVisibility = value; RaisePropertyChanged("IsVisibility"); }
        }
        private long _id;

        public long ID
        {
            get { return _id; }
            set { _id = value; RaisePropertyChanged("ID"); }
        }

        /// <summary>
        /// Used together with Identifier to find the entry to preselect; because nullable equality
        /// is lifted, a null value only matches entries whose CustomPaymentTypeId is also null.
        /// </summary>
        private long? _customPaymentTypeId;

        public long? CustomPaymentTypeId
        {
            get { return _customPaymentTypeId; }
            set { _customPaymentTypeId = value; RaisePropertyChanged("CustomPaymentTypeId"); }
        }

        private string _identifier;

        public string Identifier
        {
            get { return _identifier; }
            set { _identifier = value; RaisePropertyChanged("Identifier"); }
        }

        private string _title;

        public string Title
        {
            get { return _title; }
            set { _title = value; RaisePropertyChanged("Title"); }
        }

        /// <summary>
        /// Kept as text for binding: the constructor and the success path of Save fill it with
        /// Convert.ToString, so 3 becomes "3", and Save sends the string as it is.
        /// </summary>
        private string _displayOrder;

        public string DisplayOrder
        {
            get { return _displayOrder; }
            set { _displayOrder = value; RaisePropertyChanged("DisplayOrder"); }
        }

        private ObservableCollection<Identifiers> _identifiers;

        public ObservableCollection<Identifiers> Identifiers
        {
            get { return _identifiers; }
            set { _identifiers = value; RaisePropertyChanged("Identifiers"); }
        }

        /// <summary>
        /// Stays null until GetIdentifiers finds a match or the user picks an entry; while it is
        /// null or has an empty Identifier, Save only shows an alert.
        /// </summary>
        private Identifiers _selectedIdentifier;

        public Identifiers SelectedIdentifier
        {
            get { return _selectedIdentifier; }
            set { _selectedIdentifier = value; RaisePropertyChanged("SelectedIdentifier"); }
        }
        private bool _isIdentifier;
        private string _data;

        public string Data
        {
            get { return _data; }
            set { _data = value; RaisePropertyChanged("Data"); }
        }

        #endregion

        #region [Command]
        public ICommand SaveCommand { get; set; }
        public ICommand OpenIconDialogByCreateCommand { get; set; }
        #endregion

        /// <summary>
        /// Optional. When it is null, a successful save still updates the properties but neither
        /// notifies the list nor closes the dialog.
        /// </summary>
        public EventHandler refreshPaymentTypesListEvent { get; set; }
        public AddEditPaymentTypesViewModel(PaymentTypesSectionlist paymentTypeSectionlist, EventHandler RefreshPaymentTypeListEvent, AddEditPaymentTypes addEditPaymentTypes)
        {
            this.addEditPaymentTypes = addEditPaymentTypes;
            if (RefreshPaymentTypeListEvent != null)
            {
                refreshPaymentTypesListEvent = RefreshPaymentTypeListEvent;
            }
            // A null section means a new entry: the fields keep their defaults, ID stays 0, and no
            // identifier is preselected because Identifier is empty.
            if (paymentTypeSectionlist != null)
            {
                ID = paymentTypeSectionlist.Id;
                Identifier = paymentTypeSectionlist.Identifier;
                Title = paymentTypeSectionlist.Title;
                DisplayOrder = Convert.ToString(paymentTypeSectionlist.DisplayOrder);
                Data = paymentTypeSectionlist.Data;
                CustomPaymentTypeId = paymentTypeSectionlist.CustomPaymentTypeId;
            }
            // Runs after the fields are copied so that its callback can match on Identifier and
            // CustomPaymentTypeId; the list then arrives later through that callback.
            GetIdentifiers();
            SaveCommand = new DelegateCommand(Save);
        }

        #region [Methods]

        /// <summary>
        /// method to save/upadte payment identifier
        /// </summary>
        private void Save()
        {
            if (SelectedIdentifier == null || string.IsNullOrEmpty(SelectedIdentifier.Identifier))
            {
                AlertManager.ShowAlert("Please select the Identifier", null);
                return;
            }
            // The request takes the identifier and CustomPaymentTypeId from SelectedIdentifier,
            // not from the properties. A Title that is null, empty or whitespace only, such as "
            // ", is replaced by the selected entry's DefaultTitle.
            POSDataAccess.UpdatePaymentTypes(new
            {
                Id = ID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Identifier = SelectedIdentifier.Identifier,
                Title = string.IsNullOrEmpty(Title) || string.IsNullOrWhiteSpace(Title) ? SelectedIdentifier.DefaultTitle : Title,
                DisplayOrder,
                CustomPaymentTypeId = SelectedIdentifier.CustomPaymentTypeId
            },
            (xx) =>
            {
                // A 401 ends the session. Status codes other than 401 and 200 are dropped with no
                // alert and leave the dialog open.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<ClubPaymentTypesSectionObj>(xx.Content);
                    // Status 1 is treated as success; any other value shows the server's message
                    // and keeps the dialog and its values.
                    if (response.Status == 1)
                    {
                        // The saved record is copied back so that the properties, and a later save
                        // from this form, use the Id and values the server returned.
                        ID = response.Record.PaymentTypeSectionObject.Id;
                        Identifier = response.Record.PaymentTypeSectionObject.Identifier;
                        Title = response.Record.PaymentTypeSectionObject.Title;
                        DisplayOrder = Convert.ToString(response.Record.PaymentTypeSectionObject.DisplayOrder);
                        CustomPaymentTypeId = response.Record.PaymentTypeSectionObject.CustomPaymentTypeId;
                        if (refreshPaymentTypesListEvent != null)
                        {
                            refreshPaymentTypesListEvent(null, null);
                            // Close is queued on the application dispatcher so that the window is
                            // closed on its UI thread, whichever thread runs this callback.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                addEditPaymentTypes.Close();
                            }));
                        }
                    }
                    else
                    {
                        AlertManager.ShowAlert(response.Message);
                    }
                }
            });
        }

        private void GetIdentifiers()
        {
            POSDataAccess.GetPaymentIdentifiersLst(ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<IdentifierResponse>(xx.Content);
                    if (response.Status == 1)
                    {
                        // Replaces the whole collection, so bindings see one change to Identifiers
                        // rather than one per item.
                        Identifiers = new ObservableCollection<Identifiers>(response.Record);
                        if (!string.IsNullOrEmpty(Identifier))
                        {
                            // Matching ignores case, so a stored "Cash" selects an entry "CASH"
                            // with the same CustomPaymentTypeId. If nothing matches,
                            // FirstOrDefault leaves the selection null and Save will ask for one.
                            SelectedIdentifier = Identifiers.Where(x => x.CustomPaymentTypeId == CustomPaymentTypeId && x.Identifier.ToLower() == Identifier.ToLower()).FirstOrDefault();
                        }
                    }
                }
            });
        }
        #endregion
        #region [EVENTS]
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
