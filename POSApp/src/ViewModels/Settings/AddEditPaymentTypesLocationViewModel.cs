/*
 * Backs the window that adds or edits a payment type entry for the current club's terminal
 * location. When the constructor is given an existing PaymentTypesSectionlist, it copies it into
 * bindable properties. It then requests the club's identifier list, whose reply fills Identifiers
 * and, in edit mode, reselects the stored identifier. Save sends the chosen identifier with the
 * title, display order and location to the server and copies the returned record back into the
 * properties. It then calls the refresh handler and closes the window. Both requests log the user
 * out on an Unauthorized reply and do nothing for any status other than OK or Unauthorized.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddEditPaymentTypesLocationViewModel))]
    public class AddEditPaymentTypesLocationViewModel : ViewModelBase
    {
        /// <summary>
        /// This is the window that Save closes after a successful update.
        /// </summary>
        AddEditPaymentTypesLocation addEditPaymentTypesLocation;

        public event PropertyChangedEventHandler PropertyChanged;

        private bool isVisibility;
        public bool IsVisibility
        {
            get { return isVisibility; }
            set
            {
                isVisibility = value;
                RaisePropertyChanged(nameof(IsVisibility));
            }
        }
		

		public ICommand SaveCommand { get; set; }
        public ICommand OpenIconDialogByCreateCommand { get; set; }
        /// <summary>
        /// The caller's callback, run after a successful save. When it is null, the save still
        /// succeeds but the window is not closed automatically.
        /// </summary>
        public EventHandler refreshPaymentTypesListEvent { get; set; }

        private long _id;
        public long ID
        {
            get => _id;
            set
            {
                _id = value;
                RaisePropertyChanged(nameof(ID));
            }
        }

        /// <summary>
        /// The identifier string that was loaded from the edited entry or returned by the server.
        /// It is used only to preselect SelectedIdentifier; Save sends SelectedIdentifier's value
        /// instead.
        /// </summary>
        private string _identifier;
        public string Identifier
        {
            get => _identifier;
            set
            {
                _identifier = value;
                RaisePropertyChanged(nameof(Identifier));
            }
        }

        private long? _customPaymentTypeId;
        public long? CustomPaymentTypeId
        {
            get => _customPaymentTypeId;
            set
            {
                _customPaymentTypeId = value;
                RaisePropertyChanged(nameof(CustomPaymentTypeId));
            }
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Kept as text for binding. It is filled with Convert.ToString of the numeric order and
        /// sent back to the server as a string.
        /// </summary>
        private string _displayOrder;
        public string DisplayOrder
        {
            get => _displayOrder;
            set
            {
                _displayOrder = value;
                RaisePropertyChanged(nameof(DisplayOrder));
            }
        }

        /// <summary>
        /// Filled from the entry or the server reply but not read by Save, which sends
        /// ApplicationData.Instance.TerminalLocationId instead.
        /// </summary>
        private int? _terminalLocationId;
        public int? TerminalLocationId
        {
            get => _terminalLocationId;
            set
            {
                _terminalLocationId = value;
                RaisePropertyChanged(nameof(TerminalLocationId));
            }
        }
        private int? _terminalId;
        public int? TerminalId
        {
            get => _terminalId;
            set
            {
                _terminalId = value;
                RaisePropertyChanged(nameof(TerminalId));
            }
        }

        private ObservableCollection<Identifiers> _identifiers;
        public ObservableCollection<Identifiers> Identifiers
        {
            get => _identifiers;
            set
            {
                _identifiers = value;
                RaisePropertyChanged(nameof(Identifiers));
            }
        }

        private Identifiers _selectedIdentifier;
        /// <summary>
        /// Save needs this to be set, with a non-empty Identifier. It is filled from the
        /// Identifiers list, either by the user or by GetIdentifiers in edit mode.
        /// </summary>
        public Identifiers SelectedIdentifier
        {
            get => _selectedIdentifier;
            set
            {
                _selectedIdentifier = value;
                RaisePropertyChanged(nameof(SelectedIdentifier));
            }
        }

        private bool _isIdentifier;

        private string _data;
        public string Data
        {
            get => _data;
            set
            {
                _data = value;
                RaisePropertyChanged(nameof(Data));
            }
        }

        /// <summary>
        /// The fields are copied before GetIdentifiers is called, so its preselection step can
        /// compare against Identifier and CustomPaymentTypeId. With a null section list, all fields
        /// keep their defaults and the window works in add mode.
        /// </summary>
        public AddEditPaymentTypesLocationViewModel(PaymentTypesSectionlist paymentTypeSectionlist, EventHandler RefreshPaymentTypeListEvent, AddEditPaymentTypesLocation addEditPaymentTypesLocation)
        {
            this.addEditPaymentTypesLocation = addEditPaymentTypesLocation;
            if (RefreshPaymentTypeListEvent != null)
            {
                refreshPaymentTypesListEvent = RefreshPaymentTypeListEvent;
            }
            if (paymentTypeSectionlist != null)
            {
                ID = paymentTypeSectionlist.Id;
                Identifier = paymentTypeSectionlist.Identifier;
                Title = paymentTypeSectionlist.Title;                
                DisplayOrder = Convert.ToString(paymentTypeSectionlist.DisplayOrder);
                Data = paymentTypeSectionlist.Data;
                TerminalLocationId = paymentTypeSectionlist.TerminalLocationId;
				CustomPaymentTypeId = paymentTypeSectionlist.CustomPaymentTypeId;
            }
            GetIdentifiers();
            SaveCommand = new DelegateCommand(Save);
        }

        /// <summary>
        /// The Title sent falls back to the selected identifier's DefaultTitle when Title is null,
        /// empty or whitespace. Example: a blank Title with an identifier whose DefaultTitle is
        /// "Cash" saves the title "Cash".
        /// </summary>
        private void Save()
        {
            if (SelectedIdentifier == null || string.IsNullOrEmpty(SelectedIdentifier.Identifier))
            {
                AlertManager.ShowAlert("Please select the Identifier");

                return;
            }

            POSDataAccess.UpdatePaymentTypes(new 
            {
                Id = this.ID,                
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Identifier = SelectedIdentifier.Identifier,
                Title = string.IsNullOrEmpty(Title) || string.IsNullOrWhiteSpace(Title) ? SelectedIdentifier.DefaultTitle : Title,
                DisplayOrder = this.DisplayOrder,
                TerminalLocationId = ApplicationData.Instance.TerminalLocationId,
				CustomPaymentTypeId = SelectedIdentifier.CustomPaymentTypeId
            }, (Action<IRestResponse>)(xx =>
            {
                // An Unauthorized reply triggers the shared logout routine instead of showing a
                // message.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<Models.ClubPaymentTypesSectionObj>(xx.Content);
                    if (response.Status == 1)
                    {
                        // The properties are overwritten with the server's copy, so after the
                        // first save of a new entry ID holds the assigned id. TerminalId is set
                        // only here.
                        this.ID = response.Record.PaymentTypeSectionObject.Id;
                        Identifier = response.Record.PaymentTypeSectionObject.Identifier;
                        Title = response.Record.PaymentTypeSectionObject.Title;
                        DisplayOrder = Convert.ToString(response.Record.PaymentTypeSectionObject.DisplayOrder);
                        TerminalLocationId = response.Record.PaymentTypeSectionObject.TerminalLocationId;
                        TerminalId = response.Record.PaymentTypeSectionObject.TerminalId;
                        CustomPaymentTypeId = response.Record.PaymentTypeSectionObject.CustomPaymentTypeId;
                        if (refreshPaymentTypesListEvent != null)
                        {
                            refreshPaymentTypesListEvent(null, null);
                            // Closing is dispatched to the UI thread because the window is a WPF
                            // object. The refresh callback itself runs in the response callback,
                            // before the close.
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                addEditPaymentTypesLocation.Close();
                            }));
                        }
                    }
                    else
                    {
                        AlertManager.ShowAlert(response.Message);
                    }
                }
            }));
        }

        #region API Method

        /// <summary>
        /// Example of the match: Identifier "Cash" with CustomPaymentTypeId 5 selects an item whose
        /// Identifier is "CASH" and whose CustomPaymentTypeId is also 5. If both ids are null they
        /// compare equal. When no item matches, SelectedIdentifier becomes null and Save will ask
        /// for a selection.
        /// </summary>
        private void GetIdentifiers()
        {
            POSDataAccess.GetPaymentIdentifiersLst(ApplicationData.Instance.SelectedCourse.Club.ClubId, (Action<IRestResponse>)(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<Models.IdentifierResponse>(xx.Content);
                    if (response.Status == 1)
                    {
                        // The whole collection is replaced, so any selection the user made before
                        // this reply arrived is dropped unless the preselection below restores it.
                        Identifiers = new ObservableCollection<Identifiers>(response.Record);
                        if (!string.IsNullOrEmpty(Identifier))
                        {
                            SelectedIdentifier = Identifiers.Where(x => x.CustomPaymentTypeId == CustomPaymentTypeId &&
                                                                        x.Identifier.ToLower() == Identifier.ToLower()).FirstOrDefault();
                        }
                    }
                }
            }));
        }

        #endregion
    }
}
