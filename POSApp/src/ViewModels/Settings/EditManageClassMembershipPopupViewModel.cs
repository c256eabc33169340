/*
 * View model for a popup that lists, adds, renames and deletes membership classes for the club of
 * the currently selected course. Each command passes a request and a callback to POSDataAccess. A
 * 200 reply is parsed as JSON with Status and Message fields, and the message is shown with
 * AlertManager. On status 1 the success flags are raised, and the list is reloaded through
 * OnViewLoaded, which replaces MembershipClasses with the server's list. ClassName holds the add
 * form's text, and IsSaveEnable blocks Save while a rename is waiting for its reply.
 */
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using MvvmValidation;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views.Settings;
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    public class EditManageClassMembershipPopupViewModel : ViewModelBase
    {
        #region Public Properties/Commands

        /// <summary>
        /// The view passes the clicked row as the command parameter, and the handlers cast it to
        /// MembershipClass.
        /// </summary>
        public ICommand EditClassesCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand DeleteClassesCommand { get; set; }

        public ICommand UpdateClassesCommand { get; set; }

        public ICommand SaveClassesCommand { get; set; }

        private ObservableCollection<Models.SettingsSection> sections;
        public ObservableCollection<Models.SettingsSection> Sections
        {
            get => sections;
            set
            {
                sections = value;
                this.RaisePropertyChanged(nameof(Sections));
            }
        }

        private TeeSeason objSettingsSection;
        public TeeSeason ObjSettingsSection
        {
            get => objSettingsSection;
            set
            {
                objSettingsSection = value;
            }
        }

        /// <summary>
        /// Raised to true when an add or rename reply carries status 1.
        /// </summary>
        private bool isSuccess;
        public bool IsSuccess
        {
            get => isSuccess;
            set
            {
                isSuccess = value;
                this.RaisePropertyChanged(nameof(IsSuccess));
            }
        }

        /// <summary>
        /// Raised to true when a delete reply carries status 1, just before the list reloads.
        /// </summary>
        private bool isDeleteSuccess;
        public bool IsDeleteSuccess
        {
            get => isDeleteSuccess;
            set
            {
                isDeleteSuccess = value;
                this.RaisePropertyChanged(nameof(IsDeleteSuccess));
            }
        }

        /// <summary>
        /// Text of the add form; cleared after an add or a rename that returns status 1.
        /// </summary>
        private string className;

        public string ClassName
        {
            get
            {
                return className;
            }
            set
            {
                className = value;
                this.RaisePropertyChanged(nameof(ClassName));
            }
        }

        private string title;

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                this.RaisePropertyChanged(nameof(Title));
            }
        }

        private ObservableCollection<MembershipClass> membershipClasses;
        public ObservableCollection<MembershipClass> MembershipClasses
        {
            get => membershipClasses;
            set
            {
                membershipClasses = value;
                this.RaisePropertyChanged(nameof(MembershipClasses));
            }
        }

        private Models.SettingsSection selectedSection;
        public Models.SettingsSection SelectedSection
        {
            get => selectedSection;
            set
            {
                selectedSection = value;
                this.RaisePropertyChanged(nameof(SelectedSection));
            }
        }

        private DateTime? startDate;

        public DateTime? StartDate
        {
            get => startDate;
            set
            {
                startDate = value;
                this.RaisePropertyChanged(nameof(StartDate));
            }
        }

        private DateTime? endDate;
        public DateTime? EndDate
        {
            get => endDate;
            set
            {
                endDate = value;
                this.RaisePropertyChanged(nameof(EndDate));
            }
        }
        bool isBusy;

        public ICommand CancelClassesCommand { get; set; }

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                this.RaisePropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// Starts true so Save works before any rename; OnUpdateClasses turns it off until a reply
        /// comes back.
        /// </summary>
        private bool isSaveEnable = true;
        public bool IsSaveEnable
        {
            get => isSaveEnable;
            set
            {
                isSaveEnable = value;
                this.RaisePropertyChanged(nameof(IsSaveEnable));
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// ViewLoadedCommand is non-generic because OnViewLoaded takes no parameter; the other
        /// commands take an object so the view can pass the row.
        /// </summary>
        public EditManageClassMembershipPopupViewModel()
        {
            ObjSettingsSection = new TeeSeason();
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            EditClassesCommand = new DelegateCommand<object>(OnEditClasses);
            UpdateClassesCommand = new DelegateCommand<object>(OnUpdateClasses);
            SaveClassesCommand = new DelegateCommand<object>(OnSaveClasses);
            DeleteClassesCommand = new DelegateCommand<object>(OnDeleteClasses);
            CancelClassesCommand = new DelegateCommand<object>(OnCancelClasses);
        }

        /// <summary>
        /// Reloading replaces every row with the server's copy, so text typed into a row that was
        /// put in edit mode is dropped.
        /// </summary>
        private void OnCancelClasses(object obj)
        {
            OnViewLoaded();
        }

        private void OnDeleteClasses(object obj)
        {
            // Precondition: the parameter must be a MembershipClass; for any other value the cast
            // yields null and reading ID throws.
            var objMembership = obj as MembershipClass;
            long id = objMembership.ID;

            // Nothing is sent unless the user answers Yes.
            if (MessageBox.Show("Do you want to delete Class?", "Fenvoria", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                IsBusy = true;

                POSDataAccess.DeleteMembershipClasses(id, (response) =>
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Work that changes bound state runs through the application dispatcher,
                        // so it executes on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var rawObject = JObject.Parse(response.Content);
                            // Status arrives as a token and is parsed with long.Parse, so a
                            // missing or non-numeric Status throws at this point.
                            long status = long.Parse(rawObject.SelectToken("Status").Value<JValue>().ToString());
                            AlertManager.ShowAlert(rawObject.SelectToken("Message").Value<JValue>().ToString());
                            objMembership.IsrowEnabled = true;

                            // Only status 1 counts as success, and only then is the list reloaded.
                            if (status == 1)
                            {
                                IsDeleteSuccess = true;
                                OnViewLoaded();
                            }
                        }));
                    }
                    else if (response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        // A 401 reply is handed to LogoutonUnAuthorizedAccess, and every other
                        // non-200 code goes to HandleUnprocessableResponseErrorMessage with true.
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                });
                IsBusy = false;
            }
        }

        private void OnSaveClasses(object obj)
        {
            string result = string.Empty;

            // Validation gathers message lines before any request. For example, a ClassName of "
            // " yields the message "Unable to Add Class :" followed by a new line and " - Class
            // Title is Empty".
            if (string.IsNullOrWhiteSpace(ClassName))
            {
                result += $"{Environment.NewLine}{" - Class Title is Empty"}";
            }

            if (!string.IsNullOrEmpty(result))
            {
                HandleResponseMessage("Unable to Add Class :" + result);
                IsBusy = false;
                return;
            }

            IsBusy = true;
            // The body carries the title and the ClubId of the selected course's club, which is
            // the same key OnViewLoaded uses to fetch the list.
            POSDataAccess.AddMembershipClasses(new { ClassTitle = ClassName, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId }, (response) =>
            {
                // Only a 200 reply is acted on in this callback.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var rawObject = JObject.Parse(response.Content);
                        long status = long.Parse(rawObject.SelectToken("Status").Value<JValue>().ToString());
                        AlertManager.ShowAlert(rawObject.SelectToken("Message").Value<JValue>().ToString());
                        // The form is cleared only on status 1, but the list reloads after any 200
                        // reply.
                        if (status == 1)
                        {
                            IsSuccess = true;
                            ClassName = string.Empty;
                        }
                        OnViewLoaded();
                    }));
                }
            });
            IsBusy = false;
        }

        /// <summary>
        /// Sends the row's current Title as the new name. Save stays disabled until a reply
        /// arrives.
        /// </summary>
        private void OnUpdateClasses(object obj)
        {
            IsSaveEnable = false;
            IsBusy = true;
            // Same precondition as delete: the parameter must be a MembershipClass row.
            var objSettings = obj as MembershipClass;

            // The new title is read from the row itself, and the row's ID is passed separately
            // from the body, which has the same shape as the add request.
            POSDataAccess.UpdateMembershipClasses(new { ClassTitle = objSettings.Title, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId }, objSettings.ID, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var rawObject = JObject.Parse(response.Content);
                        long status = long.Parse(rawObject.SelectToken("Status").Value<JValue>().ToString());
                        AlertManager.ShowAlert(rawObject.SelectToken("Message").Value<JValue>().ToString());
                        
                        // Save is re-enabled before the status is checked, so a rename the server
                        // rejects can be retried.
                        IsSaveEnable = true;
                        if (status == 1)
                        {
                            IsSuccess = true;
                            ClassName = string.Empty;
                        }
                        OnViewLoaded();
                    }));
                }
                else
                {
                    // A non-200 reply only re-enables Save and shows no message.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsSaveEnable = true;
                    }));
                }
            });

            IsBusy = false;
        }

        private void OnEditClasses(object obj)
        {
            var objSettings = obj as MembershipClass;
            // Sets the row's IsrowEnabled flag and sends nothing to the server.
            objSettings.IsrowEnabled = true;
        }
        /// <summary>
        /// Fetches the class list by the selected club's ID. A non-200 reply leaves
        /// MembershipClasses as it was.
        /// </summary>
        private void OnViewLoaded()
        {
            IsBusy = true;
            POSDataAccess.GetMembershipClassTypes(ApplicationData.Instance.SelectedCourse.Club.ClubId, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var rawObject = Newtonsoft.Json.JsonConvert.DeserializeObject<MembershipSettingResponse>(response.Content);
                    // A new collection is built on every load, so the bound list is replaced as a
                    // whole, and row objects held from before (such as a deleted row) are no
                    // longer in it.
                    MembershipClasses = new ObservableCollection<MembershipClass>(rawObject.Record.MembershipClassTypes);
                }
            });
            IsBusy = false;
        }
        #endregion
    }
}
