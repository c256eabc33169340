/*
 * Runs the customer popup's membership-flag workflow and its voucher and punchcard lists, and
 * holds bindable state for the command, class, attachment, address and tag tabs.
 * LoadMembershipFlagTypes fetches the flag types first and only then calls LoadMembershipFlagList,
 * so each loaded flag row can be linked to its type object. Each flag row keeps Original* snapshot
 * fields: they are filled when rows are loaded and after a successful save, and Cancel restores
 * them. Server calls go through POSDataAccess with callbacks. An Unauthorized status triggers
 * LogoutonUnAuthorizedAccess, and IsBusy is raised and cleared around most requests.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using System.ComponentModel.Composition;
using System.Drawing.Imaging;
using System.Windows.Input;
using POSApp.Data;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using POSApp.Data.DataModels;
using System.Collections.Generic;
using POSApp.Data.Repository;
using System.Linq;
using System.Windows;
using System;
using RestSharp;
using System.Net;
using System.Net.Http;
using log4net;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.CRM;

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Membership Flag 
        /// <summary>
        /// Membership whose ID is sent by LoadMembershipFlagList. When it is null or has a null ID,
        /// the request uses 0.
        /// </summary>
        public Membership SelectedMember
        {
            get
            {
                return selectedMember;
            }

            set
            {
                selectedMember = value;
                RaisePropertyChanged("SelectedMember");
            }
        }
        public long? CourseMembershipID
        {
            get { return courseMembershipID; }
            set { courseMembershipID = value; RaisePropertyChanged("CourseMembershipID"); }
        }
        /// <summary>
        /// OnCreateMembershipFlag sets this false on entry and back to true on each validation
        /// failure and each response outcome it handles. A create button bound to it is therefore
        /// disabled while a create request is pending.
        /// </summary>
        public bool IsCreateBtnEnable
        {
            get
            {
                return isCreateBtnEnable;
            }
            set
            {
                isCreateBtnEnable = value;
                RaisePropertyChanged("IsCreateBtnEnable");
            }
        }
        public GF_CustomerMembershipFlag SelectedFlag
        {
            get
            {
                return selectedFlag;
            }

            set
            {
                selectedFlag = value;
                RaisePropertyChanged("SelectedFlag");
            }
        }
        /// <summary>
        /// The Edit, Delete, Save and Cancel handlers below take the flag row as their argument.
        /// The create handler takes no argument and reads the popup's own FlagNote,
        /// SelectedFlagType, FlagStatus and FlagDate.
        /// </summary>
        public ICommand EditFlagCommand { get; set; }
        public ICommand DeleteFlagCommand { get; set; }
        public ICommand SaveFlagCommand { get; set; }
        public ICommand CreateFlagCommand { get; set; }
        public ICommand CancelFlagCommand { get; set; }
        /// <summary>
        /// Requests the flags for one membership and customer and hands a non-null Record to
        /// AddResponseIntoMembershipFlagList. IsBusy is cleared on the Unauthorized, OK and
        /// other-status branches. An OK response with a null Record leaves the current list as it
        /// is.
        /// </summary>
        private void LoadMembershipFlagList()
        {
            try
            {
                // Example: SelectedMember set with ID null gives membershipId 0, the same value as
                // when no member is selected.
                long membershipId = SelectedMember != null && SelectedMember.ID != null ? System.Convert.ToInt64(SelectedMember.ID) : 0;
                // A profile ID of zero or below is sent as 0, so the request always carries a
                // non-negative customer ID.
                long customerId = CustomerProfileDetails.ID > 0 ? CustomerProfileDetails.ID : 0;
                IsBusy = true;
                POSDataAccess.GetMembershipFlags(membershipId, customerId, (xx) =>
                {
                    // Returns before reading the content, so the flag list is left unchanged when
                    // the session is rejected.
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<MembershipFlagResponseBody>(xx.Content);
                        if (result.Record != null)
                        {
                            AddResponseIntoMembershipFlagList(result.Record);
                        }
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                        // Any status other than OK or Unauthorized, such as 500, shows this
                        // generic text rather than a server message.
                        HandleResponseMessage("Something went wrong");
                    }

                });

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }

        }
        /// <summary>
        /// Replaces MembershipFlagList with a new collection built from the records; it does not
        /// merge with the old rows. For each row it links a flag type and copies the current values
        /// into the Original* fields that OnCancelMembershipFlag restores. If FlagTypes is null,
        /// rows keep whatever SelectedFlagType came with the records.
        /// </summary>
        private void AddResponseIntoMembershipFlagList(List<GF_CustomerMembershipFlag> records)
        {

            MembershipFlagList = new ObservableCollection<GF_CustomerMembershipFlag>(records);
            if (MembershipFlagList != null && MembershipFlagList.Count > 0)
            {
                foreach (var item in MembershipFlagList)
                {
                    if (FlagTypes != null)
                    {
                        // Both fields get the same object from FlagTypes, so a selector bound to
                        // FlagTypes finds it by reference. Example: a row with FlagTypeID 3 gets
                        // the FlagTypes entry whose ID is 3, or null if no entry has that ID.
                        item.SelectedFlagType = FlagTypes.Where(x => x.ID == item.FlagTypeID).FirstOrDefault();
                        item.OriginalSelectedFlagType = FlagTypes.Where(x => x.ID == item.FlagTypeID).FirstOrDefault();
                    }


                    // The snapshot of the date is taken from CreatedDate, which is the date field
                    // Cancel later restores.
                    item.OriginalFlagDate = item.CreatedDate;
                    item.OriginalFlagNote = item.FlagNote;
                    item.OriginalFlagStatus = item.Status;
                }
            }
        }
        /// <summary>
        /// Loads the flag types into FlagTypes and, only on an OK response with a non-null Record,
        /// starts LoadMembershipFlagList. This order makes the type lookup in
        /// AddResponseIntoMembershipFlagList possible. A failed or empty response neither loads the
        /// flag list nor shows a message, and this method does not set IsBusy.
        /// </summary>
        private void LoadMembershipFlagTypes()
        {
            try
            {

                POSDataAccess.GetFlagTypes((xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<GF_FlagtypesResponseBody>(xx.Content);
                        if (result.Record != null)
                        {
                            FlagTypes = new ObservableCollection<GF_Flagtypes>(result.Record);
                            LoadMembershipFlagList();

                        }
                    }
                });

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }

        }
        /// <summary>
        /// Creates a new flag from the popup's entry fields. The checks run in this order: no row
        /// may be in edit mode, the note must hold visible text, and a flag type must be chosen.
        /// Each failing check shows a message and re-enables the create button. On a Status 1 reply
        /// the fields are reset, the server message is shown, and the list is replaced with the
        /// returned records.
        /// </summary>
        private void OnCreateMembershipFlag()
        {
            try
            {
                IsCreateBtnEnable = false;
                if (MembershipFlagList != null && MembershipFlagList.Count > 0)
                {
                    // A row left in edit mode blocks creation, because a replaced list would drop
                    // its unsaved edits.
                    var list = MembershipFlagList.Where(x => x.IsEditMode == true).ToList();
                    if (list != null && list.Count != 0)
                    {
                        HandleResponseMessage("Edit is in progress");
                        IsCreateBtnEnable = true;
                        return;
                    }

                }
                if (string.IsNullOrEmpty(FlagNote))
                {
                    HandleResponseMessage("Please enter flag note");
                    IsCreateBtnEnable = true;
                    return;
                }
                // Catches notes made only of whitespace, for example "   ", which pass the empty
                // check above.
                if (string.IsNullOrWhiteSpace(FlagNote))
                {
                    HandleResponseMessage("Please enter flag note");
                    IsCreateBtnEnable = true;
                    return;
                }
                if (SelectedFlagType == null)
                {
                    HandleResponseMessage("Please select flag type");
                    IsCreateBtnEnable = true;
                    return;
                }
                // The request body is built before IsBusy is set, so validation failures never
                // show the busy state.
                var RequestBody = CreateRequestBody();
                IsBusy = true;
                POSDataAccess.SaveMembershipFlags(RequestBody, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        IsCreateBtnEnable = true;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // The OK handling is queued on the WPF dispatcher, where the message box
                        // and the collection replacement run.
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {

                            IsBusy = false;
                            var result = JsonConvert.DeserializeObject<MembershipFlagResponseBody>(xx.Content);
                            if (result.Status == 1)
                            {
                                // ResetAll runs before the message box, so the entry fields are
                                // cleared whichever way the dialog is answered.
                                ResetAll();
                                // The returned records replace the list only when the dialog
                                // result is OK.
                                if (System.Windows.Forms.MessageBox.Show(result.Message) == System.Windows.Forms.DialogResult.OK)
                                {
                                    if (result.Record != null)
                                    {
                                        AddResponseIntoMembershipFlagList(result.Record);
                                    }

                                }

                            }
                            else
                            {
                                HandleResponseMessage(result.Message);
                            }

                            // The button is re-enabled for both Status 1 and any other status.
                            IsCreateBtnEnable = true;
                        }), null);



                    }
                    else
                    {
                        IsBusy = false;
                        HandleResponseMessage("Something went wrong");
                        IsCreateBtnEnable = true;
                    }

                });
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        /// <summary>
        /// Returns the entry fields to their defaults after a successful create. FlagStatus true
        /// maps to "Active" in CreateRequestBody. FlagDate is not reset.
        /// </summary>
        private void ResetAll()
        {
            FlagNote = null;
            SelectedFlagType = null;
            FlagStatus = true;
        }
        /// <summary>
        /// Builds the create payload from the popup's fields. OnSaveMembershipFlag uses the same
        /// SaveMembershipFlags call but sends the row's existing ID, whereas this payload sends ID
        /// 0. Example: FlagStatus true and a profile ID of 0 produce Status "Active" and CustomerID
        /// 0. CourseMembershipID is null when the profile has no CourseMemberShip. Both the created
        /// and the modified fields take FlagDate and UserId.
        /// </summary>
        private GF_CustomerMembershipFlag CreateRequestBody()
        {

            return new GF_CustomerMembershipFlag()
            {
                ID = 0,
                CustomerID = CustomerProfileDetails.ID > 0 ? Convert.ToInt64(CustomerProfileDetails.ID) : 0,
                CourseMembershipID = CustomerProfileDetails.CourseMemberShip != null ? CustomerProfileDetails.CourseMemberShip.Id : null,
                FlagTypeID = SelectedFlagType != null ? SelectedFlagType.ID : 0,
                FlagNote = FlagNote,
                Status = FlagStatus ? "Active" : "InActive",
                TerminalID = TerminalId,
                CreatedDate = FlagDate,
                CreatedBy = UserId,
                ModifiedDate = FlagDate,
                ModifiedBy = UserId,
                IsDeleted = false
            };
        }
        /// <summary>
        /// Saves an edited flag row. It validates the row's note and type with the same messages as
        /// create, then copies the row into a fresh request object. The request keeps the row's ID,
        /// creator and creation date and stamps ModifiedDate with the current local time. The row
        /// itself is sent to the server only through this copy.
        /// </summary>
        private void OnSaveMembershipFlag(object obj)
        {
            try
            {
                // An argument that is not a flag makes flagobj null, so the FlagNote access below
                // throws and ends in the catch block.
                var flagobj = obj as GF_CustomerMembershipFlag;
                var requestBody = new GF_CustomerMembershipFlag();
                if (string.IsNullOrEmpty(flagobj.FlagNote))
                {
                    HandleResponseMessage("Please enter flag note");
                    return;
                }
                if (string.IsNullOrWhiteSpace(flagobj.FlagNote))
                {
                    HandleResponseMessage("Please enter flag note");
                    return;
                }
                if (flagobj.SelectedFlagType == null)
                {
                    HandleResponseMessage("Please select flag type");
                    return;
                }

                requestBody.ID = flagobj.ID;
                requestBody.CustomerID = flagobj.CustomerID;
                requestBody.CourseMembershipID = flagobj.CourseMembershipID;
                requestBody.FlagTypeID = flagobj.SelectedFlagType != null ? flagobj.SelectedFlagType.ID : 0;
                requestBody.FlagNote = flagobj.FlagNote;
                // Only "True" or "A" become "Active". Any other stored value, including null, is
                // sent as "InActive"; for example "False" gives "InActive".
                requestBody.Status = flagobj.Status == "True" || flagobj.Status == "A" ? "Active" : "InActive";
                requestBody.TerminalID = TerminalId;
                requestBody.CreatedDate = flagobj.CreatedDate;
                requestBody.CreatedBy = flagobj.CreatedBy;
                requestBody.ModifiedDate = DateTime.Now;
                requestBody.ModifiedBy = flagobj.ModifiedBy;
                requestBody.IsDeleted = false;
                IsBusy = true;
                // Same endpoint as create; here the request carries the row's own ID.
                POSDataAccess.SaveMembershipFlags(requestBody, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {

                            IsBusy = false;
                            var result = JsonConvert.DeserializeObject<MembershipFlagResponseBody>(xx.Content);
                            // The server message is shown whatever the result status is. The row
                            // is not reloaded. On Status 1 its snapshot is refreshed and edit mode ends.
                            if (result.Status == 1)
                            {
                                // Refreshing the snapshot makes a later Cancel fall back to the
                                // values just saved, not to the values first loaded.
                                flagobj.OriginalFlagDate = flagobj.CreatedDate;
                                flagobj.OriginalFlagNote = flagobj.FlagNote;
                                flagobj.OriginalSelectedFlagType = flagobj.SelectedFlagType;
                                flagobj.OriginalFlagStatus = flagobj.Status;
                                flagobj.IsEditMode = false;
                            }
                            HandleResponseMessage(result.Message);
                        }), null);



                    }
                    else
                    {
                        IsBusy = false;
                        HandleResponseMessage("Something went wrong");
                    }
                });
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        /// <summary>
        /// Deletes a flag by ID after a Yes/No confirmation; answering No returns without any
        /// request or message. On an OK response only the server message is shown.
        /// MembershipFlagList is neither edited nor reloaded here.
        /// </summary>
        private void OnDeleteMembershipFlag(object obj)
        {
            try
            {
                var flagobj = obj as GF_CustomerMembershipFlag;
                if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to delete this flag ?", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                {
                    IsBusy = true;
                    POSDataAccess.DeleteMembershipFlag(flagobj.ID, (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            IsBusy = false;
                            return;
                        }
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                            {

                                IsBusy = false;
                                var result = JsonConvert.DeserializeObject<MembershipFlagResponseBody>(xx.Content);
                                HandleResponseMessage(result.Message);
                            }), null);



                        }
                        else
                        {
                            IsBusy = false;
                            HandleResponseMessage("Something went wrong");
                        }

                    });
                }

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }

        }
        /// <summary>
        /// Undoes in-place edits on a row by copying back the four Original* values taken at load
        /// or at the last successful save, then leaves edit mode. Example: a note changed from
        /// "Late payment" to "Paid" returns to "Late payment". No server call is made.
        /// </summary>
        private void OnCancelMembershipFlag(object obj)
        {
            (obj as GF_CustomerMembershipFlag).CreatedDate = (obj as GF_CustomerMembershipFlag).OriginalFlagDate;
            (obj as GF_CustomerMembershipFlag).FlagNote = (obj as GF_CustomerMembershipFlag).OriginalFlagNote;
            (obj as GF_CustomerMembershipFlag).SelectedFlagType = (obj as GF_CustomerMembershipFlag).OriginalSelectedFlagType;
            (obj as GF_CustomerMembershipFlag).Status = (obj as GF_CustomerMembershipFlag).OriginalFlagStatus;
            (obj as GF_CustomerMembershipFlag).IsEditMode = false;

        }
        /// <summary>
        /// Only switches the row into edit mode; no snapshot is taken here, because the Original*
        /// fields were already set at load or save. While any row is in edit mode,
        /// OnCreateMembershipFlag refuses to run.
        /// </summary>
        private void OnEditMembershipFlag(object obj)
        {
            (obj as GF_CustomerMembershipFlag).IsEditMode = true;    
        }
        #endregion Membership Flag 
        /// <summary>
        /// Fetches credit vouchers for CustomerId and refills CustomerCreditVouchers on the
        /// dispatcher. IsBusy is first set inside the callback, after the response has arrived, and
        /// a queued action clears it again. On Unauthorized the method logs out. Other non-OK
        /// statuses leave the collection untouched and show no message.
        /// </summary>
        public void LoadCreditVouchers()
        {
            try
            {
                POSDataAccess.GetCustomerCreditVouchers(CustomerId, (xx) =>
                {
                    IsBusy = true;
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        IsBusy = false;
                    }), null);
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<CustomerGiftCardsResponse>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {

                            if (result != null && result.Record != null)
                            {
                                // The collection is created only once and then cleared and
                                // refilled, so bindings keep the same instance.
                                if (CustomerCreditVouchers == null)
                                {
                                    CustomerCreditVouchers = new System.Collections.ObjectModel.ObservableCollection<CustomerGiftCards>();
                                }
                                CustomerCreditVouchers.Clear();
                                // ClubVoucherType replaces VoucherType when it is non-empty.
                                // Example: ClubVoucherType "Club" with VoucherType "Credit" gives
                                // "Club", while an empty ClubVoucherType keeps "Credit".
                                result.Record.ForEach(y => { y.VoucherType = !string.IsNullOrEmpty(y.ClubVoucherType) ? y.ClubVoucherType : y.VoucherType; });
                                CustomerCreditVouchers.AddRange(result.Record.ToList());
                            }
                            IsBusy = false;
                        }), null);
                    }
                });

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Same flow as LoadCreditVouchers, using the award-voucher request and filling
        /// CustomerAwardVouchers with the same response type and the same VoucherType substitution.
        /// </summary>
        public void LoadAwardVouchers()
        {
            try
            {
                POSDataAccess.GetCustomerAwardVouchers(CustomerId, (xx) =>
                {
                    IsBusy = true;
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        IsBusy = false;
                    }), null);
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<CustomerGiftCardsResponse>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {

                            if (result != null && result.Record != null)
                            {
                                if (CustomerAwardVouchers == null)
                                {
                                    CustomerAwardVouchers = new System.Collections.ObjectModel.ObservableCollection<CustomerGiftCards>();
                                }
                                CustomerAwardVouchers.Clear();
                                // The same ClubVoucherType rule as for credit vouchers: a
                                // non-empty club type wins, otherwise VoucherType stays as
                                // returned.
                                result.Record.ForEach(y => { y.VoucherType = !string.IsNullOrEmpty(y.ClubVoucherType) ? y.ClubVoucherType : y.VoucherType; });
                                CustomerAwardVouchers.AddRange(result.Record.ToList());
                            }
                            IsBusy = false;
                        }), null);
                    }
                });

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }

        }


        /// <summary>
        /// Same flow as the voucher loaders, but it fills CustomerPunchcards from a punchcard
        /// response and applies no type substitution.
        /// </summary>
        public void LoadPunchcards()
        {
            try
            {
                POSDataAccess.GetCustomerPunchcards(CustomerId, (xx) =>
                {
                    IsBusy = true;
                    Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        IsBusy = false;
                    }), null);
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<CustomerPunchcardResponse>(xx.Content);
                        Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {

                            if (result != null && result.Record != null)
                            {
                                if (CustomerPunchcards == null)
                                {
                                    CustomerPunchcards = new System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.PunchCard>();
                                }
                                CustomerPunchcards.Clear();
                                CustomerPunchcards.AddRange(result.Record.ToList());
                            }
                            IsBusy = false;
                        }), null);
                    }
                });

            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }

        }



        #region Commands Declaration


        /// <summary>
        /// These commands are auto-properties that raise no change notification, so a binding keeps
        /// whichever command it read first.
        /// </summary>
        public ICommand AddImageCommand { get; set; }

        public ICommand EditClassTypeCommand { get; set; }

        public ICommand RemoveClassGeneralCommand { get; set; }

        public ICommand SaveCustomerCommand { get; set; }
        public ICommand LockerNumberSelectionCommand { get; set; }
        public ICommand SuffixSelectionCommand { get; set; }
        public ICommand PrefixSelectionCommand { get; set; }

        public ICommand AddAttachmentCommand { get; set; }

        public ICommand DownloadAttachmentCommand { get; set; }

        public ICommand DeleteAttachmentCommand { get; set; }

        public ICommand SendEmailCommand { get; set; }

        public ICommand SendChatCommand { get; set; }

        public ICommand RemoveTagGeneralCommand { get; set; }

        /// <summary>
        /// Unlike the command auto-properties above, this one raises a change notification when it
        /// is replaced.
        /// </summary>
        public ICommand CheckboxAddCustomer
        {
            get
            {
                return _CheckboxAddCustomer;
            }

            set
            {
                _CheckboxAddCustomer = value;
                RaisePropertyChanged("CheckboxAddCustomer");
            }
        }

        public string SelectedPath
        {
            get
            {
                return _selectedPath;
            }

            set
            {
                _selectedPath = value;
                RaisePropertyChanged("SelectedPath");
            }
        }


        /// <summary>
        /// Set to true each time IsAttachmentSelected becomes true; deselecting the tab does not
        /// set it back to false.
        /// </summary>
        public bool IsEnabledAdd
        {
            get
            {
                return isEnabledAdd;
            }
            set
            {
                isEnabledAdd = value;
                RaisePropertyChanged("IsEnabledAdd");
            }
        }
        #endregion

        #region Class Tab

        /// <summary>
        /// Flag exposed with change notification for the class tab's loaded state.
        /// </summary>
        public bool IsClassLoaded
        {
            get
            {
                return isClassLoaded;
            }
            set
            {
                isClassLoaded = value;
                RaisePropertyChanged("IsClassLoaded");
            }
        }


        /// <summary>
        /// Plain auto-properties with no change notification; the view sees a new value only when
        /// it reads it again.
        /// </summary>
        public CustomerClassTypeModel SelectAssignedClass
        {
            get; set;
        }

        public CustomerClassTypeModel SelectAssignedMemberClass
        {
            get; set;
        }

        public CustomerClassTypeModel SelectRemovedClass { get; set; }



        #endregion

        /// <summary>
        /// The setter raises a change notification, so replacing the whole collection updates any
        /// bound list.
        /// </summary>
        public ObservableCollection<CustomerAttachment> CustomerAttachmentList
        {
            get
            {
                return customerAttachmentList;
            }
            set
            {
                customerAttachmentList = value;
                RaisePropertyChanged("CustomerAttachmentList");
            }
        }
        public ObservableCollection<Address> CustomerAddressesList
        {
            get
            {
                return customerAddressesList;
            }
            set
            {
                customerAddressesList = value;
                RaisePropertyChanged("CustomerAddressesList");
            }
        }


        #region Attachment

        /// <summary>
        /// Setting this to true enables adding and reloads the attachments, so each re-selection of
        /// the tab fetches again. Setting it to false only stores the value and notifies. The load
        /// call starts before the change notification is raised.
        /// </summary>
        public bool IsAttachmentSelected
        {
            get
            {
                return isAttachmentSelected;
            }
            set
            {
                isAttachmentSelected = value;
                if (isAttachmentSelected)
                {
                    IsEnabledAdd = true;
                    LoadAttachmentsCollection();
                }

                RaisePropertyChanged("IsAttachmentSelected");
            }
        }

        #endregion
        /// <summary>
        /// Same pattern as IsAttachmentSelected: a true value triggers
        /// LoadCustomerAddressesCollection on each selection, and a false value only notifies.
        /// </summary>
        public bool IsAddressesSelected
        {
            get
            {
                return isAddressesSelected;
            }
            set
            {
                isAddressesSelected = value;
                if (isAddressesSelected)
                {
                    LoadCustomerAddressesCollection();
                }

                RaisePropertyChanged("IsAddressesSelected");
            }
        }
        #region Classes

        /// <summary>
        /// This and the other class collections in this region use the base class's
        /// GetPropertyValue/SetPropertyValue pair instead of a backing field.
        /// </summary>
        public ObservableCollection<CustomerClassTypeModel> AvailableCustomerClasses
        {
            get
            {
                return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }


       
        public ObservableCollection<CustomerClassTypeModel> AvailableMemberClasses
        {
            get
            {
                return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        public ObservableCollection<CustomerClassTypeModel> AllAvailableMemberClasses
        {
            get
            {
                return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        /// <summary>
        /// A plain List, so items added to or removed from it raise no collection-change events;
        /// only assigning a new list goes through SetPropertyValue.
        /// </summary>
        public List<CustomerClassTypeModel> duplicateAvailableMemberClasses
        {
            get
            {
                return GetPropertyValue<List<CustomerClassTypeModel>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        public List<CustomerClassTypeModel> duplicateAssignedMemberClasses
        {
            get
            {
                return GetPropertyValue<List<CustomerClassTypeModel>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        public ObservableCollection<CustomerClassTypeModel> AssignedCustomerClasses
        {
            
            get
            {
                return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public ObservableCollection<CustomerClassTypeModel> AssignedMemberClasses
        {

            get
            {
                return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        public ObservableCollection<CustomerClassTypeModel> AssignedParentMemberClasses
        {

            get
            {
                return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        public ObservableCollection<CustomerClassTypeModel> AllAssignedMemberClasses
        {
            get
            {
                return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }

        public ObservableCollection<CustomerClassTypeModel> NewlyAssignedMemberClasses
        {
            get
            {
                return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        #endregion
        #region TagsTab

        /// <summary>
        /// Flag exposed with change notification for the tags tab's loaded state.
        /// </summary>
        public bool IsTagLoaded
        {
            get
            {
                return isTagLoaded;
            }
            set
            {
                isTagLoaded = value;
                RaisePropertyChanged("IsTagLoaded");
            }
        }
        #endregion
    }
}
