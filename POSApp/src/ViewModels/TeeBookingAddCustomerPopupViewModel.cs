/*
 * Drives a popup that registers a tee-sheet player as a customer and can then add a course
 * membership for that customer. The constructor prefills the customer from the player. Loading the
 * view fetches the course's customer classes and splits them into non-member and member lists, and
 * the assign and remove commands move classes between the available and assigned collections.
 * Saving the customer posts it with its classes and, if the user accepts, switches the popup into
 * membership mode. Saving the membership posts it with its classes, sub-members and address, then
 * publishes EventTeeBookingAddCustomerClose, as declining a membership does.
 */
namespace POSApp.ViewModels
{
    #region NameSpaces

    using POSApp.Common;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.CRM;
    using POSApp.Data.DataModels.Settings;
    using POSApp.Data.Repository;
    using POSApp.DialogWindows.Customers;
    using POSApp.Events;
    using POSApp.Models;
    using POSApp.ViewModels.Settings;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using RestSharp;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Input;

    #endregion

    /// <summary>
    /// Class to add a customer and membership from a tee booking
    /// </summary>
    public class TeeBookingAddCustomerPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Cleared while the membership request is pending and set back when its response arrives,
        /// whatever the status code.
        /// </summary>
        bool _isMembershipSaveEnable = true;

        public bool IsMembershipSaveEnable
        {
            get { return _isMembershipSaveEnable; }
            set
            {
                _isMembershipSaveEnable = value;
                this.RaisePropertyChanged("IsMembershipSaveEnable");
            }
        }

        /// <summary>
        /// Same pattern for the customer save: false from the moment the request is sent until its
        /// callback runs.
        /// </summary>
        bool _isSaveCustomerEnable = true;

        public bool IsSaveCustomerEnable
        {
            get { return _isSaveCustomerEnable; }
            set
            {
                _isSaveCustomerEnable = value;
                this.RaisePropertyChanged("IsSaveCustomerEnable");
            }
        }

        /// <summary>
        /// Customer-mode flag; together with MembershipSelected it decides which pair of class
        /// lists the assign and remove commands work on, and it is turned off when the user chooses
        /// to add a membership.
        /// </summary>
        bool _addCustomerSelected = true;

