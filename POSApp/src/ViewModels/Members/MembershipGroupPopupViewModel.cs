/*
 * Backs a popup that lists, adds, edits and deletes the sub-account members of one membership
 * group. When the view loads, the group's "SubAccount" members are fetched and placed in the bound
 * collections. A successful add or edit fetches the list again, and a successful delete removes
 * the row locally. Each server call takes a callback that may run off the UI thread, so bound
 * state is updated through the WPF dispatcher. IsBusy, IsSaveEnable and the edit flags on
 * CourseSelectedMemberShipObject drive the view's busy indicator, save button and row editing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Windows.Input;
using POSApp.ViewModels;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System.Net;
using Telerik.Windows.Controls;
using Microsoft.Practices.Prism.Commands;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using POSApp.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Models;
using System.Windows;

namespace POSApp.ViewModels.Members
{
    public class MembershipGroupPopupViewModel : ViewModelBase
    {
        #region Variables
        Membership user;

        private bool isBusy;
        /// <summary>
        /// The member whose group is managed: MembershipGroupId picks the group, CustomerId is sent
        /// as AddedBy on adds, and UserId is sent on edits.
        /// </summary>
        public POSApp.Data.DataModels.Settings.Membership User
        {
            get { return user; }
            set { user = value; }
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

        private string emailId;

        public string EmailId
        {
            get { return emailId; }
            set
            {
                emailId = value;
                RaisePropertyChanged("EmailId");
            }
        }


        /// <summary>
        /// Starts true, is set false while an add request is in flight, and is set true again when
        /// an OK or non-OK reply arrives, which blocks double submits.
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

        /// <summary>
        /// Holds the editable/read-only flags used by the edit handlers; the constructor creates it
        /// so those handlers never see null.
        /// </summary>
        private CourseMemberShip courseSelectedMemberShipObject;

        public CourseMemberShip CourseSelectedMemberShipObject
        {
            get { return courseSelectedMemberShipObject; }
            set { courseSelectedMemberShipObject = value; RaisePropertyChanged("CourseSelectedMemberShipObject"); }
        }

        /// <summary>
        /// After PopulateRecord this and MembershipList refer to the same collection instance, so
        /// removing a row here on delete also removes it from MembershipList.
        /// </summary>
        private ObservableCollection<CourseMemberShip> courseMemberShipList;

        public ObservableCollection<CourseMemberShip> CourseMemberShipList
        {
            get { return courseMemberShipList; }
            set
            {
                courseMemberShipList = value;
                RaisePropertyChanged("CourseMemberShipList");
            }
        }

        private ObservableCollection<CourseMemberShip> membershipList;

        public ObservableCollection<CourseMemberShip> MembershipList
        {
            get { return membershipList; }
            set
            {
                membershipList = value;
                RaisePropertyChanged("MembershipList");
            }
        }

        /// <summary>
        /// Set true after a successful add (status 1) or any OK edit reply; nothing in this class
        /// resets it.
        /// </summary>
        private bool isSuccess;

        public bool IsSuccess
        {
            get { return isSuccess; }
            set {  isSuccess = value;  RaisePropertyChanged("IsSuccess"); }
        }

        /// <summary>
        /// Raised only after an add whose server status is 1, with null sender and null args.
        /// </summary>
        public event EventHandler AfterSuccess;
        #endregion

        #region Commands
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SaveSubAccountCommand { get; set; }

        public ICommand EditSubAccountCommand { get; set; }

        public ICommand SaveEditedSubAccountCommand { get; set; }

        public ICommand DeleteSubAccountCommand { get; set; }
        #endregion

        #region Local Variables

        /// <summary>
        /// Role filter sent with the group lookup, so only members with this role come back.
        /// </summary>
        string membershipGroupRole = "SubAccount";

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the user and wires commands; no data is fetched until ViewLoadedCommand
        /// runs.
        /// </summary>
        public MembershipGroupPopupViewModel(Membership user)
        {
            User = user;
            CourseSelectedMemberShipObject = new CourseMemberShip();
            InitCommand();
        }
        #endregion

        #region Methods
        // Assign Commands
        void InitCommand()
        {
            // Add and load take no parameter, while edit, delete and save-edit use
            // DelegateCommand<object> so the view can pass the row as the command parameter.
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SaveSubAccountCommand = new DelegateCommand(OnSaveSubAccount);
            EditSubAccountCommand = new DelegateCommand<object>(OnEditSubAccount);
            DeleteSubAccountCommand = new DelegateCommand<object>(OnDeleteSubAccount);
            SaveEditedSubAccountCommand = new DelegateCommand<object>(OnSaveEditedSubAccount);
        }

        /// <summary>
        /// This method is useful to populate records when view is loaded
        /// </summary>
        public void ViewLoaded()
        {
            PopulateRecord();
        }

        /// <summary>
        /// Expects a CourseMemberShip row as the parameter; the confirmation box defaults to No, so
        /// dismissing it with Enter leaves the row alone.
        /// </summary>
        private void OnDeleteSubAccount(object obj)
        {
            var membership = obj as CourseMemberShip;

            //Asks if user really want to delete user
            var userChoice = MessageBox.Show("Do you want to delete Membership '" + membership.FirstName +" " + membership.LastName + "' ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question,
                MessageBoxResult.No);

            if (userChoice == MessageBoxResult.Yes)
            {
                IsBusy = true;
                // The delete request carries the id of the user who is logged in, not the group
                // owner in User.
                membership.UserId = DataAccess.GetLoggedInUser().Id;
                DataAccess.DeleteSubMemberMembership(membership, async (x) =>
                {
                    IsBusy = false;

                    BaseResponseBody response = x.StatusCode == HttpStatusCode.NotFound
                        ? null
                        : JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);

                    // A 404 gives a null response and the generic failure alert. Otherwise a zero
                    // Status is treated as an error, and any non-zero Status counts as a delete.
                    if (response == null)
                    {
                        // The callback is async and may run off the UI thread, so alerts are
                        // marshalled to the dispatcher.
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert("Failed to Delete Membership. Try again later.");
                        }));
                    }
                    else if (response.Status == 0)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RadWindow.Alert("Error: " + response.Message);
                        }));
                    }
                    else
                    {
                        await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Removal happens on the UI thread because the collection is bound to
                            // the view; no fresh fetch follows a delete.
                            CourseMemberShipList.Remove(membership);
                            AlertManager.ShowAlert("User Deleted Successfully!");
                        }));
                    }
                });
            }
        }

        /// <summary>
        /// Validates the edited row and sends its trimmed values; the row itself is the
        /// CommandParameter.
        /// </summary>
        private  void OnSaveEditedSubAccount(object obj)
        {
            var membership = obj as CourseMemberShip;
            // The checks run in order and the first failing one shows its message and returns.
            // Example: FirstName "Ann", LastName "  " passes the first two checks and stops at
            // "Please Enter Last name."
            if(string.IsNullOrWhiteSpace(membership.FirstName) && string.IsNullOrWhiteSpace(membership.LastName))
            {
                MessageBox.Show("Fields can not be empty.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            else
            {
                // The first-name prompt appears only when LastName and Email are both something
                // other than the empty string; otherwise the chain falls through to the later
                // checks.
                if (string.IsNullOrWhiteSpace(membership.FirstName) && membership.LastName != string.Empty && membership.Email != string.Empty)
                {
                    MessageBox.Show("Please Enter First name.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(membership.LastName) && membership.FirstName != string.Empty)
                    {
                        MessageBox.Show("Please Enter Last name.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    else
                    {
                        // Email is optional: it is checked for format only when it is non-blank
                        // after trimming.
                        if (!string.IsNullOrEmpty(membership.Email?.Trim()))
                        {
                            if (!CommonFunctions.IsEmailValid(membership.Email.Trim()))
                            {
                                MessageBox.Show("Please Enter Valid Email", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }


                    }
                }
            }


            // The request is sent only when both names are non-blank, so a case that passed the
            // prompts without both names returns without any message. Example: FirstName blank,
            // LastName "Lee", Email "" shows no prompt and sends nothing.
            if (!string.IsNullOrWhiteSpace(membership.FirstName) && !string.IsNullOrWhiteSpace(membership.LastName))
            {
                IsBusy = true;


                // Club id comes from the course selected in ApplicationData; the row's own ID and
                // MembershipGroupId identify what is updated.
                POSDataAccess.EditSubAccountDetails(new
                {
                    Id = membership.ID,
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    UserId = User.UserId,
                    FirstName = membership.FirstName.Trim(),
                    LastName = membership.LastName.Trim(),
                    Email = membership.Email?.Trim(),
                    MembershipGroupId = membership.MembershipGroupId,


                }, (xx) =>
                {
                    // 401 logs out; 200 is handled on the dispatcher; any other code goes to the
                    // shared error handler.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsBusy = false;
                                JObject jObject = JObject.Parse(xx.Content);
                                long status = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());

                                // The server's Message is shown for 2000 ms whatever its Status.
                                // The list is then fetched again and the row editor is returned to
                                // read-only mode.
                                AlertManager.ShowAlert(((object)jObject.SelectToken("Message").Value<JValue>()).ToString(), (string)null, 2000);
                                PopulateRecord();
                                CourseSelectedMemberShipObject.EditChangeVisibility = false;
                                CourseSelectedMemberShipObject.IsReadOnlyMode = true;

                                IsSuccess = true;
                                
                            }));
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                });




            }
        }

        /// <summary>
        /// Switches the shared selection object into edit mode; the passed row is not used here.
        /// </summary>
        private void OnEditSubAccount(object obj)
        {
            CourseSelectedMemberShipObject.EditChangeVisibility = false;
            CourseSelectedMemberShipObject.IsReadOnlyMode = false;
            
        }

        /// <summary>
        /// Same validation order as editing a row, but it reads the form's FirstName, LastName and
        /// EmailId properties.
        /// </summary>
        public void OnSaveSubAccount()
        {

            if (string.IsNullOrWhiteSpace(FirstName) && string.IsNullOrWhiteSpace(LastName))
            {
                MessageBox.Show("Fields can not be empty.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(FirstName) && LastName != string.Empty)
                {
                    MessageBox.Show("Please Enter First name.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(LastName) && FirstName != string.Empty)
                    {
                        MessageBox.Show("Please Enter Last name.", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(EmailId?.Trim()))
                        {
                            if (!CommonFunctions.IsEmailValid(EmailId?.Trim()))
                            {
                                MessageBox.Show("Please Enter Valid Email", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                        }


                    }
                }
            }


            // As with edits, the call is made only when both names are non-blank.
            if (!string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName))
            {
                IsSaveEnable = false;
                IsBusy = true;
                // A blank or whitespace email becomes null, not an empty string. Example: "  "
                // trims to "" and is sent as null.
                string email = EmailId?.Trim();
                if (string.IsNullOrEmpty(email))
                {
                    email = null;
                }
                // The new sub-account joins the owner's group, with the owner's CustomerId
                // recorded as AddedBy.
                POSDataAccess.AddSubAccountDetails(new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    AddedBy = User.CustomerId,
                    FirstName = FirstName.Trim(),
                    LastName = LastName.Trim(),
                    Email = email,
                    MembershipGroupId = User.MembershipGroupId


                }, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                IsBusy = false;
                                JObject jObject = JObject.Parse(xx.Content);
                                long status = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());

                                AlertManager.ShowAlert(((object)jObject.SelectToken("Message").Value<JValue>()).ToString(), (string)null, 2000);
                                // Only status 1 clears the form, fetches the list again and raises
                                // AfterSuccess; any other status keeps what was entered so it can
                                // be corrected after the server's message.
                                if (status == 1)
                                {
                                    FirstName = string.Empty;
                                    LastName = string.Empty;
                                    EmailId = string.Empty;
                                    PopulateRecord();
                                    IsSuccess = true;
                                    AfterSuccess(null, null);
                                }
                                // The save button is turned back on for both success and
                                // server-side rejection.
                                IsSaveEnable = true;

                            }));
                        }
                        else
                        {
                            // On a non-OK reply the save button is also turned back on, so another
                            // attempt is possible.
                            HandleUnprocessableResponseErrorMessage(true);
                            IsSaveEnable = true;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Fetches the group's sub-account members and replaces both bound collections; ViewLoaded,
        /// add and edit all call it.
        /// </summary>
        public void PopulateRecord()
        {
            IsBusy = true;
            // Without a group id there is nothing to query, so busy is cleared and a message is
            // shown instead of a request.
            if (User.MembershipGroupId.HasValue)
            {


                POSDataAccess.GetMembershipGroupDetail(User.MembershipGroupId, membershipGroupRole, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                              {
                                  IsBusy = false;
                                  // The typed body supplies the rows from
                                  // Record.MembershipGroup.CourseMembers.
                                  SubAccountMembershipsListingResponseBody responseObject = JsonConvert.DeserializeObject<SubAccountMembershipsListingResponseBody>(xx.Content);
                                  // A new collection is assigned instead of mutating the old one,
                                  // so the property setters raise change notifications and
                                  // bindings pick up the new list.
                                  MembershipList = new ObservableCollection<CourseMemberShip>(responseObject.Record.MembershipGroup.CourseMembers);
                                  CourseMemberShipList = MembershipList;
                                  JObject jObject = JObject.Parse(xx.Content);
                                  long status = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                                  string message = jObject.SelectToken("Message").Value<JValue>().ToString();

                              }));
                        }
                        else
                        {
                            HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                });

            }
            else
            {
                IsBusy = false;
                // The lookup needs a group id, so a member without one is stopped here.
                MessageBox.Show("This feature is not avvailable for this membeship");
            }

           
        }

        #endregion
    }
}
