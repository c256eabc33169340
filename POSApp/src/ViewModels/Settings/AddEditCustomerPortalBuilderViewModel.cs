/*
 * Drives the popup that adds or edits one customer-portal section for the selected club. The
 * constructor copies an existing section into the bound properties and then asks the server for
 * the identifier list. That callback fills Identifiers and preselects the entry matching the
 * copied Identifier. SaveCommand runs Save, which requires a selected identifier and posts the
 * section through POSDataAccess. On a status of 1 it writes the server's values back, raises the
 * refresh handler and closes the AddEditCustomerPortalBuilder window. In both callbacks a 401 logs
 * the user out, and any other non-200 status is ignored without a message.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.Views.Settings;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Popup view model for adding or editing one customer-portal section.
    /// </summary>
    [Export(typeof(AddEditCustomerPortalBuilderViewModel))]
    public class AddEditCustomerPortalBuilderViewModel : ViewModelBase
    {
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
        /// Held as text for binding. The constructor turns the stored number into a string, for
        /// example 3 becomes "3", and Save sends the text unchanged.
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
        /// Not filled by the constructor, so an edit sends only what the view has bound here, or
        /// null if nothing was entered.
        /// </summary>
        private string _customFields;
        public string CustomFields
        {
            get => _customFields;
            set
            {
                _customFields = value;
                RaisePropertyChanged(nameof(CustomFields));
            }
        }

        /// <summary>
        /// Null until the identifier request succeeds. Each successful response replaces the whole
        /// collection rather than adding to it.
        /// </summary>
        private ObservableCollection<CustomerIdentifiers> _identifiers;
        public ObservableCollection<CustomerIdentifiers> Identifiers
        {
            get => _identifiers;
            set
            {
                _identifiers = value;
                RaisePropertyChanged(nameof(Identifiers));
            }
        }

        /// <summary>
        /// Save reads the code to send from this entry, not from Identifier. A section whose stored
        /// code is absent from the list cannot be saved until the user picks an entry.
        /// </summary>
        private CustomerIdentifiers _selectedIdentifier;
        public CustomerIdentifiers SelectedIdentifier
        {
            get => _selectedIdentifier;
            set
            {
                _selectedIdentifier = value;
                RaisePropertyChanged(nameof(SelectedIdentifier));
            }
        }

        public ICommand SaveCommand { get; set; }
        /// <summary>
        /// Closed on the UI thread after a successful save and never closed on failure.
        /// </summary>
        AddEditCustomerPortalBuilder addEditCustomerPortalBuilder;
        /// <summary>
        /// Invoked after a successful save so the caller's list is refreshed.
        /// </summary>
        private EventHandler refreshCustomerPortalBuilderListEvent { get; set; }

        /// <summary>
        /// A null handler is simply not stored. The later invoke is null-conditional, so a
        /// successful save still closes the window.
        /// </summary>
        public AddEditCustomerPortalBuilderViewModel(CustomerPortalSectionlist customerPortalSectionlist, EventHandler RefreshCustomerPortalBuilderListEvent, AddEditCustomerPortalBuilder addEditCustomerPortalBuilder)
        {
            this.addEditCustomerPortalBuilder = addEditCustomerPortalBuilder;
            if (RefreshCustomerPortalBuilderListEvent != null)
            {
                refreshCustomerPortalBuilderListEvent = RefreshCustomerPortalBuilderListEvent;
            }
            // A null section means add mode; ID stays zero so the server treats the save as a new
            // record.
            if (customerPortalSectionlist != null)
            {
                ID = customerPortalSectionlist.Id;
                Identifier = customerPortalSectionlist.Identifier;
                Title = customerPortalSectionlist.Title;
                DisplayOrder = Convert.ToString(customerPortalSectionlist.DisplayOrder);
            }
            // Called after Identifier is copied, since the callback uses it to preselect the
            // matching entry.
            GetIdentifiers();
            SaveCommand = new DelegateCommand(Save);
        }

        private void Save()
        {
            // A null selection and an entry with an empty code are both refused before any request
            // is sent.
            if (SelectedIdentifier == null || string.IsNullOrEmpty(SelectedIdentifier.Identifier))
            {
                AlertManager.ShowAlert("Please select the Identifier");

                return;
            }

            // Whitespace-only titles go up as null, for example "   " is sent as null, while
            // DisplayOrder and CustomFields are sent as the bound text.
            POSDataAccess.UpdateCustomerPortalBuilder(new
            {
                Id = ID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                Identifier = SelectedIdentifier.Identifier,
                Title = string.IsNullOrEmpty(Title) || string.IsNullOrWhiteSpace(Title) ?null: Title,
                DisplayOrder = DisplayOrder,
                CustomFields = CustomFields
            }, (Action<IRestResponse>)(xx =>
            {
                // Unauthorized is checked first, so an expired session logs out instead of trying
                // to read the body.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The body is read only for 200. Status 1 means success, and any other value
                    // carries a Message for the user.
                    var response = JsonConvert.DeserializeObject<Models.ClubCustomerPortalSectionObj>(xx.Content);
                    if (response.Status == 1)
                    {
                        // Server values are copied back so a repeated save updates rather than
                        // inserts.
                        this.ID = response.Record.CustomerPortalSectionObject.Id;
                        Identifier = response.Record.CustomerPortalSectionObject.Identifier;
                        Title = response.Record.CustomerPortalSectionObject.Title;
                        DisplayOrder = Convert.ToString(response.Record.CustomerPortalSectionObject.DisplayOrder);
                        // Close runs on the UI thread; the popup closes after success whether or
                        // not a refresh handler exists.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            refreshCustomerPortalBuilderListEvent?.Invoke(this, EventArgs.Empty);
                            addEditCustomerPortalBuilder.Close();
                        }));                        
                    }
                    else
                    {
                        // Failure keeps the popup open with the user's entries, so the save can be
                        // retried.
                        AlertManager.ShowAlert(response.Message);
                    }
                }
            }));
        }

        private void GetIdentifiers()
        {
            // Asynchronous: the constructor returns before this callback, so Identifiers and
            // SelectedIdentifier are still unset when the view first binds.
            POSDataAccess.GetIdentifiersList2( (Action<IRestResponse>)(xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<CustomerIdentifierResponse>(xx.Content);
                    if (response.Status == 1)
                    {
                        // SelectedIdentifier is assigned only after the new collection is in
                        // place, so the selection refers to an item of the bound list.
                        Identifiers = new ObservableCollection<CustomerIdentifiers>(response.Record); 
                        if (!string.IsNullOrEmpty(Identifier))
                        {
                            // Case-insensitive match on the code only; no match leaves the
                            // selection null and save is refused.
                            SelectedIdentifier = Identifiers.Where(x => x.Identifier.ToLower() == Identifier.ToLower()).FirstOrDefault();
                        }
                    }
                }
            }));
        }
    }
}