        public bool AddCustomerSelected
        {
            get { return _addCustomerSelected; }
            set
            {
                _addCustomerSelected = value;
                this.RaisePropertyChanged("AddCustomerSelected");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether membership is selected.
        /// </summary>
        public bool MembershipSelected
        {
            get { return this.GetPropertyValue<bool>(); }
            set { this.SetPropertyValue<bool>(value); }
        }

        /// <summary>
        /// Gets or sets the customer.
        /// </summary>
        public AddCustomerRequestModel Customer { get; set; }

        /// <summary>
        /// Gets or sets the course membership.
        /// </summary>
        public CustomerCourseMemberShip CourseMembership
        {
            get { return this.GetPropertyValue<CustomerCourseMemberShip>(); }
            set { this.SetPropertyValue<CustomerCourseMemberShip>(value); }
        }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        public Address Address
        {
            get { return this.GetPropertyValue<Address>(); }
            set { this.SetPropertyValue<Address>(value); }
        }

        /// <summary>
        /// Holds the Record id returned by a successful customer save and is sent with the
        /// membership so it is tied to that customer; it stays 0 until a customer save succeeds.
        /// </summary>
        public int CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the view load.
        /// </summary>
        public ICommand ViewLoad { get; set; }

        /// <summary>
        /// Non-member classes chosen for the customer; created empty on view load and replaced by a
        /// sorted copy after each assignment.
        /// </summary>
        public ObservableCollection<CustomerClassTypeModel> AssignedCustomerClasses
        {
            get { return this.GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
            set { this.SetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(value); }
        }

        /// <summary>
        /// Gets or sets the selected member class.
        /// </summary>
        public CustomerClassTypeModel SelectAssignedClass { get; set; }
        public ICommand AssignedClassCommand { get; set; }

        /// <summary>
        /// Non-member classes still available to the customer, filled from the class response on
        /// view load and null until that response has been handled.
        /// </summary>
        public ObservableCollection<CustomerClassTypeModel> AvailableCustomerClasses
        {
            get { return this.GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
            set { this.SetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(value); }
        }

        /// <summary>
        /// Gets or sets the selected member class.
        /// </summary>
        public CustomerClassTypeModel SelectRemovedClass { get; set; }
        public ICommand RemovedClassCommand { get; set; }
        /// <summary>
        /// Member classes chosen for the membership; a membership save is refused while this list
        /// is empty.
        /// </summary>
        public ObservableCollection<CustomerClassTypeModel> AssignedMemberClasses
        {
            get { return this.GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
            set { this.SetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(value); }
        }

        /// <summary>
        /// Gets or sets the selected member class.
        /// </summary>
        public CustomerClassTypeModel SelectAssignedMemberClass { get; set; }

        public ObservableCollection<CustomerClassTypeModel> AvailableMemberClasses
        {
            get { return this.GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
            set { this.SetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(value); }
        }

        /// <summary>
        /// Gets or sets the selected member class.
        /// </summary>
        public CustomerClassTypeModel SelectRemovedMemberClass { get; set; }

        /// <summary>
        /// Gets or sets the save membership command.
        /// </summary>
        public ICommand SaveMembershipCommand { get; set; }
        public ICommand SaveCustomerCommand { get; set; }

        bool _isAddCustomer = true;

        /// <summary>
        /// Set to false when the popup switches from customer entry to membership entry.
        /// </summary>
        public bool IsAddCustomerPopup
        {
            get { return _isAddCustomer; }
            set
            {
                _isAddCustomer = value;
                RaisePropertyChanged("IsAddCustomerPopup");
            }
        }

        /// <summary>
        /// Decides which membership fields are mandatory, read once from application settings in
        /// the constructor.
        /// </summary>
        public MembershipValidation MembershipValidationInfo { get; set; }

        public bool IsMemberSaveSuccess { get; set; }

        /// <summary>
        /// Gets or sets the sub membership list.
        /// </summary>
        public ObservableCollection<CourseMemberShip> SubMembershipList
        {
            get { return this.GetPropertyValue<ObservableCollection<CourseMemberShip>>(); }
            set { this.SetPropertyValue<ObservableCollection<CourseMemberShip>>(value); }
        }

        /// <summary>
        /// Gets or sets the sub membership.
        /// </summary>
        public CourseMemberShip SubMembership
        {
            get { return this.GetPropertyValue<CourseMemberShip>(); }
            set { this.SetPropertyValue<CourseMemberShip>(value); }
        }

        /// <summary>
        /// Gets or sets the edit member address command.
        /// </summary>
        public ICommand EditMemberAddressCommand { get; set; }
        public ICommand AddSubMemberAccountCommand { get; set; }
        public ICommand SubAccountDeleteCommand { get; set; }
        public IEventAggregator EventAggregator { get; set; }

        public TeeBookingAddCustomerPopupViewModel(PlayerDetail player, IEventAggregator eventAggregator)
        {
            this.EventAggregator = eventAggregator;
            this.ViewLoad = new DelegateCommand(OnViewLoadHandler);

            // Name, email and mobile come from the player and the course id from the currently
            // selected course; gender defaults to "M", so the gender check in SaveCustomerHandler
            // passes unless the user clears it.
            this.Customer = new AddCustomerRequestModel
            {
                FirstName = player.FirstName,
                LastName = player.LastName,
                Email = player.EmalAddress,
                MobileNo = player.MobileNum,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                Gender = "M",
            };

            this.SubMembership = new CourseMemberShip();
            this.SubMembershipList = new ObservableCollection<CourseMemberShip>();
            this.AssignedClassCommand = new DelegateCommand(AssignedClassHandler);
            this.RemovedClassCommand = new DelegateCommand(RemovedClassHandler);
            this.SaveMembershipCommand = new DelegateCommand(SaveMembershipHandler);
            this.SaveCustomerCommand = new DelegateCommand(SaveCustomerHandler);
            this.EditMemberAddressCommand = new DelegateCommand(OnEditMemberAddress);
            this.AddSubMemberAccountCommand = new DelegateCommand(AddSubMemberAccountHandler);
            this.SubAccountDeleteCommand = new DelegateCommand<CourseMemberShip>(SubAccountDeleteHandler);

            // Each setting goes through Convert.ToBoolean; these flags govern the optional checks
            // in SaveMembershipHandler, where the membership first name is checked regardless of
            // IsFirstName.
            this.MembershipValidationInfo = new MembershipValidation
            {
                IsFirstName = Convert.ToBoolean(ApplicationData.Instance.Settings.IsFirstName),
                IsLastName = Convert.ToBoolean(ApplicationData.Instance.Settings.IsLastName),
                IsAddress = Convert.ToBoolean(ApplicationData.Instance.Settings.IsAddress),
                IsEmailId = Convert.ToBoolean(ApplicationData.Instance.Settings.IsEmailId),
                IsMobileNo = Convert.ToBoolean(ApplicationData.Instance.Settings.IsMobileNo),
            };
        }

        private void OnEditMemberAddress()
        {
            // Opens the address editor modally over the main window with the current address or a
            // blank one; ShowDialog blocks until it closes, and the result is used only when the
            // editor reports a successful save.
            var popUpWindow = new CustomerEditAddressPopup(this.Address ?? new Address(), 0, true)
            {
                Owner = Application.Current.MainWindow,
            };
            popUpWindow.ShowDialog();

            if (popUpWindow.viewModel.IsSaveSuccess)
            {
                // FullAddress is rebuilt from the edited parts before storing, because
                // SaveMembershipHandler tests FullAddress when an address is mandatory.
                popUpWindow.viewModel.AddressDetails.FullAddress = popUpWindow.viewModel.AddressDetails.GetFullAddress();
                this.Address = popUpWindow.viewModel.AddressDetails;
            }
        }

        private void SaveCustomerHandler()
        {
            // Checks run in a fixed order and stop at the first failure with a single message:
            // last name, first name, gender, email present, email format, then mobile;
            // MembershipValidationInfo plays no part here.
            if (string.IsNullOrWhiteSpace(Customer.LastName))
            {
                HandleResponseMessage("Please Enter Last Name");
                return;
            }

            if (string.IsNullOrWhiteSpace(Customer.FirstName))
            {
                HandleResponseMessage("Please Enter First Name");
                return;
            }

            if (string.IsNullOrWhiteSpace(Customer.Gender))
            {
                HandleResponseMessage("Please Select Gender");
                return;
            }

            if (string.IsNullOrWhiteSpace(Customer.Email))
            {
                HandleResponseMessage("Please Enter Email");
                return;
            }

            if (!POSApp.Models.CommonFunctions.IsEmailValid(Customer.Email))
            {
                HandleResponseMessage("Please Enter Valid Email");
                return;
            }

            if (string.IsNullOrWhiteSpace(Customer.MobileNo))
            {
                HandleResponseMessage("Please Enter Mobile Number");
                return;
            }

            IsSaveCustomerEnable = false;

            // The payload holds the customer plus the union of assigned and available non-member
            // classes; classes moved by the assign and remove handlers carry IsActive true or
            // false respectively, and the null fallback covers the available list before the class
            // response has been handled.
            POSDataAccess.TeeSheetAddCustomer(new { Customer = Customer, CustomerClass = AssignedCustomerClasses.Union(AvailableCustomerClasses ?? Enumerable.Empty<CustomerClassTypeModel>()) }, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Only a 200 response is parsed; Status 1 means success with the new customer
                    // id in Record, and any other Status shows the server's message.
                    AddCustomerResponse result = Newtonsoft.Json.JsonConvert.DeserializeObject<AddCustomerResponse>(response.Content);
                    if (result.Status == 1)
                    {
                        this.CustomerId = result.Record;
                        // On Yes the popup stays open and switches mode: a new membership copies
                        // name, email and mobile from the customer, starts with status "A" and
                        // today's date, and the flags flip so the class handlers now target the
                        // member lists.
                        if (MessageBox.Show("Add Membership?", "Add Confirm", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            this.CourseMembership = new CustomerCourseMemberShip()
                            {
                                FirstName = this.Customer.FirstName,
                                LastName = this.Customer.LastName,
                                Email = this.Customer.Email,
                                Mobile = this.Customer.MobileNo,
                            };

                            this.CourseMembership.Status = "A";
                            this.CourseMembership.SinceDate = DateTime.Today;
                            this.AddCustomerSelected = false;
                            this.MembershipSelected = true;
                            IsAddCustomerPopup = false;
                        }
                        else
                        {
                            // On No, the close event is published with true through the UI
                            // dispatcher.
                            Application.Current.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                this.EventAggregator.GetEvent<EventTeeBookingAddCustomerClose>().Publish(true);
                            }));
                        }
                    }
                    else
                    {
                        AlertManager.ShowAlert(result.Message);
                    }
                }
                // Runs for every response, including non-200 ones, which give no message.
                IsSaveCustomerEnable = true;
            });

        }

        /// <summary>
        /// Save membership handler.
        /// </summary>
        private void SaveMembershipHandler()
        {
            // Checks stop at the first failure: member account, at least one assigned member
            // class, first name, then last name, email, mobile and address only where the matching
            // setting is on.
            if (string.IsNullOrWhiteSpace(CourseMembership.MembershipId))
            {
                HandleResponseMessage("Please Enter Member Account");
                return;
            }

            // Checked only once OnViewLoadHandler has created the list; an empty list blocks the
            // save.
            if (AssignedMemberClasses != null && AssignedMemberClasses.Count == 0)
            {
                HandleResponseMessage("Please Assign Member Class To Membership");
                return;
            }

            if (string.IsNullOrWhiteSpace(CourseMembership.FirstName))
            {
                HandleResponseMessage("Membership first name is mandatory.");
                return;
            }

            if (this.MembershipValidationInfo.IsLastName && string.IsNullOrWhiteSpace(CourseMembership.LastName))
            {
                HandleResponseMessage("Membership last name is mandatory.");
                return;
            }

            if (this.MembershipValidationInfo.IsEmailId && string.IsNullOrWhiteSpace(CourseMembership.Email))
            {
                HandleResponseMessage("Membership email id is mandatory.");
                return;
            }

            if (this.MembershipValidationInfo.IsMobileNo && string.IsNullOrWhiteSpace(CourseMembership.Mobile))
            {
                HandleResponseMessage("Membership mobile number is mandatory.");
                return;
            }

            if (this.MembershipValidationInfo.IsAddress)
            {
                // An address counts as present only after it has been saved through
                // OnEditMemberAddress, since that is where FullAddress is filled.
                if (Address == null || string.IsNullOrWhiteSpace(Address.FullAddress))
                {
                    HandleResponseMessage("Membership address is mandatory.");
                    return;
                }
            }

            this.IsMembershipSaveEnable = false;

            // The payload combines assigned and available member classes, the membership, the
            // sub-member list, the CustomerId from the customer save and the address, which may be
            // null when no address is required.
            POSDataAccess.TeeSheetAddMembership(new
            {
                CustomerClasses = this.AssignedMemberClasses.Union(this.AvailableMemberClasses),
                Membership = CourseMembership,
                SubMembershipList = this.SubMembershipList,
                CustomerId = this.CustomerId,
                Address = this.Address
            }, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // Only Status and Message are read, so the response is held through its base
                    // type.
                    BaseResponseBody result = Newtonsoft.Json.JsonConvert.DeserializeObject<AddMembershipResponse>(response.Content);
                    if (result.Status == 1)
                    {
                        this.IsMemberSaveSuccess = true;
                        Application.Current.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            this.EventAggregator.GetEvent<EventTeeBookingAddCustomerClose>().Publish(true);
                        }));
                    }
                    // The server message is shown for success and failure alike; on success the
                    // close event has already been queued on the dispatcher.
                    AlertManager.ShowAlert(result.Message);
                }
                // Re-enabled for every response, including non-200 ones, which give no message.
                this.IsMembershipSaveEnable = true;
            });
        }

        /// <summary>
        /// View load handler.
        /// </summary>
        private void OnViewLoadHandler()
        {
            // Assigned lists start empty on each load; the available lists are replaced only when
            // a successful class response arrives.
            this.AssignedCustomerClasses = new ObservableCollection<CustomerClassTypeModel>();
            this.AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>();
            long courseId = ApplicationData.Instance.SelectedCourse.ID;

            POSDataAccess.GetCustomerClasses(0, courseId, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    CustomerClassResponse result = Newtonsoft.Json.JsonConvert.DeserializeObject<CustomerClassResponse>(response.Content);
                    if (result.Status == 1)
                    {
                        // The one class list is split by IsMember: non-member classes feed the
                        // customer side and member classes the membership side, each sorted by
                        // ClassTypeName.
                        AvailableCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(result.Record.Where(c => c.IsMember == false).OrderBy(c => c.ClassTypeName));
                        AvailableMemberClasses = new ObservableCollection<CustomerClassTypeModel>(result.Record.Where(c => c.IsMember == true).OrderBy(c => c.ClassTypeName));
                    }
                }
            });
        }

        /// <summary>
        /// Assigned class handler.
        /// </summary>
        private void AssignedClassHandler()
        {
            // Picks the class to assign: the customer-side selection in customer mode, otherwise
            // the member-side selection in membership mode; with neither, nothing changes.
            CustomerClassTypeModel assignClass = null;

            if (AddCustomerSelected && SelectAssignedClass != null)
            {
                assignClass = SelectAssignedClass;
            }
            else if (MembershipSelected && SelectAssignedMemberClass != null)
            {
                assignClass = SelectAssignedMemberClass;
            }

            if (assignClass != null)
            {
                // Marked active so it stands out in the combined class list sent on save.
                assignClass.IsActive = true;

                // Each mode flag is checked on its own; the class goes to the assigned list and
                // leaves the available one, then the assigned list is replaced by a sorted copy,
                // e.g. adding "Senior" to [Adult, Junior] appends it and the sort yields [Adult,
                // Junior, Senior]. Removing from the available list keeps its order, so it needs
                // no re-sort.
                if (AddCustomerSelected)
                {
                    AssignedCustomerClasses.Add(assignClass);
                    AvailableCustomerClasses.Remove(assignClass);
                    AssignedCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(AssignedCustomerClasses.OrderBy(c => c.ClassTypeName));
                }

                if (MembershipSelected)
                {
                    AssignedMemberClasses.Add(assignClass);
                    AvailableMemberClasses.Remove(assignClass);
                    AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>(AssignedMemberClasses.OrderBy(c => c.ClassTypeName));
                }
            }
        }

        /// <summary>
        /// Remove class handler.
        /// </summary>
        private void RemovedClassHandler()
        {
            // Mirror of AssignedClassHandler: picks the selection to remove according to the
            // active mode.
            CustomerClassTypeModel removeClass = null;
            if (AddCustomerSelected && SelectRemovedClass != null)
            {
                removeClass = SelectRemovedClass;
            }
            else if (MembershipSelected && SelectRemovedMemberClass != null)
            {
                removeClass = SelectRemovedMemberClass;
            }

            if (removeClass != null)
            {
                // Marked inactive and moved back to the available side; the available list is
                // re-sorted because Add puts the class at the end.
                removeClass.IsActive = false;
                if (AddCustomerSelected)
                {
                    AvailableCustomerClasses.Add(removeClass);
                    AssignedCustomerClasses.Remove(removeClass);
                    AvailableCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(AvailableCustomerClasses.OrderBy(c => c.ClassTypeName));
                }

                if (MembershipSelected)
                {
                    AvailableMemberClasses.Add(removeClass);
                    AssignedMemberClasses.Remove(removeClass);
                    AvailableMemberClasses = new ObservableCollection<CustomerClassTypeModel>(AvailableMemberClasses.OrderBy(c => c.ClassTypeName));
                }
            }
        }

        /// <summary>
        /// Add sub member account handler.
        /// </summary>
        private void AddSubMemberAccountHandler()
        {
            // Recreates the list if it has been set to null.
            if (SubMembershipList == null)
            {
                SubMembershipList = new ObservableCollection<CourseMemberShip>();
            }

            // A sub-member needs a first name, a last name and a valid email; the first failing
            // check shows an alert and leaves the entry form as it is.
            if (string.IsNullOrWhiteSpace(SubMembership.FirstName))
            {
                AlertManager.ShowAlert("Please Enter Sub-Member FirstName");
                return;
            }

            if (string.IsNullOrWhiteSpace(SubMembership.LastName))
            {
                AlertManager.ShowAlert("Please Enter Sub-Member LastName");
                return;
            }

            if (string.IsNullOrWhiteSpace(SubMembership.Email))
            {
                AlertManager.ShowAlert("Please Enter Sub-Member Email");
                return;
            }

            if (!POSApp.Models.CommonFunctions.IsEmailValid(SubMembership.Email))
            {
                AlertManager.ShowAlert("Please Enter Valid Sub-Member Email");
                return;
            }

            if (this.CourseMembership.Email == this.SubMembership.Email || this.SubMembershipList.FirstOrDefault(s => s.Email == this.SubMembership.Email) != null)
            {
                AlertManager.ShowAlert("Email is already taken.");
                return;
            }

            // The entered object itself joins the list and a fresh one replaces it, so later edits
            // to the form do not change the added sub-member.
            this.SubMembershipList.Add(this.SubMembership);
            this.SubMembership = new CourseMemberShip();
        }

        /// <summary>
        /// Sub account delete handler.
        /// </summary>
        /// <param name="membership">The membership.</param>
        private void SubAccountDeleteHandler(CourseMemberShip membership)
        {
            // A null command parameter is ignored.
            if (membership == null)
            {
                return;
            }

            this.SubMembershipList.Remove(membership);
        }

    }
}
