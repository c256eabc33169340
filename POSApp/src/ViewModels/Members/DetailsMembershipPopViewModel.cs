/*
 * Backs a popup that shows a membership's first name, last name, email and member number and
 * submits edits to the server. The constructor takes the host window, copies the membership from
 * it unless the window is in Add mode, and binds SubmitCommand to OnEdit. OnEdit prompts when
 * exactly one field is an empty string and submits through POSDataAccess only when all four are
 * non-empty. In the response callback it either alerts the server's error, or shows a short
 * confirmation, clears the fields and raises AfterSubmit. UI work in that callback is queued on
 * Application.Current.Dispatcher.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Member;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Members
{
    public class DetailsMembershipPopViewModel : ViewModelBase
    {
        private string firstName;
        private string lastName;
        private string email;
        private string membershipId;
        /// <summary>
        /// Has no change notification and is not assigned by the code here. Validate reads from it
        /// rather than from the bound text fields.
        /// </summary>
        private POSApp.Data.DataModels.Settings.Membership user;
        private bool isValid;
        /// <summary>
        /// Supplies Mode and the Membership being edited. OnEdit also reads Membership.ID from it
        /// when building the submit payload.
        /// </summary>
        private IAddEditMembershipWindow window;


        public string FirstName
        {
            get => firstName;
            set
            {
                firstName = value;
                RaisePropertyChanged(nameof(FirstName));
            }
        }

        public string LastName
        {
            get => lastName;
            set
            {
                lastName = value;
                RaisePropertyChanged(nameof(LastName));
            }

        }
        public string Email
        {
            get => email;
            set {
                email = value;
                RaisePropertyChanged(nameof(Email));
            }
        }

        public POSApp.Data.DataModels.Settings.Membership User
        {
            get => user;
            set
            {
                user = value;
            }
        }
        public string MembershipId { get => membershipId;
            set
            {
                membershipId = value;
                RaisePropertyChanged(nameof(MembershipId));
            }
        }

        public ICommand SubmitCommand { get; set; }
        public bool IsValid 
        {
            get{ return isValid; }
            set {
                isValid = value;
                RaisePropertyChanged(nameof(IsValid));
            } 
        }

        /// <summary>
        /// Raised on the UI dispatcher, with null sender and args, after a successful submit once
        /// the fields have been cleared.
        /// </summary>
        public event EventHandler AfterSubmit;

        public DetailsMembershipPopViewModel(IAddEditMembershipWindow detailsMembershipPop)
        {
            window = detailsMembershipPop;
            SubmitCommand = new DelegateCommand(OnEdit);

            // LoadInfo reads window.Membership directly, so the argument passed here is not used
            // inside it.
            LoadInfo(window.Membership);
        }

        private void LoadInfo(POSApp.Data.DataModels.Settings.Membership membership)
        {
            // In Add mode nothing is copied, so all four fields stay null until the user types.
            // This matters in OnEdit, whose prompts compare against "" and not null.
            if (this.window.Mode != WindowMode.Add)
            {
                this.FirstName = window.Membership.FirstName;
                this.LastName = window.Membership.LastName;
                this.Email = window.Membership.Email;
                this.MembershipId = window.Membership.MemberShipId;
            }
        }


        /// <summary>
        /// Returns false when any of User's first name, last name or email is null or whitespace,
        /// or when the string form of its ID is.
        /// </summary>
        private bool Validate()
        {
            bool isValid = true;
            string msg = string.Empty;
            if (string.IsNullOrWhiteSpace(User.FirstName))
            {
                msg += $"{Environment.NewLine}{" - First Name is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(User.LastName))
            {
                msg += $"{Environment.NewLine}{" - Last Name is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(User.Email))
            {
                msg += $"{Environment.NewLine}{" - Email Address is Empty"}";
                isValid = false;
            }

            if (string.IsNullOrWhiteSpace(User.ID.ToString()))
            {
                msg += $"{Environment.NewLine}{" - MembershipId Address is Empty"}";
                isValid = false;
            }

            return isValid;
        }

        public void OnEdit()
        {
           
            // Each of these four prompts fires only when its own field equals "" and the other
            // three are not "". For example, FirstName "" with the rest filled shows "Please Enter
            // FirstName.", but FirstName and LastName both "" matches none of them. A null field
            // never equals "".
            if (FirstName == "" && LastName != "" && Email != "" && MembershipId !="")
            {
                MessageBox.Show("Please Enter FirstName.");
                IsValid = false;
                return;
            }
            if (LastName == "" && FirstName != "" && Email != "" && MembershipId != "")
            {
                MessageBox.Show("Please Enter LastName.");
                IsValid = false;
                return;
            }

            if (Email == "" && FirstName != "" && LastName != "" && MembershipId != "")
            {
                MessageBox.Show("Please Enter Email.");
                IsValid = false;
                return;
            }

            if (MembershipId == "" && FirstName != "" && LastName != "" && Email != "")
            {
                MessageBox.Show("Please Enter MemberShipId.");
                IsValid = false;
                return;
            }

            // Submission happens only when all four fields are neither null nor ""; any other combination
            // returns silently, with no message.
            if (!string.IsNullOrEmpty(FirstName) && !string.IsNullOrEmpty(LastName) && !string.IsNullOrEmpty(Email) && !string.IsNullOrEmpty(MembershipId))
            {
               
                // MemberShipId in the payload carries the record's ID from window.Membership,
                // while MemberNo carries the MembershipId text the user edits. ClubId comes from
                // the club of the currently selected course.
                POSDataAccess.OnSubmit(
                    new
                    {
                        MemberShipId = (long?)window.Membership.ID == null ? (long?)null : (long?)window.Membership.ID,
                        ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                        FirstName = FirstName,
                        LastName = LastName,
                        Email = Email,
                        MemberNo = MembershipId
                    },
                    xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            this.LogoutonUnAuthorizedAccess();
                            return;
                        }
                        else if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // Message is read from the raw JSON here because the success alert
                            // below shows it.
                            JObject data = JObject.Parse(xx.Content);
                            long status = long.Parse(data.SelectToken("Status").Value<JValue>().ToString());
                            string message = data.SelectToken("Message").Value<JValue>().ToString();

                            var response = JsonConvert.DeserializeObject<BaseResponseBody>(xx.Content);

                            // Only Status 0 with a Message other than "success" counts as failure.
                            // Status 0 with "success", or any nonzero Status, falls through to the
                            // success path.
                            if (response.Status == 0 && response.Message != "success")
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    Telerik.Windows.Controls.RadWindow.Alert("Error: " + response.Message);
                                }));
                                return;
                            }

                            // Set on the callback's thread, before the queued UI work below runs.
                            IsValid = true;
                            
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Shows the server's message with 2000 as the third argument. It
                                // then clears the fields so the popup is ready for a new entry
                                // before AfterSubmit notifies the host.
                                AlertManager.ShowAlert(message, null, 2000);
                                FirstName = "";
                                LastName = "";
                                Email = "";
                                MembershipId = "";
                                AfterSubmit.Invoke(null, null);
                            }));
                        }
                        else
                        {
                            // Statuses other than 401 and 200 go to the shared handler, leaving
                            // the fields and IsValid unchanged.
                            this.HandleUnprocessableResponseErrorMessage(true);
                        }
                    }
                );
            }
        }



    }
}
