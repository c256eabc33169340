/*
 * Shows and edits the logged-in user's own profile and lets them change their password, talking to
 * the server through DataAccess callbacks. Construction clears the password fields and starts
 * LoadUserAsync, which fetches every user of the selected club's course and copies the current
 * user's record into the bound properties. Submit validates the profile fields, sends them through
 * SaveCourseUser and reloads on success. ChangePassword validates the three password fields and
 * sends them through SaveNewPassword. Each response handler logs out on Unauthorized, raises an
 * alert on failure, and routes UI updates through the application dispatcher, re-enabling controls
 * once the outcome is shown.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using RadWindow = Telerik.Windows.Controls.RadWindow;


namespace POSApp.ViewModels
{
    /// <summary>
    /// NonShared creation means each MEF import of this type gets its own instance, so profile
    /// state is never shared between views.
    /// </summary>
    [Export(typeof(ManageProfileViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class ManageProfileViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {


        /// <summary>
        /// MEF assigns these imports after the object is constructed, so they are still null while
        /// the constructor runs.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

       
        private string title;
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

       private string userName;
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                RaisePropertyChanged("UserName");
            }
        }

       private string firstName;
        public string FirstName
        {
            get { return firstName; }
            set
            {
                firstName = value;
                RaisePropertyChanged("FirstName");
            }
        }
        public int ID { get; set; }

        private string lastName;
        public string LastName
        {
            get { return lastName; }
            set
            {
                lastName = value;
                RaisePropertyChanged("LastName");
            }
        }

        private string email;
        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                RaisePropertyChanged("Email");
            }
        }



        private string phoneNo;
        public string PhoneNo
        {
            get { return phoneNo; }
            set
            {
                phoneNo = value;
                RaisePropertyChanged("PhoneNo");
            }
        }
        private List<IDNamePair> userTypes;
        private IDNamePair selectedUserType;

        private string currentpassword;
        public string CurrentPassword
        {
            get { return currentpassword; }
            set
            {
                currentpassword = value;
                RaisePropertyChanged("CurrentPassword");
            }
        }
        private string newpassword;
        public string NewPassword
        {
            get { return newpassword; }
            set
            {
                newpassword = value;
                RaisePropertyChanged("NewPassword");
            }
        }

        private string retypepassword;
        public string Retypepassword
        {
            get { return retypepassword; }
            set
            {
                retypepassword = value;
                RaisePropertyChanged("Retypepassword");
            }
        }
        private long? lSEntityId;
        public long? LSEntityId
        {
            get { return lSEntityId; }
            set
            {
                lSEntityId = value;
                RaisePropertyChanged("LSEntityId");
            }
        }

        /// <summary>
        /// Starts true so the view shows as busy before the first load reply; LoadUserAsync sets it
        /// again and its callback clears it.
        /// </summary>
        private bool isBusy = true;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Turned off while a profile save or the initial load is pending; each response path that
        /// shows an outcome turns it back on, except the Unauthorized path, which logs out instead.
        /// </summary>
        private bool isControlEnabled = true;
        public bool IsControlsEnabled
        {
            get { return isControlEnabled; }
            set
            {
                isControlEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");
            }
        }
        public ObservableCollection<CourseUser> CurrentUserData
        {
            get { return GetPropertyValue<ObservableCollection<CourseUser>>(); }
            set
            {
                SetPropertyValue(value);
            }
        }

        public ICommand SubmitCommand { get; set; }
        public ICommand ChangePasswordCommand { get; set; }
        #region RefreshCoureUserprofileEvents

        /// <summary>
        /// Holds the caller's refresh handler only when one is passed in; otherwise it stays null.
        /// </summary>
        private EventHandler refreshProfileListEvent { get; set; }

        #endregion

        private string isSelectedColor;
        private ManageProfileView manageProfileView;

        public string IsSelectedColor
        {
            get { return isSelectedColor; }
            set
            {
                isSelectedColor = value;
                RaisePropertyChanged("IsSelectedColor");
            }
        }

        /// <summary>
        /// The user argument is not read here; the profile comes from the server via LoadUserAsync,
        /// which runs without being awaited, so the constructor returns before data arrives.
        /// </summary>
        public ManageProfileViewModel(CourseUser user ,EventHandler RefreshProfileListEvent, ManageProfileView manageProfileView)
        {
            this.manageProfileView = manageProfileView;
            if (RefreshProfileListEvent != null)
            {
                refreshProfileListEvent = RefreshProfileListEvent;
            }
            Cleardata();
            SubmitCommand = new DelegateCommand(Submit);
            ChangePasswordCommand = new DelegateCommand(ChangePassword);
            LoadUserAsync();
        }
        /// <summary>
        /// A save request is sent only when every required profile field is filled in.
        /// </summary>
        private void Submit()
        {
            if (Validate())
            {
                SaveCourseUser();
            }
        }
        /// <summary>
        /// Resets all three password inputs; it runs at construction and again after a successful
        /// password change.
        /// </summary>
        private void Cleardata()
        {
            CurrentPassword = null;
            NewPassword = null;
            Retypepassword = null;
        }
        /// <summary>
        /// The request goes out only after the local password checks pass.
        /// </summary>
        private void ChangePassword()
        {

            if (ChangePasswordvalidation())
            {
                SaveNewPassword();
            }
        }
        /// <summary>
        /// Builds the password-change payload from the current ID, the selected club and the
        /// logged-in user's id. Only CurrentPassword and NewPassword are sent, because
        /// Retypepassword is used only for the local match check.
        /// </summary>
        private CourseUser GetPasswordInfo()
        {


            return new CourseUser
            {
                ID=ID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                
                 CurrentPassword=CurrentPassword,
                 NewPassword = NewPassword,
                 UserId = DataAccess.GetLoggedInUser().Id,
                LSEntity = GetEntitylist(),
                
                
              
            };

        }
        /// <summary>
        /// Wraps the stored LSEntityId together with the fixed entity type strings used in the
        /// password payload.
        /// </summary>
        private LSEntity GetEntitylist()
        {
            return new LSEntity
            {
                EntityType = "GF_AdminUsers",
                LSEntityId = LSEntityId,
                LSEntityType = "Employee",
            
            };
        }
        /// <summary>
        /// Sends the password change and handles the reply in an async callback. UI work is awaited
        /// through Dispatcher.BeginInvoke, so each alert and each control change finishes before
        /// the callback returns.
        /// </summary>
        private void SaveNewPassword()
        {
            
            // The response handler parses the body only when the status is OK; the inner status
            // checks follow the same order as the profile save.
            DataAccess.AddUpdatePassword(GetPasswordInfo(), async x =>
            {


                if (x.StatusCode == HttpStatusCode.OK)
                {

                    var courseidResponse = JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                    BaseResponseBody courseUsersResponse = null;
                    if (x.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (x.StatusCode == HttpStatusCode.NotFound)
                    {
                        courseUsersResponse = null;
                    }

                    if (x.StatusCode == HttpStatusCode.OK)
                    {
                        courseUsersResponse = JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                    }
                    else
                    {
                        HandleUnprocessableResponseErrorMessage();
                    }
                    if (courseUsersResponse == null)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert("Failed to Save Course User Information. Try again later.");
                            IsControlsEnabled = true;
                        }));
                        return;
                    }
                    if (courseUsersResponse.Status == (int)POSApp.Common.Enums.ResponseModelStatus.Error)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert($"Error: {courseUsersResponse.Message}");
                            IsControlsEnabled = true;
                        }));
                        return;
                    }
                    // On success, controls are re-enabled, a two-second notice is shown and the
                    // password fields are cleared.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsControlsEnabled = true;
                        AlertManager.ShowAlert("Password Updated Successfully!", "Fenvoria", 2000);

                        Cleardata();

                    }));
                    Cleardata();



                }
                else if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // An Unauthorized reply logs the session out and skips any alert.
                    LogoutonUnAuthorizedAccess();
                }
                else
                {
                    // Any other status, such as 404 or 500, shows the generic error handler's
                    // message and also a failure alert.
                    HandleUnprocessableResponseErrorMessage();
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Failed to Save Course User Information. Try again later.");
                        IsControlsEnabled = true;
                    }));
                }

                return;
            });

        }
        /// <summary>
        /// Every empty field and the mismatch are collected into a single alert. For example, a
        /// filled CurrentPassword with NewPassword "abc1" and Retypepassword "abc2" produces only
        /// the "Confirm Password does not match" line.
        /// </summary>
        private bool ChangePasswordvalidation()
        {
            bool validated = true;
            string message = string.Empty;
            CourseUser courseUser = GetUserInfo();
            if (String.IsNullOrWhiteSpace(CurrentPassword))
            {
                message += $"{Environment.NewLine}{" - CurrentPassword  Password is Empty"}";
                validated = false;
            }
            if (String.IsNullOrWhiteSpace(NewPassword))
            {
                message += $"{Environment.NewLine}{" - Password is Empty"}";
                validated = false;
            }
            if (String.IsNullOrWhiteSpace(Retypepassword))
            {
                message += $"{Environment.NewLine}{" - Retype Password is Empty"}";
                validated = false;
            }
            // The match test runs only when both new fields are filled, so an empty field reports
            // "is Empty" and never an extra mismatch.
            if (!string.IsNullOrWhiteSpace(NewPassword) && !string.IsNullOrWhiteSpace(Retypepassword) &&
                       NewPassword != Retypepassword)
            {
                message += $"{Environment.NewLine}{" - Confirm Password does not match"}";
                validated = false;
            }
     
            if (!validated)
            {
                // Each failed check adds a line starting with a newline, so the alert lists one
                // problem per line after the heading.
                HandleResponseMessage("Unable to Update Course User Information :" + message, null);
            }

            return validated;
        }

        /// <summary>
        /// Only first name, last name, user name and email are required. Whitespace counts as
        /// empty, and phone and colour are never checked.
        /// </summary>
        private bool Validate()
        {
            bool validated = true;
            string message = string.Empty;
            if (String.IsNullOrWhiteSpace(FirstName))
            {
                message += $"{Environment.NewLine}{" - First Name is Empty"}";
                validated = false;
            }
            if (String.IsNullOrWhiteSpace(LastName))
            {
                message += $"{Environment.NewLine}{" - Last Name is Empty"}";
                validated = false;
            }
            if (String.IsNullOrWhiteSpace(UserName))
            {
                message += $"{Environment.NewLine}{" - UserName is Empty"}";
                validated = false;
            }
            if (String.IsNullOrWhiteSpace(Email))
            {
                message += $"{Environment.NewLine}{" - Email Address is Empty"}";
                validated = false;
            }

            // With FirstName and Email blank, the message becomes the heading followed by " -
            // First Name is Empty" and " - Email Address is Empty" on separate lines.
            if (!validated)
            {
                HandleResponseMessage("Unable to Update Course User Information :" + message, null);
            }

            return validated;
        }
        /// <summary>
        /// Sends the edited profile and reacts to the reply, reloading from the server when the
        /// save succeeds.
        /// </summary>
        private void SaveCourseUser()
        {
            // Disabled here and re-enabled by every reply path except Unauthorized.
            IsControlsEnabled = false;
            CourseUser courseUser = GetUserInfo();
            // The update flag passed to AddUpdateCourseUser is fixed at false for this call.
            bool update = false;

            DataAccess.AddUpdateCourseUser(courseUser, update, async x =>
            {
                BaseResponseBody courseUsersResponse = null;
                // Unauthorized is checked first so the session ends before any parsing or alert.
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    courseUsersResponse = null;
                }

                // Only an OK body is parsed. NotFound and every other status leave the response
                // null, so they reach the failure alert after the generic error handler runs.
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    courseUsersResponse = JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                }
                // A null response covers both non-OK statuses and an OK body that deserialises to
                // null.
                if (courseUsersResponse == null)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Failed to Save Course User Information. Try again later.");
                        IsControlsEnabled = true;
                    }));
                    return;
                }
                // An OK reply can still report failure through its Status field, and that case
                // shows the server's message.
                if (courseUsersResponse.Status == (int)POSApp.Common.Enums.ResponseModelStatus.Error)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert($"Error: {courseUsersResponse.Message}");
                        IsControlsEnabled = true;
                    }));
                    return;
                }
                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsControlsEnabled = true;
                    AlertManager.ShowAlert("User Updated Successfully!", "Fenvoria", 2000);

                    // Reloading after a successful save makes the form show the values stored on
                    // the server.
                    LoadUserAsync();

                }));


                return;
            });
        }
        /// <summary>
        /// Requests all users of the selected course's club and picks out the logged-in user on the
        /// UI thread.
        /// </summary>
        private async Task LoadUserAsync()
        {

            // Busy is set before the request and cleared as soon as any reply arrives, whatever
            // its status.
            IsBusy = true;
            IsControlsEnabled = false;
            DataAccess.GetCourseUsers(ApplicationData.Instance.SelectedCourse.Club.ClubId, async x =>
            {
                CourseUsersResponse courseUsersResponse = null;
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    courseUsersResponse = null;
                }

                // Parsing follows the same order as the save handlers: Unauthorized first, then
                // OK-only parsing, then a null check.
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    courseUsersResponse = JsonConvert.DeserializeObject<CourseUsersResponse>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage();
                }

                // A failed load is reported with the same wording pattern the save handlers use.
                if (courseUsersResponse == null)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Failed to Save Course Details. Try again later.");
                        IsControlsEnabled = true;
                    }));
                    return;
                }
                if (courseUsersResponse.Status == (int)POSApp.Common.Enums.ResponseModelStatus.Error)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert($"Error: {courseUsersResponse.Message}");
                        IsControlsEnabled = true;
                    }));
                    return;
                }

                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsControlsEnabled = true;
                    // The collection is replaced with an empty one on each successful load, before
                    // the current user is looked up.
                    CurrentUserData = new ObservableCollection<CourseUser>();
                    User user = ApplicationData.Instance.CurrentUser;
                    // The logged-in user's Id is converted to a long and compared with each
                    // record's ID. For example, an Id of "42" selects the record whose ID is 42,
                    // and the first match wins.
                    CourseUser currentuser = courseUsersResponse.Record.Where(xx => xx.ID == Convert.ToInt64(user.Id)).FirstOrDefault();
                    // When no record matches, the bound fields keep whatever values they held
                    // before.
                    if (currentuser == null)
                    {
                        return;
                    }
                    ID = currentuser.ID;
                    FirstName = currentuser.FirstName;
                    LastName = currentuser.LastName;
                    UserName = currentuser.UserName;
                    PhoneNo = currentuser.Phone;
                    Email = currentuser.Email;
                    IsSelectedColor = currentuser.EmployeeColor;
                    currentuser.UserId = DataAccess.GetLoggedInUser().Id;

                }));
                return;
            });
        }
        /// <summary>
        /// Copies the bound profile fields into a new CourseUser with the selected club and the
        /// logged-in user's id.
        /// </summary>
        private CourseUser GetUserInfo()
        {
            CourseUser current = new CourseUser();           
            current.ID =  ID;
            current.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            current.FirstName = FirstName;
            current.LastName = LastName;
            current.UserName = UserName;
            current.Phone = PhoneNo;
            current.Email = Email;
            // A null colour leaves EmployeeColor at the new object's default instead of
            // overwriting it with null.
            if (IsSelectedColor != null) {
                current.EmployeeColor = IsSelectedColor;
            }

            // UserId is always the logged-in user's id, not the ID of the profile being edited.
            current.UserId = DataAccess.GetLoggedInUser().Id;

            return current;
        }
        /// <summary>
        /// Required by IPartImportsSatisfiedNotification, which MEF calls once the imports are set;
        /// nothing runs here.
        /// </summary>
        public void OnImportsSatisfied() {
        }
    }
}
