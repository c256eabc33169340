/*
 * View model behind the customer note popup, used both to add a new note and to edit an existing
 * one. The constructor stores the given note item and the edit flag, and in edit mode pre-fills
 * Title and Description from that item. OnAddCA validates both fields, then sends either an update
 * keyed by the note's Id or a create keyed by its CustomerId. On a successful response it shows
 * the server message and raises After_Update, so the opener can refresh its list.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using RestSharp;
using POSApp.Common;
using POSApp.Config;
using POSApp.DialogWindows;
using POSApp.Extensions;
using POSApp.Data;
using POSApp.Data.Repository;
using POSApp.Data.DataModels;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels.CRM;
namespace POSApp.ViewModels.Settings
{
    /// <summary>
    ///Customer Notes view model 
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(CustomerNotesPopupViewModel))]
    public class CustomerNotesPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled by MEF after construction, so these are not available inside the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Raised with null sender and null args after a successful save, so handlers must not rely
        /// on either.
        /// </summary>
        public event EventHandler After_Update;



        /// <summary>
        /// The note being edited, or in add mode an item used only for its CustomerId.
        /// </summary>
        CustomerNotesList customerNotesList;
        /// <summary>
        /// Picks the update branch (true) or the create branch (false) in OnAddCA.
        /// </summary>
        bool isEdit;

        #region ctr

        public ICommand AddCustomerNotesCommand { get; set; }

        /// <summary>
        /// View model ctor
        /// </summary>
        /// <param name="customerNotesPopup">popup</param>
        /// <param name="obj"></param>
        /// <param name="isEdit"></param>
        [ImportingConstructor]
        public CustomerNotesPopupViewModel(DialogWindows.Customers.CustomerNotesPopup customerNotesPopup, CustomerNotesList obj, bool isEdit, IEventAggregator eventAggregator)
        {
            // Copying from the note happens only in edit mode; in add mode both fields stay null
            // until the user types.
            customerNotesList = obj;
            this.isEdit = isEdit;
            if (isEdit == true)
            {
                Title = customerNotesList.Title;
                Description = customerNotesList.Description;
            }
            // Saving starts enabled, and nothing in this class turns it off.
            IsSaveEnable = true;
        }
        #endregion

        #region properties

        string title;
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        string description;
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }
        /// <summary>
        /// Bound to the save button's enabled state.
        /// </summary>
        bool isSaveEnable;
        public bool IsSaveEnable
        {
            get
            {
                return isSaveEnable;
            }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged("IsSaveEnable");
            }
        }

        #endregion

        #region AddCustomerNote
        /// <summary>
        /// Method to handle Add Customer Notes
        /// </summary>

        public void OnAddCA()
        {
            // Title is rejected when null, empty or only whitespace.
            if (string.IsNullOrWhiteSpace(Title))
            {
                AlertManager.ShowAlert("Title cannot be empty");
                return;
            }

            // Description is checked only for null or empty, so a description of spaces alone
            // passes.
            if (string.IsNullOrEmpty(Description))
            {
                AlertManager.ShowAlert("Description cannot be empty");
                return;
            }

            // Edit sends the note's Id; add sends the owning CustomerId.
            if (isEdit == true)
            {
                var paramsForSettingCustomerData = new
                {
                    id = customerNotesList.Id,
                    title = Title,
                    description = Description
                };
                try
                {
                    // This callback acts only on a 200 response; any other status shows no
                    // message, and it runs without switching to the dispatcher.
                    POSDataAccess.AddUpdateCustomerNotes(paramsForSettingCustomerData, xx =>
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var result = JsonConvert.DeserializeObject<CustomerNotesResponseBody>(xx.Content);
                            // A false Status shows the server's message and stops there, so
                            // After_Update is not raised.
                            if (result.Status == false)
                            {
                                AlertManager.ShowAlert(result.Message);
                                return;
                            }
                            AlertManager.ShowAlert(result.Message);
                            After_Update?.Invoke(null, null);
                        }
                    });

                }
                catch (Exception ex)
                {
                    // Catches only exceptions thrown while starting the request; errors raised
                    // later inside the callback do not come here.
                    HandleResponseMessage(ex.Message, null);
                }
            }
            else
            {
                var paramsForSettingCustomerData = new
                {
                    customerId = customerNotesList.CustomerId,
                    title = Title,
                    description = Description
                };
                try
                {
                    // Unlike the edit branch, an unauthorized response here logs the user out.
                    POSDataAccess.AddNewCustomerNotes(paramsForSettingCustomerData, xx =>
                    {
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                        }
                        else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // Parsing and alerts run on the UI dispatcher, so handlers of
                            // After_Update also run on the UI thread.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var result = JsonConvert.DeserializeObject<CustomerNotesResponseBody>(xx.Content);
                                if (result.Status)
                                {
                                    AlertManager.ShowAlert(result.Message);
                                    // Raised only when the server reports success, so the caller
                                    // refreshes only after a real save.
                                    After_Update?.Invoke(null,null);
                                }
                                else
                                {
                                    AlertManager.ShowAlert(result.Message);
                                }
                            }));
                        }
                    });

                }
                catch (Exception ex)
                {
                    HandleResponseMessage(ex.Message, null);
                }
            }


        }
        #endregion



    }
}
