/*
 * View model for a popup that either creates a vendor or edits an existing one, chosen by whether
 * a Vendor was passed to the constructor. The constructor copies that vendor's title, phone, email
 * and address text into bindable properties, or blanks them. OnAddVendor then checks name, phone
 * and email, and sends an add or an edit request only when all three are non-empty. On a success
 * status it raises AfterAddVendor through the dispatcher. IsAddVendorEnabled is cleared when a
 * save starts and set back on each validation message, in the response callback and in the
 * exception handler. Address editing goes through a separate address popup, whose save reloads the
 * vendor so the shown address text stays current.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
using POSApp.DialogWindows.Settings;
using RestSharp;
using System;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Holds the form state for one popup instance; EditVendor doubles as the add-or-edit switch
    /// for the whole class.
    /// </summary>
    public class AddVendorPopupViewModel : ViewModelBase
    {
        private string vendorName;
        private string address;
        private string phoneNo;
        private string emailAddress;
        /// <summary>
        /// Null means add mode, and OnAddVendor sends AddVendor; non-null means edit mode, and its
        /// Id is sent with EditVendor requests and address reloads.
        /// </summary>
        private Vendor editVendor;
        /// <summary>
        /// Kept as a field rather than a local so ViewModel_AfterSave can close the same popup it
        /// subscribed to.
        /// </summary>
        private CustomerEditAddressPopup customerEditAddressPopup;
        /// <summary>
        /// Starts true so the save command is available as soon as the popup opens.
        /// </summary>
        private bool isAddVendorEnabled = true;

        /// <summary>
        /// Bound to OnAddVendor, which handles both add and edit despite the name.
        /// </summary>
        public ICommand AddVendorCommand { get; set; }
        /// <summary>
        /// Bound to OnEditAddress; that handler reads EditVendor.Id, so it relies on edit mode.
        /// </summary>
        public ICommand EditAddressCommand { get; set; }
        public string VendorName
        {
            get { return vendorName; }
            set { vendorName = value; RaisePropertyChanged("VendorName"); }
        }
        /// <summary>
        /// Display text only: neither the add nor the edit request below sends this value, and
        /// addresses are saved through the separate address popup.
        /// </summary>
        public string Address
        {
            get { return address; }
            set
            {
                address = value;
                RaisePropertyChanged("Address");
            }
        }
        public string PhoneNo
        {
            get { return phoneNo; }
            set { phoneNo = value; RaisePropertyChanged("PhoneNo"); }
        }
        public string EmailAddress
        {
            get { return emailAddress; }
            set { emailAddress = value; RaisePropertyChanged("EmailAddress"); }
        }
        public Vendor EditVendor
        {
            get { return editVendor; }
            set { editVendor = value; RaisePropertyChanged("EditVendor"); }
        }

        /// <summary>
        /// Set to false at the start of OnAddVendor and back to true on every path that ends the
        /// attempt, so it stays false while a request is outstanding.
        /// </summary>
        public bool IsAddVendorEnabled
        {
            get => isAddVendorEnabled;
            set
            {
                isAddVendorEnabled = value;
                RaisePropertyChanged("IsAddVendorEnabled");
            }
        }

        /// <summary>
        /// Raised with a null sender and null arguments, and only after the server reports Status 1
        /// for an add or an edit.
        /// </summary>
        public event EventHandler AfterAddVendor;

        /// <summary>
        /// Passing null opens the popup in add mode; passing a vendor fills the fields from it and
        /// switches OnAddVendor to the edit request.
        /// </summary>
        public AddVendorPopupViewModel(Vendor editVendor)
        {
            if (editVendor != null)
            {
                EditVendor = editVendor;
                VendorName = EditVendor.Title;
                PhoneNo = EditVendor.Phone;
                EmailAddress = EditVendor.Email;
                // A vendor without an Address object gets null address text instead of a
                // NullReferenceException.
                Address = EditVendor.Address != null ? EditVendor.Address.FullAddress : null;
            }
            else
            {
                // Empty strings rather than nulls; both count as missing to the
                // string.IsNullOrEmpty checks in OnAddVendor.
                VendorName = "";
                PhoneNo = "";
                EmailAddress = "";
                Address = "";
            }

            // Commands are created after the properties are filled, so they exist before any
            // binding can invoke them.
            InitCommand();
        }
        private void InitCommand()
        {
            AddVendorCommand = new DelegateCommand(OnAddVendor);
            EditAddressCommand = new DelegateCommand<object>(OnEditAddress);

        }

        /// <summary>
        /// Opens the address editor for the current vendor, passing the existing Address or null
        /// plus the vendor Id and the "Vendor" tag, and shows it modally over the main window.
        /// </summary>
        private void OnEditAddress(object obj)
        {
            if (EditVendor.Address != null)
            {
                customerEditAddressPopup = new CustomerEditAddressPopup(EditVendor.Address, EditVendor.Id,"Vendor");

            }
            else
            {
                customerEditAddressPopup = new CustomerEditAddressPopup(null, EditVendor.Id, "Vendor");
            }
            customerEditAddressPopup.Owner = Application.Current.MainWindow;
            // Subscribed before ShowDialog, since ShowDialog blocks until the window closes and a
            // handler added afterwards could not see a save made inside it.
            customerEditAddressPopup.viewModel.AfterSave += ViewModel_AfterSave;
            customerEditAddressPopup.ShowDialog();
        }

        /// <summary>
        /// After the address popup saves, the vendor is fetched again so the displayed address
        /// matches what was stored, then the popup is closed from here.
        /// </summary>
        private void ViewModel_AfterSave(object sender, EventArgs e)
        {
            ReloadVendor(EditVendor.Id);
            customerEditAddressPopup.Close();
        }

        /// <summary>
        /// Fetches the vendor by id and, on HTTP 200 with Status 1, replaces both the Address text
        /// and EditVendor.Address with the returned values. Name, phone and email are left as they
        /// are.
        /// </summary>
        private void ReloadVendor(long id)
        {
            POSDataAccess.GetVendorData(id, x =>
            {
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<AddVendorResponseBody>(x.Content);
                    if (response.Status == 1)
                    {
                        // BeginInvoke queues the update on the dispatcher thread, where the bound
                        // Address property and the EditVendor object are read by the UI.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                           
                                Address = response.Record.Vendor.Address.FullAddress;
                                this.EditVendor.Address = response.Record.Vendor.Address;
                            

                        }));
                    }
                    else
                    {
                        // Status other than 1 shows the server's message; a non-200 HTTP status
                        // falls through to the generic message below.
                        System.Windows.Forms.MessageBox.Show(response.Message, "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Information);
                    }
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });

        }


        private void OnAddVendor()
        {
            try
            {
                // Cleared before validation; each validation branch below sets it back to true
                // itself, so a rejected attempt leaves the command usable again.
                IsAddVendorEnabled = false;
                // Add mode. The checks below are repeated word for word in the edit branch, so a
                // change to the rules must be made in both places.
                if (EditVendor == null)
                {
                    if (string.IsNullOrEmpty(VendorName) && string.IsNullOrEmpty(PhoneNo) && string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter all fields", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;

                    }
                    else if (!string.IsNullOrEmpty(VendorName) && string.IsNullOrEmpty(PhoneNo) && string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter Phone number and Email", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else if (string.IsNullOrEmpty(VendorName) && !string.IsNullOrEmpty(PhoneNo) && string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter Vendor Name and Email", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else if (string.IsNullOrEmpty(VendorName) && string.IsNullOrEmpty(PhoneNo) && !string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter Vendor Name and Phone number", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else if (string.IsNullOrEmpty(VendorName) && !string.IsNullOrEmpty(PhoneNo) && !string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter Vendor Name", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else if (!string.IsNullOrEmpty(VendorName) && string.IsNullOrEmpty(PhoneNo) && !string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter Phone number", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else if (!string.IsNullOrEmpty(VendorName) && !string.IsNullOrEmpty(PhoneNo) && string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter Email", "Fenvoria",
                             System.Windows.Forms.MessageBoxButtons.OK,
                             System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else if (!string.IsNullOrEmpty(VendorName) && !string.IsNullOrEmpty(PhoneNo) && !string.IsNullOrEmpty(EmailAddress))
                    {
                        // The request carries name, phone, email and the selected course's club id
                        // as courseId. An exception while building it, for example from the course
                        // lookup, is thrown before the call is made and is handled by the catch at
                        // the end.
                        POSDataAccess.AddVendor(new { vendorName = VendorName, courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, phone = PhoneNo, email = EmailAddress }, x =>
                        {
                            if (x.StatusCode == HttpStatusCode.OK)
                            {
                                var response = Newtonsoft.Json.JsonConvert.DeserializeObject<AddVendorResponseBody>(x.Content);
                                if (response.Status == 1)
                                {
                                    // The success alert and the AfterAddVendor event run on the
                                    // dispatcher thread, so listeners can touch UI elements
                                    // directly.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        // Shows the server's own message with a duration of 2000
                                        // rather than a fixed text.
                                        AlertManager.ShowAlert(response.Message, duration: 2000);
                                        if (AfterAddVendor != null)
                                        {
                                            AfterAddVendor(null, null);
                                        }
                                    }));
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show(response.Message, "Fenvoria",
                                        System.Windows.Forms.MessageBoxButtons.OK,
                                        System.Windows.Forms.MessageBoxIcon.Information);
                                }
                                IsAddVendorEnabled = true;
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Something went wrong");
                            }
                            // Runs after both the OK and the non-OK outcome of the callback, so
                            // the command is re-enabled even when the HTTP call itself fails.
                            IsAddVendorEnabled = true;
                        });
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter remaining fields.", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Information);
                        IsAddVendorEnabled = true;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(VendorName) && string.IsNullOrEmpty(PhoneNo) && string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter all fields", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else if (!string.IsNullOrEmpty(VendorName) && string.IsNullOrEmpty(PhoneNo) && string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter Phone number and Email", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else if (string.IsNullOrEmpty(VendorName) && !string.IsNullOrEmpty(PhoneNo) && string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter Vendor Name and Email", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else if (string.IsNullOrEmpty(VendorName) && string.IsNullOrEmpty(PhoneNo) && !string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter Vendor Name and Phone number", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else if (string.IsNullOrEmpty(VendorName) && !string.IsNullOrEmpty(PhoneNo) && !string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter Vendor Name", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else if (!string.IsNullOrEmpty(VendorName) && string.IsNullOrEmpty(PhoneNo) && !string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter Phone number", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else if (!string.IsNullOrEmpty(VendorName) && !string.IsNullOrEmpty(PhoneNo) && string.IsNullOrEmpty(EmailAddress))
                    {
                        System.Windows.Forms.MessageBox.Show("Please enter Email", "Fenvoria",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Warning);
                        IsAddVendorEnabled = true;
                    }
                    else
                    {
                        // Same payload as the add request plus EditVendor.Id, which tells the
                        // server which vendor to update; Address is not part of it.
                        POSDataAccess.EditVendor(new { id = EditVendor.Id, vendorName = VendorName, courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, phone = PhoneNo, email = EmailAddress }, x =>
                        {
                            if (x.StatusCode == HttpStatusCode.OK)
                            {
                                var response = Newtonsoft.Json.JsonConvert.DeserializeObject<AddVendorResponseBody>(x.Content);
                                if (response.Status == 1)
                                {
                                    // On success the alert and AfterAddVendor behave exactly as in
                                    // add mode, so listeners cannot tell an edit from an add by
                                    // the event.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        AlertManager.ShowAlert(response.Message, duration: 2000);
                                        if (AfterAddVendor != null)
                                        {
                                            AfterAddVendor(null, null);
                                        }
                                    }));
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show(response.Message, "Fenvoria",
                                        System.Windows.Forms.MessageBoxButtons.OK,
                                        System.Windows.Forms.MessageBoxIcon.Information);
                                }
                                IsAddVendorEnabled = true;
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Something went wrong");
                            }
                            // As in add mode, this reset covers both the success and the failure
                            // paths of the response.
                            IsAddVendorEnabled = true;
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions thrown synchronously inside the try, shows their message and
                // re-enables the command so the user can try again.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Fenvoria",
                                            System.Windows.Forms.MessageBoxButtons.OK,
                                            System.Windows.Forms.MessageBoxIcon.Error);
                IsAddVendorEnabled = true;
            }
        }
    }
}
