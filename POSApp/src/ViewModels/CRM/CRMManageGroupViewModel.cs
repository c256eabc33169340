/*
 * Drives a screen that lists customer groups for the selected course's club and lets the user
 * create, edit, delete and open them. OnViewLoaded fetches the list through POSDataAccess and
 * replaces Groups. Create, edit and delete each send a request and, on an OK status, call
 * OnViewLoaded again through the dispatcher to refresh the list. The create and edit forms share
 * GroupName, GroupDescription and ErrorMessage. Four flags, IsMainView, IsCreateGroupPopUp,
 * IsEditGroupPopUp and IsCreateGroupButtonEnable, switch the screen between the list and a form.
 * An Unauthorized status in any response goes to LogoutonUnAuthorizedAccess instead of the normal
 * handling.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Data.Repository;
using POSApp.Data.DataModels.CRM;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Views.CRM;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// MEF exports the type and, being NonShared, creates a fresh instance with its own list and
    /// form state for every import.
    /// </summary>
    [Export(typeof(CRMManageGroupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CRMManageGroupViewModel : ViewModelBase
    {

        #region Import

        /// <summary>
        /// MEF fills property imports after the constructor runs, so the constructor cannot use
        /// either import.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        #endregion Import

        #region Commands

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand CreateGroupCommand { get; set; }
        public ICommand OpenCreateGroupPopupCommand { get; set; }
        public ICommand CloseCreateGroupPopupCommand { get; set; }
        public ICommand ManageGroupCommand { get; set; }
        public ICommand GroupDescriptionCommand { get; set; }
        public ICommand EditGroupCommand { get; set; }
        public ICommand EditGroupPopupCommand { get; set; }
        public ICommand DeleteGroupCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PrevPageCommand { get; set; }

        #endregion

        #region Members

        /// <summary>
        /// Backs Groups, which is replaced as a whole on each reload rather than edited in place,
        /// so bindings are notified through the Groups property change.
        /// </summary>
        ObservableCollection<CustomersGroup> groups;
        CustomersGroup selectedGroup;
        bool isMainView;
        bool isCreateGroupPopUp;
        bool isEditGroupPopUp;
        bool isCreateGroupButtonEnable;
        bool isBusy;
        /// <summary>
        /// Id of the group being edited; it is set when the edit form opens and sent back by
        /// OnEditGroup.
        /// </summary>
        long id;
        /// <summary>
        /// Shared by the create and edit forms; it is cleared when the create form opens and again
        /// after either save is sent.
        /// </summary>
        string groupName;
        string groupDescription;
        string errorMessage;

        #endregion

        #region Properties

        public ObservableCollection<CustomersGroup> Groups
        {
            get { return groups; }
            set { groups = value; RaisePropertyChanged("Groups"); }
        }

        public CustomersGroup SelectedGroup
        {
            get { return selectedGroup; }
            set { selectedGroup = value; RaisePropertyChanged("SelectedGroup"); }
        }

        public bool IsMainView
        {
            get { return isMainView; }
            set { isMainView = value; RaisePropertyChanged("IsMainView"); }
        }

        public bool IsCreateGroupPopUp
        {
            get { return isCreateGroupPopUp; }
            set { isCreateGroupPopUp = value; RaisePropertyChanged("IsCreateGroupPopUp"); }
        }

        public bool IsEditGroupPopUp
        {
            get { return isEditGroupPopUp; }
            set { isEditGroupPopUp = value; RaisePropertyChanged("IsEditGroupPopUp"); }
        }

        public bool IsCreateGroupButtonEnable
        {
            get { return isCreateGroupButtonEnable; }
            set { isCreateGroupButtonEnable = value; RaisePropertyChanged("IsCreateGroupButtonEnable"); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public long Id
        {
            get { return id; }
            set { id = value; RaisePropertyChanged("Id"); }
        }

        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; RaisePropertyChanged("GroupName"); }
        }

        public string GroupDescription
        {
            get { return groupDescription; }
            set { groupDescription = value; RaisePropertyChanged("GroupDescription"); }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; RaisePropertyChanged("ErrorMessage"); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Wires each command to its handler and starts on the list view; groups are not fetched
        /// until ViewLoadedCommand runs.
        /// </summary>
        public CRMManageGroupViewModel()
        {

            this.ViewLoadedCommand = new DelegateCommand(this.OnViewLoaded);
            this.OpenCreateGroupPopupCommand = new DelegateCommand(this.OnOpenCreateGroupPopup);
            this.ManageGroupCommand = new DelegateCommand<object>(this.OnOpenManageGroupPopup);
            this.CreateGroupCommand = new DelegateCommand<object>(this.OnCreateGroup);
            this.CloseCreateGroupPopupCommand = new DelegateCommand(this.OnCloseCreateGroupPopup);
            this.EditGroupPopupCommand = new DelegateCommand<object>(this.OnEditCreateGroupPopup);
            this.EditGroupCommand = new DelegateCommand<object>(this.OnEditGroup);
            this.DeleteGroupCommand = new DelegateCommand<object>(this.OnDeleteCreateGroupPopup);

            this.IsMainView = true;
        }


        /// <summary>
        /// Opens a modal window for the group passed as the command parameter; setting Owner ties
        /// it to the main window, and ShowDialog blocks until the window closes.
        /// </summary>
        private void OnOpenManageGroupPopup(object obj)
        {
            var manageGroupPopUp = new ManageGroupPopupview(obj);
            manageGroupPopUp.Owner = Application.Current.MainWindow;
            manageGroupPopUp.ShowDialog();
        }

        /// <summary>
        /// Returns to the list from either form and clears any validation message; the typed name
        /// and description are left as they are.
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
        /// Empties the form fields so a new group starts blank, then hides the list and shows the
        /// create form.
        /// </summary>
        private void OnOpenCreateGroupPopup()
        {
            ErrorMessage = string.Empty;
            this.GroupName = string.Empty;
            this.GroupDescription = string.Empty;
            this.IsCreateGroupPopUp = true;
            this.IsCreateGroupButtonEnable = false;
            this.IsMainView = false;
        }

        /// <summary>
        /// Copies the chosen group's title, description and Id into the form fields. Typing then
        /// changes only the copies, and the group in the list keeps its values until a save reloads
        /// the list.
        /// </summary>
        private void OnEditCreateGroupPopup(object obj)
        {
            ErrorMessage = string.Empty;
            var group = obj as CustomersGroup;
            this.GroupName = group.Title;
            this.GroupDescription = group.Description;
            this.Id = group.Id;
            this.IsEditGroupPopUp = true;
            this.IsCreateGroupButtonEnable = false;
            this.IsMainView = false;
        }

        /// <summary>
        /// Asks for confirmation and sends the delete only on Yes; on an OK status it shows the
        /// Message text from the response and reloads the list.
        /// </summary>
        private void OnDeleteCreateGroupPopup(object obj)
        {
            var group = obj as CustomersGroup;
            if (MessageBox.Show("Do you want to delete", "Delete", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                POSDataAccess.DeleteGroup(new { Id = group.Id }, _DeleteGroup =>
                  {
                      if (_DeleteGroup.StatusCode == HttpStatusCode.Unauthorized)
                      {
                          this.LogoutonUnAuthorizedAccess();
                          return;
                      }
                      if (_DeleteGroup.StatusCode == HttpStatusCode.OK)
                      {
                          // The alert and the reload are posted to the dispatcher so they run on
                          // the UI thread.
                          Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                          {
                              CustomersGroupResponseBody resPackage = JsonConvert.DeserializeObject<CustomersGroupResponseBody>(_DeleteGroup.Content);
                              JObject.Parse(_DeleteGroup.Content).SelectToken("Message").Value<JValue>().ToString();
                              AlertManager.ShowAlert(resPackage.Message, null, 2000);
                              this.OnViewLoaded();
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
        /// Validates the form, sends a new group for the selected club and returns to the list at
        /// once, without waiting for the response.
        /// </summary>
        private void OnCreateGroup(object obj)
        {
            // Trim makes whitespace count as empty, so a name of "  " fails the check and the form
            // stays open with an error.
            if (!string.IsNullOrEmpty(this.GroupName.Trim()) && !string.IsNullOrEmpty(this.GroupDescription.Trim()))
            {
                ErrorMessage = string.Empty;

                // The button stays disabled while the request is pending. It is re-enabled on
                // failure or Unauthorized, and on success by the reload in OnViewLoaded.
                IsCreateGroupButtonEnable = false;
                // Id is sent as an empty string here, while OnEditGroup sends the same shape with
                // the stored Id.
                POSDataAccess.CreateGroup(new { Id = "", ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Title = this.GroupName, Description = this.GroupDescription }, _createGroup =>
                {
                    if (_createGroup.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        IsCreateGroupButtonEnable = true;
                        return;
                    }
                    if (_createGroup.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert("Group added successfully", null, 2000);
                            this.OnViewLoaded();
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                        IsCreateGroupButtonEnable = true;
                    }
                });

                // These lines run right after the request is issued, so the form is cleared and
                // closed even if the server later reports a failure.
                this.GroupName = string.Empty;
                this.GroupDescription = string.Empty;

                this.IsCreateGroupPopUp = false;
                this.IsMainView = true;
            }
            else
            {
                // Keeps the form open with the button disabled and shows the message.
                this.IsCreateGroupPopUp = true;
                IsCreateGroupButtonEnable = false;
                this.ErrorMessage = "Please enter Group name and Description";
            }
        }

        /// <summary>
        /// Follows the same flow as OnCreateGroup but sends the stored Id, and closes the edit form
        /// instead of the create form.
        /// </summary>
        private void OnEditGroup(object obj)
        {
            // IsNullOrWhiteSpace gives the same result as the trim check in OnCreateGroup: blank
            // or whitespace-only input is rejected.
            if (!string.IsNullOrWhiteSpace(this.GroupName) && !string.IsNullOrWhiteSpace(this.GroupDescription))
            {
                ErrorMessage = string.Empty;

                IsCreateGroupButtonEnable = false;
                POSDataAccess.CreateGroup(new { Id = this.Id, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Title = this.GroupName, Description = this.GroupDescription }, _createGroup =>
                {

                    if (_createGroup.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        this.LogoutonUnAuthorizedAccess();
                        IsCreateGroupButtonEnable = true;
                        return;
                    }
                    if (_createGroup.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert("Group edited successfully", null, 2000);
                            this.OnViewLoaded();
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                        IsCreateGroupButtonEnable = true;
                    }

                });

                this.GroupName = string.Empty;
                this.GroupDescription = string.Empty;

                this.IsEditGroupPopUp = false;
                this.IsMainView = true;
            }
            else
            {
                this.IsEditGroupPopUp = true;
                IsCreateGroupButtonEnable = false;
                this.ErrorMessage = "Please enter Group name and Description";
            }

        }

        /// <summary>
        /// Resets the list view and form state, then fetches the club's groups; create, edit and
        /// delete call it again to refresh after a success.
        /// </summary>
        private void OnViewLoaded()
        {
            this.IsMainView = true;
            ErrorMessage = string.Empty;
            IsCreateGroupButtonEnable = true;
            // IsBusy is cleared when the response arrives, whatever its status.
            this.IsBusy = true;

            POSDataAccess.CustomersGroups(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId }, _CustomersGroup =>
            {
                if (_CustomersGroup.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.IsBusy = false;
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                if (_CustomersGroup.StatusCode == HttpStatusCode.OK)
                {
                    // The response is parsed inside the callback, and only the assignment to
                    // Groups and the IsBusy reset are posted to the dispatcher.
                    CustomersGroupResponseBody resPackage = JsonConvert.DeserializeObject<CustomersGroupResponseBody>(_CustomersGroup.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Builds a new collection from the response's records and assigns it, so
                        // the old list is replaced in full.
                        this.Groups = new ObservableCollection<CustomersGroup>(resPackage.Record.CustomersGroup);
                        this.IsBusy = false;
                    }));
                }
                else
                {
                    this.IsBusy = false;
                    MessageBox.Show("Something went wrong");
                }
            });

        }

        #endregion

    }
}
