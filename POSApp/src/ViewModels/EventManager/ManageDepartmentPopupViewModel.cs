/*
 * Manages the departments of one event type for the currently selected club. The list is either
 * handed in by the caller or fetched. Add, rename and delete each send one request, and every
 * response goes through HandleChange. On an OK response with Status 1 it clears the input, sets
 * IsSuccess, raises AfterEdit and refetches the list. Requests are asynchronous, and list updates
 * and alerts are applied on the UI dispatcher. IsBusy is set before each request and cleared in
 * its callback, except when the server answers unauthorized and logout runs instead.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Lists the departments of the event's type and adds, renames and deletes them.
    /// </summary>
    public class ManageDepartmentPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Only its Type is read. A null event sends a null event type to the load and add calls.
        /// </summary>
        private readonly BanquetEvent eventobj;
        private ObservableCollection<EventTypeDepartment> eventTypeDepartments;
        private EventTypeDepartment selectedDepartment;
        private string newDepartment;
        private bool isBusy;

        /// <summary>
        /// Raised after each department change the server accepted.
        /// </summary>
        public event EventHandler AfterEdit;

        /// <summary>
        /// True once any change was saved, so the caller reloads its department list.
        /// </summary>
        public bool IsSuccess { get; set; }

        public ObservableCollection<EventTypeDepartment> EventTypeDepartments
        {
            get { return eventTypeDepartments; }
            set { eventTypeDepartments = value; RaisePropertyChanged("EventTypeDepartments"); }
        }

        public EventTypeDepartment SelectedDepartment
        {
            get { return selectedDepartment; }
            set { selectedDepartment = value; RaisePropertyChanged("SelectedDepartment"); }
        }

        /// <summary>
        /// Text of the department being added, or the new name of the one being edited.
        /// </summary>
        public string NewDepartment
        {
            get { return newDepartment; }
            set { newDepartment = value; RaisePropertyChanged("NewDepartment"); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public ICommand AddDepartmentCommand { get; set; }
        public ICommand SaveDepartmentCommand { get; set; }
        public ICommand DeleteDepartmentCommand { get; set; }

        /// <summary>
        /// A supplied collection is used as is, with no fetch. After a successful change
        /// LoadDepartments assigns a new collection, so the caller's collection is left stale;
        /// callers learn of changes through AfterEdit and IsSuccess.
        /// </summary>
        public ManageDepartmentPopupViewModel(BanquetEvent eventobj, ObservableCollection<EventTypeDepartment> eventTypeDepartment)
        {
            this.eventobj = eventobj;
            AddDepartmentCommand = new DelegateCommand(OnAddDepartment);
            SaveDepartmentCommand = new DelegateCommand<EventTypeDepartment>(OnSaveDepartment);
            DeleteDepartmentCommand = new DelegateCommand<EventTypeDepartment>(OnDeleteDepartment);
            if (eventTypeDepartment != null)
            {
                EventTypeDepartments = eventTypeDepartment;
            }
            else
            {
                LoadDepartments();
            }
        }

        /// <summary>
        /// Read on each use, so it follows the course selected at the time of the request.
        /// </summary>
        private long ClubId
        {
            get { return ApplicationData.Instance.SelectedCourse.Club.ClubId; }
        }

        private void LoadDepartments()
        {
            IsBusy = true;
            POSDataAccess.GetEventTypeDepartments(ClubId, eventobj?.Type, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                // IsBusy is cleared before the status check. A non-OK answer leaves the list
                // unchanged and shows no message.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<EventTypeDepartmentResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A missing response, Record or record list yields an empty collection, so
                        // the grid shows no rows instead of binding to null.
                        EventTypeDepartments = new ObservableCollection<EventTypeDepartment>(response?.Record?.EventTypeDepartmentRecord ?? new System.Collections.Generic.List<EventTypeDepartment>());
                    }));
                }
            });
        }

        private void OnAddDepartment()
        {
            // Blank or whitespace-only input is rejected with an alert and nothing is sent.
            if (string.IsNullOrWhiteSpace(NewDepartment))
            {
                AlertManager.ShowAlert("Please enter department");
                return;
            }
            // Builds a new department from the trimmed input for this club and event type. For
            // example, input "  Bar " is saved as "Bar".
            SaveDepartment(new EventTypeDepartment
            {
                ClubId = (int)ClubId,
                EventType = eventobj?.Type,
                Title = NewDepartment.Trim()
            });
        }

        /// <summary>
        /// Saves an edited row under the name typed in its cell.
        /// </summary>
        private void OnSaveDepartment(EventTypeDepartment department)
        {
            // A null row or blank input returns silently. Otherwise the row's Title is overwritten
            // with the trimmed NewDepartment before the request is sent, so the row object holds
            // the new title whatever the server answers.
            if (department == null || string.IsNullOrWhiteSpace(NewDepartment))
                return;
            department.Title = NewDepartment.Trim();
            SaveDepartment(department);
        }

        private void SaveDepartment(EventTypeDepartment department)
        {
            IsBusy = true;
            // Add and rename share this call and HandleChange, so both follow the same success
            // path.
            POSDataAccess.AddUpdateEventTypeDepartment(department, xx => HandleChange(xx));
        }

        private void OnDeleteDepartment(EventTypeDepartment department)
        {
            // Any answer other than Yes cancels the delete.
            if (department == null || MessageBox.Show("Are you sure, you want to Delete '" + department.Title + "' ?", "Delete Confirmation", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;
            IsBusy = true;
            // Sends the department's id together with the club id and its title.
            POSDataAccess.DeleteEventTypeDepartment(department.Id, ClubId, department.Title, xx => HandleChange(xx));
        }

        /// <summary>
        /// Reloads the list and tells the caller when the server accepted a change.
        /// </summary>
        private void HandleChange(RestSharp.IRestResponse xx)
        {
            // Unauthorized triggers logout and leaves IsBusy set.
            if (xx.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return;
            }
            IsBusy = false;
            if (xx.StatusCode != HttpStatusCode.OK)
            {
                MessageBox.Show("Something went wrong");
                return;
            }
            // Only Status 1 counts as success. Any other status still shows the server's Message
            // but changes nothing. For example, Status 0 with a duplicate-name message leaves the
            // input, list and IsSuccess as they were.
            var response = JsonConvert.DeserializeObject<Data.DataModels.BaseResponseBody>(xx.Content);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                AlertManager.ShowAlert(response.Message);
                if (response.Status == 1)
                {
                    // Nothing in this class resets IsSuccess, so once set it stays true for the
                    // popup's lifetime.
                    IsSuccess = true;
                    NewDepartment = string.Empty;
                    AfterEdit?.Invoke(this, EventArgs.Empty);
                    // Refetches the list so the grid shows the server's state after the change.
                    LoadDepartments();
                }
            }));
        }
    }
}
