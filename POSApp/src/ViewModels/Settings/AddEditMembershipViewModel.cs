/*
 * Backs the add-or-edit membership dialog: the constructor binds the dialog's window and, for
 * anything but Add mode, copies the window's existing membership into the bound fields.
 * SubmitCommand runs Submit, which checks that every field is non-blank and then hands a
 * membership built from the fields to DataAccess.SaveMembership. The save callback decides the
 * outcome from the HTTP status and the response body's Status and Message. On success it closes
 * the window with a true DialogResult.
 */
using System;
using MvvmValidation;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using System.Net.Http;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using POSApp.Data.DataModels;
using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.IO.Packaging;
using System.Windows.Xps.Packaging;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    public class AddEditMembershipViewModel : ViewModelBase
    {
        string title;
        public string Title
        {
            get { return this.title; }
            set
            {
                this.title = value;
                this.RaisePropertyChanged("Title");
            }
        }

        string firstName;
        public string FirstName
        {
            get { return this.firstName; }
            set
            {
                this.firstName = value;
                this.RaisePropertyChanged("FirstName");
            }
        }

        string lastName;
        public string LastName
        {
            get { return this.lastName; }
            set
            {
                this.lastName = value;
                this.RaisePropertyChanged("LastName");
            }
        }

        string email;
        public string Email
        {
            get { return this.email; }
            set
            {
                this.email = value;
                this.RaisePropertyChanged("Email");
            }
        }

        string membershipId;
        public string MembershipId
        {
            get { return this.membershipId; }
            set
            {
                this.membershipId = value;
                this.RaisePropertyChanged("MembershipId");
            }
        }

        string confirmPassword;
        public string ConfirmPassword
        {
            get { return this.confirmPassword; }
            set
            {
                this.confirmPassword = value;
                this.RaisePropertyChanged("ConfirmPassword");
            }
        }

         string password;
        public string Password
        {
            get { return this.password; }
            set
            {
                this.password = value;
                this.RaisePropertyChanged("Password");
            }
        }

        /// <summary>
        /// Starts true, and the save callback sets it true again after a rejected or successful
        /// save.
        /// </summary>
        bool isControlEnabled = true;
        public bool IsControlsEnabled
        {
            get { return this.isControlEnabled; }
            set
            {
                isControlEnabled = value;
                this.RaisePropertyChanged("IsControlsEnabled");
            }
        }

        /// <summary>
        /// Starts false and becomes true only when the save callback gets past its early returns,
        /// that is on a successful save or on a non-OK, non-401 reply.
        /// </summary>
        bool isValid = false;
        public bool IsValid {
            get {
                return this.isValid;
            }
            set
            {
                this.isValid = value;
                this.RaisePropertyChanged("IsValid");
            }
        }

        protected ValidationHelper Validator { get; private set; }
        public ICommand SubmitCommand { get; set; }

        IAddEditMembershipWindow window;
        /// <summary>
        /// The window must supply Mode and Membership before this runs, because LoadInfo reads them
        /// at once to fill the fields before the dialog shows them.
        /// </summary>
        public AddEditMembershipViewModel(IAddEditMembershipWindow window)
        {
            this.window = window;
            SubmitCommand = new DelegateCommand(Submit);
            LoadInfo(window.Membership);
        }
        /// <summary>
        /// Leaves window and SubmitCommand unset, so Submit and LoadInfo have no window to read
        /// from this constructor.
        /// </summary>
        public AddEditMembershipViewModel()
        {
        }

        /// <summary>
        /// Any mode other than Add takes the update path, and the values come from
        /// window.Membership.
        /// </summary>
        void LoadInfo(Membership membership)
        {
            if (window.Mode == WindowMode.Add)
            {
                Title = "ADD NEW MEMBERSHIP";
            }
            else
            {
                Title = "UPDATE MEMBERSHIP";
                FirstName = window.Membership.FirstName;
                LastName = window.Membership.LastName;
                Email = window.Membership.Email;
                MembershipId = window.Membership.MemberShipId;
                Password = window.Membership.Password;
                ConfirmPassword = window.Membership.ConfirmPassword;
            }
        }

        /// <summary>
        /// When validation fails the user only sees the alert from Validate, and nothing is sent.
        /// </summary>
        public void Submit()
        {
            if (!Validate())
            {
                return;
            }
            SaveMembership();
        }

        /// <summary>
        /// Checks every field rather than stopping at the first gap, so one alert lists all blank
        /// fields; for example, blank FirstName and Password yield two lines under "Unable to Add
        /// Membership :".
        /// </summary>
        bool Validate()
        {
            bool isValid = true;
            string _log = string.Empty;
            if (string.IsNullOrWhiteSpace(FirstName))
            {
                _log += $"{Environment.NewLine}{" - First Name is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(LastName))
            {
                _log += $"{Environment.NewLine}{" - Last Name is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(Email))
            {
                _log += $"{Environment.NewLine}{" - Email Address is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(MembershipId))
            {
                _log += $"{Environment.NewLine}{" - MembershipId Address is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(Password))
            {
                _log += $"{Environment.NewLine}{" - Password is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(ConfirmPassword))
            {
                _log += $"{Environment.NewLine}{" - ConfirmPassword is Empty"}";
                isValid = false;
            }

            if (!isValid)
            {
                // The mode's enum name is put straight into the text, so in Edit mode it reads
                // "Unable to Edit Membership".
                Telerik.Windows.Controls.RadWindow.Alert($"Unable to { window.Mode.ToString()} Membership :{_log}");
            }
            return isValid;
        }

        public void SaveMembership()
        {
            // The request body is the membership built by GetMembershipInfo, so in Edit mode the
            // edited record's ID goes with the fields and the password.
            DataAccess.SaveMembership(GetMembershipInfo(), (xx) =>
            {
                // A 401 logs the user out and ends the callback, so neither IsValid nor the
                // controls are touched.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess(); return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    JObject jObject = JObject.Parse(xx.Content);
                    JValue osv = (JValue)jObject.SelectToken("Status");
                    var res = long.Parse(osv.ToString());

                    JValue myV = (JValue)jObject.SelectToken("Message");
                    string message = myV.ToString();

                    BaseResponseBody response = null;
                    response = JsonConvert.DeserializeObject<BaseResponseBody>(xx.Content);

                    // A reply counts as a rejection only when Status is 0 and Message is not
                    // "success"; any other pair, such as Status 1, is treated as a successful
                    // save.
                    if (response.Status == 0 && response.Message != "success")
                    {
                        // The alert and the property change are queued on the application
                        // dispatcher, so they run on the UI thread whatever thread the callback
                        // arrives on.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Telerik.Windows.Controls.RadWindow.Alert($"Error: {response.Message}");
                            IsControlsEnabled = true;
                        }));
                        // This leaves the callback before both IsValid assignments, so a rejected
                        // save leaves IsValid unchanged.
                        return;
                    }

                    IsValid = true;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsControlsEnabled = true;
                        MessageBox.Show($"Membership {((window.Mode == WindowMode.Add) ? "Added" : "Upated")} Successfully!", "Fenvoria");
                        //close popup
                        FirstName = "";
                        LastName = "";
                        Email = "";
                        MembershipId = "";

                        // A true DialogResult lets the code that opened the dialog tell a saved
                        // membership from a cancelled one.
                        window.DialogResult = true;
                        window.Close();
                    }));
                }
                else
                {
                    // For any other status the body's Message token is shown, and here it is shown
                    // directly on the callback's thread rather than through the dispatcher.
                    HandleUnprocessableResponseErrorMessage(true, null);
                    MessageBox.Show($"{((JValue)JObject.Parse(xx.Content).SelectToken("Message"))}", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                IsValid = true;
            });
        }

        /// <summary>
        /// Edit mode copies the existing ID so the server targets that record, while Add mode
        /// leaves ID at its default. CourseId is taken from the selected course's club, and UserId
        /// from the logged-in user, so both must be set before saving.
        /// </summary>
        Membership GetMembershipInfo()
        {
            Membership obj = new Membership();
            if (window.Mode == WindowMode.Edit)
            {
                obj.ID = window.Membership.ID;
            }
            obj.CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            obj.FirstName = FirstName;
            obj.LastName = LastName;
            obj.Email = Email;
            obj.Password = Password;
            obj.ConfirmPassword = ConfirmPassword;
            obj.MemberShipId = MembershipId;
            obj.UserId = DataAccess.GetLoggedInUser().Id.ToString();

            return obj;
        }
    }
}
