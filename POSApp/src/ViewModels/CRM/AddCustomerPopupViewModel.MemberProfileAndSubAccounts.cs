/*
 * Loads and edits a customer's course membership in the add-customer popup: the membership
 * profile, the sub-account members of its membership group, a password change and the group's
 * sitter record. Each operation sends a request through POSDataAccess or DataAccess and handles
 * the reply in a callback. Most callbacks log out on HTTP 401, read the Status and Message fields
 * of the JSON body, and pass UI updates to the WPF dispatcher. GetEditMembershipProfile fills
 * CourseMemberShip, and the list, sub-account and sitter methods read it afterwards. Adding or
 * deleting a sub-account then reloads recurring billing items and calls the AfterUpdate handler
 * when one is attached.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using POSApp.Common;
using Microsoft.Practices.Prism.Events;
using RestSharp;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using Customer = POSApp.Data.DataModels.Customer;
using Telerik.Windows.Controls;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using System.Windows;
using POSApp.Data.DataModels.Settings;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism;
using Xceed.Wpf;
using System.Windows.Controls;
using POSApp.Views.CRM;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Fetches the membership for CustomerId and branches on the Status field inside the
        /// response body, not on the HTTP code. Status 1 loads everything, 403 loads the profile
        /// fields only, and 404 starts a blank membership. Any other body status is shown to the
        /// user. An HTTP reply other than 200 or 401 changes nothing.
        /// </summary>
        public void GetEditMembershipProfile()
        {
            // This try only covers starting the request. The callback runs later, so exceptions
            // thrown inside it are not caught here.
            try
            {
                // The sub-account section is shown before the reply arrives, whatever the outcome
                // turns out to be.
                IsSubAccountSectionVisible = true;
                POSDataAccess.GetMembershipDetails(this.CustomerId, (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The callback may not run on the UI thread, so property changes are
                        // queued on the dispatcher. The switch runs there.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var data = JsonConvert.DeserializeObject<Response>(x.Content);
                            // The message is kept in a field so the default branch can show it.
                            memberErrorMessage = data.Message;
                            switch (data.Status)
                            {
                                case 1:
                                    {
                                        {
                                            // The working copy and the monitor copy are both set
                                            // from the same record.
                                            CourseMemberShip = data.Record.CourseMemberShip;
                                            CourseMemberShipMonitor = data.Record.CourseMemberShip;
                                            // The sub-account entry fields and their monitor
                                            // copies are cleared, so each profile load starts with
                                            // an empty add form.
                                            FirstNameAddSubMem = "";
                                            LastNameAddSubMem = "";
                                            EmailIdAddSubMem = "";
                                            FirstNameAddSubMemMonitor = "";
                                            LastNameAddSubMemMonitor = "";
                                            EmailIdAddSubMemMonitor = "";
                                            // Dates and the membership id are copied from the
                                            // membership just assigned.
                                            SinceDateMonitor = CourseMemberShip.SinceDate;
                                            ExpiryDateMonitor = CourseMemberShip.ExpiryDate;
                                            MembershipidMonitor = CourseMemberShip.MembershipId;
                                            // Copies the charge account, directory, late fee and
                                            // physical invoice flags into the bound properties.
                                            Haschargeaccount = courseMemberShip.HasChargeAccount;
                                            ChargeAccountLimit = courseMemberShip.ChargeAccountLimit;
                                            HideProfileInOnlineDirectory = courseMemberShip.HideProfileInOnlineDirectory;
                                            ExemptFromLateFee = courseMemberShip.ExemptFromLateFee;
                                            RequiresPhysicalInvoice = courseMemberShip.RequiresPhysicalInvoice;
                                            // Billing and invoice days are turned into strings for
                                            // the selectors. For example, a BillingDay of 15
                                            // becomes "15".
                                            SelectedBillingDay = Convert.ToString(CourseMemberShip.BillingDay);
                                            SelectedInvoiceDay = Convert.ToString(CourseMemberShip.InvoiceDay);
                                            // This status is the only branch that loads the group
                                            // member list and the sitter record. Both requests
                                            // read the CourseMemberShip assigned above.
                                            PopulateRecord();
                                            // Populate GroupSitter Details
                                            MemberGroupSitterPopulateData();
                                            break;
                                        }
                                    }
                                // Same profile copy as status 1, but it does not load the member
                                // list or the sitter. It also leaves the selected billing and
                                // invoice days as they were.
                                case 403:
                                    {
                                        {
                                            CourseMemberShip = data.Record.CourseMemberShip;
                                            CourseMemberShipMonitor = data.Record.CourseMemberShip;
                                            FirstNameAddSubMem = "";
                                            LastNameAddSubMem = "";
                                            EmailIdAddSubMem = "";
                                            FirstNameAddSubMemMonitor = "";
                                            LastNameAddSubMemMonitor = "";
                                            EmailIdAddSubMemMonitor = "";
                                            SinceDateMonitor = CourseMemberShip.SinceDate;
                                            ExpiryDateMonitor = CourseMemberShip.ExpiryDate;
                                            MembershipidMonitor = CourseMemberShip.MembershipId;
                                            Haschargeaccount = courseMemberShip.HasChargeAccount;
                                            ChargeAccountLimit = courseMemberShip.ChargeAccountLimit;
                                            HideProfileInOnlineDirectory = courseMemberShip.HideProfileInOnlineDirectory;
                                            ExemptFromLateFee = courseMemberShip.ExemptFromLateFee;
                                            RequiresPhysicalInvoice = courseMemberShip.RequiresPhysicalInvoice;
                                            break;
                                        }
                                    }
                                // No membership exists yet, so a new one is created and only its
                                // club id is filled in. If ClubId is null, the CourseId is used
                                // instead: a CourseId of 12 gives ClubId 12, and a null CourseId
                                // gives 0.
                                case 404:
                                    {
                                        {
                                            CourseMemberShip = new CustomerCourseMemberShip()
                                            {
                                                ClubId = (CustomerProfileDetails.ClubId == null) ? CustomerProfileDetails.CourseId.GetValueOrDefault() : CustomerProfileDetails.ClubId

                                            };
                                            CourseMemberShipMonitor = new CustomerCourseMemberShip()
                                            {
                                                ClubId = (CustomerProfileDetails.ClubId == null) ? CustomerProfileDetails.CourseId.GetValueOrDefault() : CustomerProfileDetails.ClubId

                                            };
                                            FirstNameAddSubMem = "";
                                            LastNameAddSubMem = "";
                                            EmailIdAddSubMem = "";
                                            FirstNameAddSubMemMonitor = "";
                                            LastNameAddSubMemMonitor = "";
                                            EmailIdAddSubMemMonitor = "";
                                            // Because the new membership has only ClubId set, the
                                            // monitor dates, the id and the flags come from its
                                            // default values.
                                            SinceDateMonitor = CourseMemberShip.SinceDate;
                                            ExpiryDateMonitor = CourseMemberShip.ExpiryDate;
                                            MembershipidMonitor = CourseMemberShip.MembershipId;
                                            Haschargeaccount = courseMemberShip.HasChargeAccount;
                                            ChargeAccountLimit = courseMemberShip.ChargeAccountLimit;
                                            HideProfileInOnlineDirectory = courseMemberShip.HideProfileInOnlineDirectory;
                                            ExemptFromLateFee = courseMemberShip.ExemptFromLateFee;
                                            RequiresPhysicalInvoice = courseMemberShip.RequiresPhysicalInvoice;
                                        }
                                    }
                                    break;
                                // Any other body status, such as 0, shows the server's message and
                                // leaves the current membership unchanged.
                                default:
                                    MessageBox.Show(memberErrorMessage, "Information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                    break;
                            }
                        }));
                    }
                });
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        /// <summary>
        /// Builds a Membership from the course membership and passes it to LoadManagePayment.
        /// Nullable and reference fields are copied only when they hold a value, so missing ones
        /// keep the Membership's defaults.
        /// </summary>
        private void PopulateRecordManagePayment(CustomerCourseMemberShip CourseMemberShip)
        {
            var membership = new Membership();
            membership.ID = CourseMemberShip.Id;
            if (CourseMemberShip.CourseId.HasValue)
            {
                membership.CourseId = CourseMemberShip.CourseId.Value;
            }

            if (CourseMemberShip.FirstName != null)
            {
                membership.FirstName = CourseMemberShip.FirstName;
            }

            if (CourseMemberShip.LastName != null)
            {
                membership.LastName = CourseMemberShip.LastName;
            }
            if (CourseMemberShip.Email != null)
            {
                membership.Email = CourseMemberShip.Email;
            }
            if (CourseMemberShip.MembershipId != null)
            {
                membership.MemberShipId = CourseMemberShip.MembershipId;
            }
            if (CourseMemberShip.Status != null)
            {
                membership.Status = CourseMemberShip.Status;
            }
            if (CourseMemberShip.CreatedDate.HasValue)
            {
                // The nullable date is turned into a string with the default format of the current
                // culture.
                membership.CreatedDate = CourseMemberShip.CreatedDate.ToString();
            }
            if (CourseMemberShip.MembershipGroupId.HasValue)
            {
                membership.MembershipGroupId = CourseMemberShip.MembershipGroupId.Value;
            }
            // The group role is copied only when a MembershipGroup object is present, even though
            // the value read is MembershipGroupRole.
            if (CourseMemberShip.MembershipGroup != null)
            {
                membership.MembershipGroupRole = CourseMemberShip.MembershipGroupRole;
            }

            // The balance is copied every time, with no null check.
            membership.Balance = CourseMemberShip.CurrentBalance;
            if (CourseMemberShip.CustomerId.HasValue)
            {
                membership.CustomerId = CourseMemberShip.CustomerId.Value;
            }
            // FlagEnable is set before LoadManagePayment runs.
            FlagEnable = true;

            LoadManagePayment(membership);
        }
        /// <summary>
        /// Reloads the members of the current membership group. It does nothing when
        /// CourseMemberShip has no MembershipGroupId. It is called after a status 1 profile load
        /// and after a sub-account is added successfully.
        /// </summary>
        public void PopulateRecord()
        {
            if (CourseMemberShip.MembershipGroupId.HasValue)
            {
                // The request sends the group id together with the membershipGroupRole field.
                POSDataAccess.GetMembershipGroupDetail(this.CourseMemberShip.MembershipGroupId, membershipGroupRole, (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var data = JsonConvert.DeserializeObject<SubAccountMembershipsListingResponseBody>(x.Content);
                            // A new collection is built from the group's CourseMembers, replacing
                            // the old one instead of changing it in place. CourseMemberShipList is
                            // then given the same collection.
                            MembershipList = new ObservableCollection<CourseMemberShip>(data.Record.MembershipGroup.CourseMembers);
                            CourseMemberShipList = MembershipList;

                            var jObject = JObject.Parse(x.Content);
                            var statusCode = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                            var message = jObject.SelectToken("Message").Value<JValue>().ToString();
                        }));
                    }
                });
            }
        }
        /// <summary>
        /// Adds a new sub-account from the typed name and email to the current membership group.
        /// The first name is required.
        /// </summary>
        public void OnAddSubMemberAccount()
        {
            // The check uses IsNullOrEmpty, so a first name made only of spaces passes here. It is
            // sent as an empty string after Trim below.
            if (string.IsNullOrEmpty(FirstNameAddSubMem))
            {
                MessageBox.Show("First Name is mandatory!", "Fennotra Synergy", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (CourseMemberShip != null)
            {
                // A blank or whitespace-only email becomes null, so the request sends no email at
                // all instead of an empty string.
                var email = EmailIdAddSubMem?.Trim();
                if (string.IsNullOrEmpty(email))
                {
                    email = null;
                }
                if (!string.IsNullOrWhiteSpace(email))
                {
                    // A valid email needs letters, digits, underscores, hyphens or dots before the
                    // @. After the @ come one or more labels, each ending in a dot, and then a
                    // final label of 2 to 10 word characters or hyphens.
                    Regex emailRegex = new Regex(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,10}$");
                    if (!emailRegex.IsMatch(email))
                    {
                        AlertManager.ShowAlert("Please enter valid Email.");
                        // IsChecked is reset to false when the email is rejected.
                        IsChecked = false;
                        return;
                    }
                }
                // The club id comes from the course selected in the application, not from the
                // membership. Only the first name is trimmed.
                var subMembParam = new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    FirstName = FirstNameAddSubMem.Trim(),
                    LastName = LastNameAddSubMem,
                    Email = email,
                    MembershipGroupId = CourseMemberShip.MembershipGroupId,
                };
                // IsBusy is set before the request. Only the non-200 branch of this callback sets
                // it back to false.
                IsBusy = true;
                IsAccountCashFirstBilling = true;
                POSDataAccess.AddSubAccountDetailsPopup(subMembParam, (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Status and Message are read straight from the raw JSON. A body
                            // without these tokens throws here on the dispatcher.
                            var jObject = JObject.Parse(x.Content);
                            var statusCode = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                            var message = jObject.SelectToken("Message").Value<JValue>().ToString();
                            AlertManager.ShowAlert(message);
                            // The input fields are cleared for every body status, so a rejected
                            // add also empties the form.
                            FirstNameAddSubMem = string.Empty;
                            LastNameAddSubMem = string.Empty;
                            EmailIdAddSubMem = string.Empty;

                            // Only body status 1 marks success and reloads the member list.
                            if (statusCode == 1)
                            {
                                IsSuccess = true;
                                PopulateRecord();
                            }

                            // AfterUpdate is raised with null arguments for every body status, not
                            // just for success.
                            if (AfterUpdate != null)
                            {
                                AfterUpdate(null, null);
                            }
                        }));
                        // This runs on the callback thread right after the dispatcher work is
                        // queued. It can start before the alert and the field clearing above have
                        // run.
                        GetMembershipRecurringBillingItems();
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                });

            }
            else
            {
                // With no membership loaded there is no group to attach to. ErrorMessage is shown
                // and the entry fields are cleared.
                MessageBox.Show(ErrorMessage);
                FirstNameAddSubMem = string.Empty;
                LastNameAddSubMem = string.Empty;
                EmailIdAddSubMem = string.Empty;
            }

        }


        /// <summary>
        /// Adds an existing customer, chosen in a search dialog, as a sub-account of the current
        /// membership group. The first-name check now uses the chosen customer's name.
        /// </summary>
        public void OnAddSearchSubMemberAccount(Customer customerDetails)
        {


            FirstNameAddSubMem = customerDetails.FirstName;

            if (string.IsNullOrEmpty(FirstNameAddSubMem))
            {
                MessageBox.Show("First Name is mandatory!", "Fennotra Synergy", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (CourseMemberShip != null)
            {
                // The email checked here is the typed EmailIdAddSubMem, not the chosen customer's
                // email. It is validated but not sent in the request.
                var email = EmailIdAddSubMem?.Trim();
                if (string.IsNullOrEmpty(email))
                {
                    email = null;
                }
                if (!string.IsNullOrWhiteSpace(email))
                {
                    Regex emailRegex = new Regex(@"^[\w-\.]+@([\w-]+\.)+[\w-]{2,10}$");
                    if (!emailRegex.IsMatch(email))
                    {
                        AlertManager.ShowAlert("Please enter valid Email.");
                        IsChecked = false;
                        return;
                    }
                }



                // Customer ids of zero or below are rejected before any request is made.
                if (customerDetails.CustomerId <= 0)
                {

                    AlertManager.ShowAlert("Invalid Customer Id.");
                    return;
                }

                // Only the club, the customer id and the group id are sent. The server links the
                // existing customer instead of creating one from a name.
                var subMembParam = new
                {
                    ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    CustomerId = customerDetails.CustomerId,
                    MembershipGroupId = CourseMemberShip.MembershipGroupId,
                };
                IsBusy = true;
                IsAccountCashFirstBilling = true;
                POSDataAccess.AddSearchSubAccountDetailsPopup(subMembParam, (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Handles the reply the same way as OnAddSubMemberAccount. The alert
                            // is shown and the fields are cleared for every status, and the list
                            // is reloaded only for status 1.
                            var jObject = JObject.Parse(x.Content);
                            var statusCode = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                            var message = jObject.SelectToken("Message").Value<JValue>().ToString();
                            AlertManager.ShowAlert(message);
                            FirstNameAddSubMem = string.Empty;
                            LastNameAddSubMem = string.Empty;
                            EmailIdAddSubMem = string.Empty;

                            if (statusCode == 1)
                            {
                                IsSuccess = true;
                                PopulateRecord();
                            }

                            if (AfterUpdate != null)
                            {
                                AfterUpdate(null, null);
                            }
                        }));
                        GetMembershipRecurringBillingItems();
                    }
                    else
                    {
                        IsBusy = false;
                        MessageBox.Show("Something went wrong");
                    }
                });

            }
            else
            {
                MessageBox.Show(ErrorMessage);
                FirstNameAddSubMem = string.Empty;
                LastNameAddSubMem = string.Empty;
                EmailIdAddSubMem = string.Empty;
            }

        }

        /// <summary>
        /// Opens the customer selection dialog as a modal window and waits until it closes. If a
        /// customer was chosen, that customer is added as a sub-account.
        /// </summary>
        public void OnSearchCustomer(PlayerDetail playerDetail)
        {

            var selectCustomerPopupView = new AddSelectCustomerPopupView(null, null, EventAggregator, false);
            selectCustomerPopupView.ShowDialog();

            // The chosen customer is stored in the customerDetails field before it is used.
            customerDetails = selectCustomerPopupView.Customer;

            if (customerDetails != null)
            {

                OnAddSearchSubMemberAccount(customerDetails);
            }




        }

        /// <summary>
        /// Deletes one sub-account row after the user confirms in a Windows Forms Yes/No box. The
        /// row comes from the command parameter, cast with as.
        /// </summary>
        private void OnSubAccountDelete(object obj)
        {

            var membership = obj as CourseMemberShip;

            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to delete Sub Account ?", "Fenvoria", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                IsBusy = true;

                // The request names the membership row, its customer and the logged-in user's id.
                DataAccess.DeleteSubAccountMembership(
                        new
                        {
                            Id = membership.ID,
                            CustomerId = membership.CustomerId,
                            UserId = DataAccess.GetLoggedInUser().Id
                        },
                        async (x) =>
                        {
                            // IsBusy is cleared as soon as any reply arrives. The dispatcher
                            // blocks below clear it again.
                            IsBusy = false;
                            BaseResponseBody baseResponse = null;
                            // A 404 reply is treated as a failure without reading the body. Other
                            // HTTP codes are deserialized, and an empty body also gives a null
                            // response.
                            if (x.StatusCode == System.Net.HttpStatusCode.NotFound)
                            {
                                baseResponse = null;
                            }
                            else
                            {
                                baseResponse = JsonConvert.DeserializeObject<BaseResponseBody>(x.Content);
                            }
                            if (baseResponse == null)
                            {
                                Action errormessge = null;
                                await Application.Current.Dispatcher.BeginInvoke(errormessge = () =>
                                {
                                    RadWindow.Alert("Failed to Delete Membership. Try again later.");
                                    IsBusy = false;
                                }, new object[0]);
                            }
                            else if (baseResponse.Status == 0 && baseResponse.Message != "success")
                            {

                                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {

                                    RadWindow.Alert("Error: " + baseResponse.Message);
                                    IsBusy = false;

                                }), new object[0]);
                            }
                            else
                            {
                                // Awaiting the dispatcher operation makes sure the row is removed
                                // from MembershipList and the alert is shown before the status is
                                // checked again below.
                                Action errormessge = null;
                                await Application.Current.Dispatcher.BeginInvoke(errormessge = () =>
                                {
                                    MembershipList.Remove(membership);
                                    AlertManager.ShowAlert("User Deleted Successfully!", "Fenvoria");
                                    IsBusy = false;
                                }, new object[0]);

                                // The raw body is parsed again. AfterUpdate is raised only when
                                // Status is 1, but recurring billing items are reloaded for every
                                // success-branch reply.
                                var jObject = JObject.Parse(x.Content);
                                var statusCode = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                                if (statusCode == 1)
                                {
                                    IsSuccess = true;
                                    if (AfterUpdate != null)
                                    {
                                        AfterUpdate(null, null);
                                    }
                                }

                                GetMembershipRecurringBillingItems();

                            }
                        });

            }
        }
        /// <summary>
        /// Sends a new password and its confirmation for the given id. Nothing is sent unless both
        /// fields are non-empty. Whether the two values match is not checked here; the status in
        /// the response decides the outcome.
        /// </summary>
        public void UpdatePassword(long? Id)
        {
            try
            {
                if (!string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(ConfirmPassword))
                {
                    var userData = new
                    {
                        Password = Password,
                        ConfirmPassword = ConfirmPassword,
                    };

                    POSDataAccess.PasswordConfirmation(Id, userData, (x) =>
                    {
                        if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (x.StatusCode == System.Net.HttpStatusCode.OK)
                        {

                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var jObject = JObject.Parse(x.Content);
                                var statusCode = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                                var message = jObject.SelectToken("Message").Value<JValue>().ToString();
                                // A body status other than 1 shows the server's message and leaves
                                // both fields filled, so the user can correct them.
                                if (statusCode != 1)
                                {
                                    AlertManager.ShowAlert(message);
                                    return;
                                }
                                // Both fields are cleared only when the body status is 1.
                                Password = "";
                                ConfirmPassword = "";
                                if (AfterUpdate != null)
                                {
                                    AfterUpdate(null, null);
                                }
                            }));
                        }
                        else
                        {
                            // Any HTTP reply other than 200 or 401 goes to the shared
                            // unprocessable-response handler.
                            HandleUnprocessableResponseErrorMessage(true, null);
                        }
                    });

                }
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }


        public void OnRemoveClassMemberInfoCommand()
        {
        }

        #region MembershipGroupSitter Code

        /// <summary>
        /// Each sitter property raises PropertyChanged with its own name in a string literal.
        /// Renaming a property without changing that string breaks its binding.
        /// </summary>
        public MembershipGroupSitter MembershipGroupSitterData
        {
            get => _MembershipGroupSitterData;
            set
            {
                _MembershipGroupSitterData = value;
                RaisePropertyChanged("MembershipGroupSitterData");
            }
        }

        public string FirstNameSitter
        {
            get => firstNameSitter;
            set
            {
                firstNameSitter = value;
                RaisePropertyChanged("FirstNameSitter");
            }
        }

        public string LastNameSitter
        {
            get => lastNameSitter;
            set
            {
                lastNameSitter = value;
                RaisePropertyChanged("LastNameSitter");
            }
        }

        public DateTime? DateOfBirthSitter
        {
            get => dateOfBirthSitter;
            set
            {
                dateOfBirthSitter = value;
                RaisePropertyChanged("DateOfBirthSitter");
            }
        }

        /// <summary>
        /// Male and female are two separate flags. UpdateMembershipGroupSitterData and the delete
        /// reset keep them opposite, but nothing here forces that.
        /// </summary>
        public bool IsSitterMale
        {
            get => isSitterMale; set
            {
                isSitterMale = value;
                RaisePropertyChanged("IsSitterMale");
            }
        }
        public bool IsSitterFeMale
        {
            get => isSitterFeMale;
            set
            {
                isSitterFeMale = value;
                RaisePropertyChanged("IsSitterFeMale");
            }
        }

        public ICommand AddMembershipGroupSitterCommand { get; set; }
        public ICommand DeleteMembershipGroupSitterCommand { get; set; }

        /// <summary>
        /// Loads the sitter record for the current membership. It needs a membership group id to
        /// run, but the request is keyed by the club id and the MembershipId string.
        /// </summary>
        public void MemberGroupSitterPopulateData()
        {
            if (CourseMemberShip.MembershipGroupId.HasValue)
            {

                var MemberShipId = CourseMemberShip.MembershipId;
                POSDataAccess.GetMemberGroupSitterDetail(ApplicationData.Instance.SelectedCourse.Club.ClubId, MemberShipId, (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The body is deserialized into a typed response and also parsed as a
                            // JObject. The status is read from the JObject.
                            var data = JsonConvert.DeserializeObject<MembershipGroupSitterResponseBody>(x.Content);
                            var jObject = JObject.Parse(x.Content);
                            var statusCode = long.Parse(jObject.SelectToken("Status").Value<JValue>().ToString());
                            var message = jObject.SelectToken("Message").Value<JValue>().ToString();
                            if (statusCode == 1)
                            {
                                // On status 1 the record is stored and its values are copied into
                                // the form properties. Any other status leaves the form as it was.
                                MembershipGroupSitterData = data.Record.MembershipGroupSitter;
                                UpdateMembershipGroupSitterData(MembershipGroupSitterData);
                            }
                        }));
                    }
                });
            }
        }
        /// <summary>
        /// Copies the form into MembershipGroupSitterData and sends it to be added. It requires
        /// MembershipGroupSitterData to exist already, from a load or a delete.
        /// </summary>
        public void SaveMembershipGroupSitter()
        {
            // The form values are written into the shared sitter object before validation. A
            // rejected save still leaves that object changed.
            MembershipGroupSitterData.FirstName = FirstNameSitter;
            MembershipGroupSitterData.LastName = LastNameSitter;
            MembershipGroupSitterData.DateOfBirth = DateOfBirthSitter;
            // Only IsSitterMale is consulted. If both gender flags are false, the gender becomes
            // "F".
            MembershipGroupSitterData.Gender = IsSitterMale ? "M" : "F";

            // CourseId comes from the selected course's ID, while the load above uses the club id.
            MembershipGroupSitterData.CourseId = ApplicationData.Instance.SelectedCourse.ID;
            MembershipGroupSitterData.MemberShipId = courseMemberShip.MembershipId;

            if (string.IsNullOrWhiteSpace(MembershipGroupSitterData.FirstName))
            {
                AlertManager.ShowAlert("Please Enter First Name");
                return;
            }
            if (string.IsNullOrWhiteSpace(MembershipGroupSitterData.LastName))
            {
                AlertManager.ShowAlert("Please Enter Last Name");
                return;
            }
            IsBusy = true;
            POSDataAccess.AddMemberGroupSitter(MembershipGroupSitterData, (x) =>
            {
                // This callback has no separate 401 branch. Any status other than 200, including
                // unauthorized, shows the generic message.
                if (x.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var data = JsonConvert.DeserializeObject<MembershipGroupSitterResponseBody>(x.Content);
                    if (data.Status == 1)
                    {
                        // On success the server's returned record replaces the local object and
                        // updates the form. Later deletes then use its Id.
                        MembershipGroupSitterData = data.Record.MembershipGroupSitter;
                        UpdateMembershipGroupSitterData(MembershipGroupSitterData);
                        AlertManager.ShowAlert(data.Message);
                    }
                    else
                    {
                        AlertManager.ShowAlert(data.Message);
                    }
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
                // IsBusy is cleared whatever the outcome.
                IsBusy = false;
            });
        }


        /// <summary>
        /// Copies a sitter record into the form fields. Gender is trimmed before comparing, so "M "
        /// counts as male. A gender other than "M" or "F" leaves both flags false.
        /// </summary>
        public void UpdateMembershipGroupSitterData(MembershipGroupSitter groupSitter)
        {
            FirstNameSitter = groupSitter.FirstName;
            LastNameSitter = groupSitter.LastName;
            DateOfBirthSitter = groupSitter.DateOfBirth;
            IsSitterMale = groupSitter.Gender.Trim() == "M" ? true : false;
            IsSitterFeMale = groupSitter.Gender.Trim() == "F" ? true : false;
        }

        /// <summary>
        /// Deletes the current sitter after confirmation. The dialog's default button is No.
        /// </summary>
        public void DeleteMembershipGroupSitter()
        {
            var result = MessageBox.Show("Are you sure you want to delete sitter?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (result == MessageBoxResult.Yes)
            {
                IsBusy = true;
                // The delete targets the Id of the sitter object currently held.
                POSDataAccess.DeleteMemberGroupSitterDetail(MembershipGroupSitterData.Id, (x) =>
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var data = JsonConvert.DeserializeObject<MembershipGroupSitterResponseBody>(x.Content);
                        if (data.Status == 1)
                        {
                            // After a successful delete, the held sitter becomes a fresh empty
                            // object and the form is reset with male selected. A later save then
                            // sends a new record.
                            MembershipGroupSitterData = new MembershipGroupSitter();

                            FirstNameSitter = "";
                            LastNameSitter = "";
                            DateOfBirthSitter = null;
                            IsSitterMale = true;
                            IsSitterFeMale = false;
                            AlertManager.ShowAlert(data.Message);
                        }
                        else
                        {
                            AlertManager.ShowAlert(data.Message);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                    IsBusy = false;
                });
            }
        }
        #endregion
    }
}
