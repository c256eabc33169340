/*
 * Drives a popup that adds or renames an inventory audit by sending its title to the server. The
 * constructor picks the mode: an existing InventoryAudit supplies its Id and Title and an edit
 * caption, while null leaves ID unset and uses an add caption. OnSaveCommand checks the title,
 * disables saving and passes the payload and a callback to POSDataAccess.SaveInventoryAudit. On
 * HTTP 200 the callback moves to the UI dispatcher and checks the JSON Status. When Status is 1 it
 * raises AfterAddInventoryCount with the saved audit; 401 logs out and other statuses show a
 * generic error.
 */
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Telerik.Windows.Controls;
using POSApp.Data.DataModels;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(AddInventoryCountViewModel))]
    public class AddInventoryCountViewModel : ViewModelBase
    {
        #region ICommand
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveCommand { get; set; }

        #endregion

        #region Objects
        /// <summary>
        /// Null in add mode; otherwise copied from the edited audit and sent unchanged as the
        /// payload's Id.
        /// </summary>
        private long? Id;
        private bool isBusy;
        private string inventoryCountName;
        private GF_InventoryAudit currentInventoryTitle;
        private ObservableCollection<InventoryAudit> invAuditLists;
        #endregion

        #region Properties
        /// <summary>
        /// This auto-property raises no PropertyChanged, so only the value set in the constructor
        /// is shown to a bound view.
        /// </summary>
        public string AddInventoryCountPopupName { get; set; }

        
        public long? ID
        {
            get { return Id; }
            set
            {
                Id = value;

                RaisePropertyChanged("ID");
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;

                RaisePropertyChanged("IsBusy");
            }
        }

        public string InventoryCountName
        {
            get { return inventoryCountName; }
            set
            {
                inventoryCountName = value;

                RaisePropertyChanged("InventoryCountName");
            }
        }

        /// <summary>
        /// Starts true. OnSaveCommand sets it false for the duration of a save and sets it back to
        /// true on every failure path.
        /// </summary>
        private bool isSaveEnable = true;

        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;

                RaisePropertyChanged("IsSaveEnable");
            }
        }


        public GF_InventoryAudit CurrentInventoryTitle
        {
            get { return currentInventoryTitle; }
            set
            {
                currentInventoryTitle = value;
                RaisePropertyChanged("CurrentInventoryTitle");
            }
        }


        /// <summary>
        /// Allocated empty in the constructor, so bindings never see it as null at startup.
        /// </summary>
        public ObservableCollection<InventoryAudit> InvAuditLists
        {
            get { return invAuditLists; }
            set
            {
                invAuditLists = value;
                RaisePropertyChanged("InvAuditLists");
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// A null inventoryAuditobj selects add mode. For example, an audit with Id 42 and Title
        /// "Weekly" sets ID to 42, sets InventoryCountName to "Weekly" and gives the popup the edit
        /// caption.
        /// </summary>
        public AddInventoryCountViewModel(InventoryAudit inventoryAuditobj)
        {
            if (inventoryAuditobj != null)
            {
                ID = inventoryAuditobj.Id;
                InventoryCountName = inventoryAuditobj.Title;
                AddInventoryCountPopupName = "EDIT INVENTORY COUNT";
            }
            else
            {
                AddInventoryCountPopupName = "ADD INVENTORY COUNT";
            }
            InvAuditLists = new ObservableCollection<InventoryAudit>();

            InitCommand();
        }

        #endregion

        /// <summary>
        /// Raised on the UI thread only when Status is 1. The sender is the saved
        /// GF_InventoryAudit, or an empty one if the response had no Record, and the EventArgs
        /// argument is null.
        /// </summary>
        public event EventHandler AfterAddInventoryCount;


        #region Private Methods
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            SaveCommand = new DelegateCommand(OnSaveCommand);
        }

        private void OnSaveCommand(object obj)
        {
            try
            {
                // Cleared before validation so a repeated click cannot start a second request.
                // Each early return and failure branch below restores it, while a successful save
                // leaves it false.
                IsSaveEnable = false;
                // Checks the property; whitespace-only titles pass and are sent as entered.
                if (string.IsNullOrEmpty(InventoryCountName))
                {
                    MessageBox.Show("Please Enter Title", "Fenvoria");
                    IsSaveEnable = true;
                    return;
                }
                IsBusy = true;

                // Id = ID sends null for a new count and the existing id when editing, so the same
                // call serves both modes. A null SelectedCourse or Club throws here and lands in
                // the catch.
                POSDataAccess.SaveInventoryAudit(new
                {
                    Id = ID,
                    ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    Title = InventoryCountName,

                },
                    delegate (RestSharp.IRestResponse xx)
                    {


                        if (xx.StatusCode == System.Net.HttpStatusCode.OK || xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                            }
                            else
                            {
                                // Everything that touches bound properties or raises the event is
                                // queued onto the UI dispatcher. The try block does not cover this
                                // queued work.
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    IsBusy = false;
                                    JObject jObject = JObject.Parse(xx.Content);
                                    // For example, {"Status":0,"Message":"Duplicate"} parses to
                                    // status 0, which routes "Duplicate" to HandleResponseMessage;
                                    // a missing Status token or a non-numeric value throws.
                                    long status = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                                    string message = jObject.SelectToken("Message").Value<JValue>().ToString();
                                    if (status == (long)1)
                                        AlertManager.ShowAlert(message);
                                    else
                                        HandleResponseMessage(message);

                                    if (status == 1)
                                    {
                                        // The body is deserialized again into the typed response
                                        // type so that Record.InventoryAudit can be read.
                                        SaveInventoryAuditResoponseBody SaveInventoryAuditResoponseBody = JsonConvert.DeserializeObject<SaveInventoryAuditResoponseBody>(xx.Content);
                                        // An empty audit is assigned first, so the event never
                                        // passes a null sender when Record is null.
                                        CurrentInventoryTitle = new GF_InventoryAudit();
                                        if (SaveInventoryAuditResoponseBody.Record != null)
                                        {
                                            CurrentInventoryTitle = SaveInventoryAuditResoponseBody.Record.InventoryAudit;
                                        }
                                        if (AfterAddInventoryCount != null)
                                            AfterAddInventoryCount(this.CurrentInventoryTitle, null);
                                        IsBusy = false;
                                    }
                                    else
                                    {
                                        // A non-1 status re-enables saving. IsBusy was already
                                        // cleared at the top of this action, so the second
                                        // assignment changes nothing.
                                        IsSaveEnable = true;
                                        IsBusy = false;
                                    }

                                }));
                            }
                        }
                        else
                        {
                            // Covers every status other than 200 and 401.
                            HandleUnprocessableResponseErrorMessage();
                            IsBusy = false;

                            IsSaveEnable = true;
                        }


                    });
            }
            catch (Exception ex)
            {
                // Catches only synchronous failures, such as the course lookup or an exception
                // thrown by SaveInventoryAudit, and re-enables saving.
                MessageBox.Show(ex.Message, "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                IsSaveEnable = true;
            }
        }

        private void OnViewLoaded(object obj)
        {

        }

        #region Events


        #endregion
        #endregion
    }
}
