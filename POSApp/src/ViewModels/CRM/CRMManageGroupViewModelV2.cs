/*
 * Drives a customer-group management screen: it loads the selected club's groups into the
 * inherited grid and lets the user create, edit or delete a group, or open that group's manage
 * dialog or rule list. The flags IsMainView, IsCreateGroupPopUp and IsEditGroupPopUp are set
 * together as the screen mode, and GroupName, GroupDescription and Id are the form state that the
 * create and edit handlers share. Create and edit both post through POSDataAccess.CreateGroup and
 * differ only in group_id, which is an empty string for a create and the stored Id for an edit.
 * Each successful create, edit or delete shows an alert and calls ExecuteDataLoad again on the UI
 * dispatcher to refresh the grid.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using POSApp.Models;
using RestSharp;
using ResponseStatus = RestSharp.ResponseStatus;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using POSApp.Views.CRM;
using System.Net;
using System.Collections.ObjectModel;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// Exported for MEF under its own type; grid binding, the spinner and the data-load hooks come
    /// from DataGridViewModelBase.
    /// </summary>
    [Export(typeof(CRMManageGroupViewModelV2))]
    public class CRMManageGroupViewModelV2 : Report.DataGridViewModelBase
    {
        /// <summary>
        /// Commands are assigned once, in InitCommand, which the constructor calls; each one wraps
        /// a single private handler below.
        /// </summary>
        public ICommand EditGroupCommand { get; set; }

        public ICommand ManageGroupCommand { get; set; }

        public ICommand CloseCreateGroupPopupCommand { get; set; }

        public ICommand OpenCreateGroupPopupCommand { get; set; }

        public ICommand CreateGroupCommand { get; set; }

        public ICommand DeleteCommand { get; set; }

        public ICommand ViewGroupRulesListCommand { get; set; }

        /// <summary>
        /// Validation text for the create and edit forms; it is cleared when a form opens, when it
        /// closes and when its input passes validation.
        /// </summary>
        private string errorMessage;
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }
        private string groupName;
        public string GroupName
        {
            get { return groupName; }
            set
            {
                groupName = value;
                RaisePropertyChanged("GroupName");
            }
        }
        private string groupDescription;
        public string GroupDescription
        {
            get { return groupDescription; }
            set
            {
                groupDescription = value;
                RaisePropertyChanged("GroupDescription");
            }
        }
        /// <summary>
        /// Id of the group being edited or whose rules are opened; OnEditGroup sends it as
        /// group_id.
        /// </summary>
        private long id;
        public long Id
        {
            get { return id; }
            set
            {
                id = value;
                RaisePropertyChanged("Id");
            }
        }
        /// <summary>
        /// Copied from the chosen row in OnViewGroupRulesList and passed to the rules popup.
        /// </summary>
        private bool? isSystemManaged;
        public bool? IsSystemManaged
        {
            get { return isSystemManaged; }
            set
            {
                isSystemManaged = value;
                RaisePropertyChanged("IsSystemManaged");
            }
        }

        /// <summary>
        /// Part of the screen mode with the two popup flags; handlers change them together, e.g.
        /// OnViewEdit sets IsEditGroupPopUp true and IsMainView false.
        /// </summary>
        private bool isMainView;
        public bool IsMainView
        {
            get { return isMainView; }
            set
            {
                isMainView = value;
                RaisePropertyChanged("IsMainView");
            }
        }

        private bool isEditGroupPopUp;
        public bool IsEditGroupPopUp
        {
            get { return isEditGroupPopUp; }
            set
            {
                isEditGroupPopUp = value;
                RaisePropertyChanged("IsEditGroupPopUp");
            }
        }

        /// <summary>
        /// Enable state for the form's submit button; OnEditGroup turns it off when it sends a
        /// request and back on after an unauthorized or failed reply, and opening or closing a form
        /// resets it to true.
        /// </summary>
        private bool isCreateGroupButtonEnable;
        public bool IsCreateGroupButtonEnable
        {
            get { return isCreateGroupButtonEnable; }
            set
            {
                isCreateGroupButtonEnable = value;
                RaisePropertyChanged("IsCreateGroupButtonEnable");
            }
        }

        private bool isCreateGroupPopUp;
        public bool IsCreateGroupPopUp
        {
            get { return isCreateGroupPopUp; }
            set
            {
                isCreateGroupPopUp = value;
                RaisePropertyChanged("IsCreateGroupPopUp");
            }
        }

        /// <summary>
        /// Starts with no error and the button enabled; the mode flags stay false until a handler
        /// sets them.
        /// </summary>
        public CRMManageGroupViewModelV2()
        {
            this.ErrorMessage = string.Empty;
            this.IsCreateGroupButtonEnable = true;
            InitCommand();
        }

        private void InitCommand()
        {
            // The generic commands receive the grid row or command parameter as object; the open
            // and close commands take no parameter.
            ManageGroupCommand = new DelegateCommand<object>(OnOpenManageGroupPopup);
            EditGroupCommand = new DelegateCommand<object>(OnEditGroup);
            CloseCreateGroupPopupCommand = new DelegateCommand(OnCloseCreateGroupPopup);
            OpenCreateGroupPopupCommand = new DelegateCommand(OnOpenCreateGroupPopup);
            CreateGroupCommand = new DelegateCommand<object>(OnCreateGroup);
            DeleteCommand = new DelegateCommand<object>(OnDeleteCreateGroupPopup);
            ViewGroupRulesListCommand = new DelegateCommand<object>(OnViewGroupRulesList);
        }

        // Open Manage Modal 
        private void OnOpenManageGroupPopup(object obj)
        {
            // Opens the manage dialog modally over the main window and passes the raw command
            // parameter to it; ShowDialog blocks until the dialog closes.
            ManageGroupPopupview manageGroupPopup = new ManageGroupPopupview(obj);
            manageGroupPopup.Owner = System.Windows.Application.Current.MainWindow;
            manageGroupPopup.ShowDialog();
        }

        /// <summary>
        /// Sets both ends of the base date range to now; the group list request below sends no
        /// dates.
        /// </summary>
        protected override void SetDefaultParams()
        {
            // by default make it only for the day
            this.StartDate = DateTime.Now;
            this.EndDate = DateTime.Now;
        }

        protected override void GenerateAPIParams()
        {
            // Dates are formatted as four-digit year, two-digit month and two-digit day; a null
            // date gives a null API value through ?.
            this.APIStartDate = this.StartDate?.ToString("yyyy-MM-dd");
            this.APIEndDate = this.EndDate?.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Requests the groups of the selected course's club and keeps the request handle in
        /// CurrentDataLoadRequestHandle. The callback checks for unauthorized first, then OK, then
        /// a timeout, and treats anything else as a failure.
        /// </summary>
        public override void ExecuteDataLoad()
        {
            SpinnerVisibility = Visibility.Visible;

            var reqData = new
            {
                clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
            };

            this.CurrentDataLoadRequestHandle = POSDataAccess.CustomersGroupsV2(reqData, delegate (IRestResponse response)
            {
                // An unauthorized reply logs the user out and returns without collapsing the
                // spinner.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (response.StatusCode == HttpStatusCode.OK)   // Success status code
                {
                    // Only the spinner change is sent to the UI dispatcher; DataSource and
                    // ShowViewComponents below are set directly inside the callback.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        SpinnerVisibility = Visibility.Collapsed;
                    }));

                    // The deserialized CustomersGroup records go into a new ObservableCollection
                    // of dynamic, which replaces the previous grid contents.
                    CustomersGroupResponseBody parsedResponse = JsonConvert.DeserializeObject<CustomersGroupResponseBody>(response.Content);
                    this.DataSource = new ObservableCollection<dynamic>(parsedResponse.Record.CustomersGroup);

                    this.ShowViewComponents();
                }
                else if (response.ResponseStatus == ResponseStatus.TimedOut)
                {
                    // A timeout still shows the view, with the DataSource it already had.
                    this.ShowViewComponents();
                    this.SpinnerVisibility = Visibility.Collapsed;
                }
                else
                {
                    // Any other failure is left to the base class's error handling.
                    this.HandleUnprocessableResponseErrorMessage();
                    this.SpinnerVisibility = Visibility.Collapsed;
                }
            });
        }

        /// <summary>
        /// Fills the edit form from the clicked row and hides the grid; the user then submits
        /// through OnEditGroup.
        /// </summary>
        public override void OnViewEdit(object obj)
        {
            this.ErrorMessage = string.Empty;

            CustomersGroup singleGroup = obj as CustomersGroup;
            
            this.GroupName = singleGroup.Title;
            this.GroupDescription = singleGroup.Description;
            this.Id = singleGroup.Id;

            this.IsEditGroupPopUp = true;
            this.IsCreateGroupButtonEnable = false;
            this.IsMainView = false;

        }

        private void OnEditGroup(object obj)
        {
            // Whitespace counts as empty only for this check; the untrimmed name and description
            // are sent. A null name or description shows the error message.
            if (!string.IsNullOrWhiteSpace(this.GroupName) && !string.IsNullOrWhiteSpace(this.GroupDescription))
            {
                this.ErrorMessage = string.Empty;
                this.IsCreateGroupButtonEnable = false;
                // Uses the same endpoint as OnCreateGroup and differs only in sending the stored
                // Id as group_id.
                var reqData = new
                {
                    group_id = this.Id,
                    club_id = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    group_name = this.GroupName,
                    group_description = this.GroupDescription
                };

                POSDataAccess.CreateGroup(reqData, delegate (IRestResponse response)
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        this.IsCreateGroupButtonEnable = true;
                        return;
                    }
                    else if (response.StatusCode == HttpStatusCode.OK)   // Success status code
                    {
                        // On success the alert and the grid reload run on the UI dispatcher.
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            AlertManager.ShowAlert("Group edited successfully", null, 2000);
                            this.ExecuteDataLoad();

                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                        this.IsCreateGroupButtonEnable = true;
                    }
                });

                // The form is cleared and the grid shown whatever the reply is; the callback never
                // reopens the form.
                this.GroupName = string.Empty;
                this.GroupDescription = string.Empty;
                this.IsEditGroupPopUp = false;
                this.IsMainView = true;
            }
            else
            {
                // A failed check keeps the edit form open, shows the message and disables the
                // button.
                this.IsEditGroupPopUp = true;
                this.IsCreateGroupButtonEnable = false;
                this.ErrorMessage = "Please enter Group name and Description";
            }
        }

        /// <summary>
        /// Shared cancel for both forms: it clears both popup flags and returns to the grid, but
        /// leaves GroupName and GroupDescription unchanged.
        /// </summary>
        private void OnCloseCreateGroupPopup()
        {
            this.ErrorMessage = string.Empty;
            this.IsCreateGroupPopUp = false;
            this.IsEditGroupPopUp = false;
            this.IsCreateGroupButtonEnable = true;
            this.IsMainView = true;
        }

        /// <summary>
        /// Clears the fields, which OnViewEdit may have filled, before it shows the create form.
        /// </summary>
        private void OnOpenCreateGroupPopup()
        {
            this.ErrorMessage = string.Empty;
            this.GroupName = string.Empty;
            this.GroupDescription = string.Empty;

            this.IsCreateGroupPopUp = true;
            this.IsCreateGroupButtonEnable = true;
            this.IsMainView = false;
        }

        private void OnCreateGroup(object obj)
        {
            // Unlike OnEditGroup, this check trims the text first, so a name made only of spaces
            // also fails; the untrimmed text is still what gets sent.
            if (!string.IsNullOrEmpty(this.GroupName.Trim()) && !string.IsNullOrEmpty(this.GroupDescription.Trim()))
            {
                this.ErrorMessage = string.Empty;
                this.IsCreateGroupButtonEnable = true;
                // An empty group_id is what separates this request from the edit request in
                // OnEditGroup.
                var reqData = new
                {
                    group_id = "",
                    club_id = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    group_name = this.GroupName,
                    group_description = this.GroupDescription
                };

                POSDataAccess.CreateGroup(reqData, delegate (IRestResponse response)
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        this.IsCreateGroupButtonEnable = true;
                        return;
                    }
                    else if (response.StatusCode == HttpStatusCode.OK)   // Success status code
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            AlertManager.ShowAlert("Group added successfully", null, 2000);
                            this.ExecuteDataLoad();

                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                        this.IsCreateGroupButtonEnable = false;
                    }
                });

                // As in OnEditGroup, the form closes whatever the reply is.
                this.GroupName = string.Empty;
                this.GroupDescription = string.Empty;
                this.IsCreateGroupPopUp = false;
                this.IsMainView = true;
            }
            else
            {
                this.IsCreateGroupPopUp = true;
                this.IsCreateGroupButtonEnable = false;
                this.ErrorMessage = "Please enter Group name and Description";
            }
        }

        /// <summary>
        /// Asks for a Yes/No confirmation before it sends the row's Id; answering No sends nothing.
        /// </summary>
        private void OnDeleteCreateGroupPopup(object obj)
        {
            CustomersGroup singleGroup = obj as CustomersGroup;

            if (MessageBox.Show("Do you want to delete", "Delete", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                var reqData = new
                {
                    group_id = singleGroup.Id,
                };

                POSDataAccess.DeleteGroup(reqData, delegate (IRestResponse response)
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    else if (response.StatusCode == HttpStatusCode.OK)   // Success status code
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // The delete reply is parsed as the group list response type, and only
                            // its Message is used, for the alert.
                            CustomersGroupResponseBody parsedResponse = JsonConvert.DeserializeObject<CustomersGroupResponseBody>(response.Content);

                            AlertManager.ShowAlert(parsedResponse.Message, null, 2000);
                            this.ExecuteDataLoad();

                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                });
            }

        }

        /// <summary>
        /// Stores the row's Id and system-managed flag, then passes both to the rules popup, which
        /// opens modally over the main window.
        /// </summary>
        private void OnViewGroupRulesList(object obj)
        {
            CustomersGroup singleGroup = obj as CustomersGroup;

            this.Id = singleGroup.Id;
            this.IsSystemManaged =  singleGroup.IsSystemManaged; 
            GroupRulesListPopup groupRulesListPopup = new GroupRulesListPopup(this.Id, this.IsSystemManaged); 
            groupRulesListPopup.Owner = System.Windows.Application.Current.MainWindow;
            groupRulesListPopup.ShowDialog();
        }

    }
}
