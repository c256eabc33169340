/*
 * Backs an address edit popup for customers and vendors. The constructor that runs sets the mode
 * through IsCustomerAddress, Type and IsAddCustomerOnFly. OnSaveAddress checks those flags in that
 * order, writes the entity id, entity type and address type onto AddressDetails, and sends it
 * through POSDataAccess. Each reply arrives in a callback: an unauthorized status logs the user
 * out, an OK reply is parsed on the WPF dispatcher and shown as an alert, and a body status of 1
 * raises AfterSave. Address is a reference type (it is used with ?.), so a passed-in address is
 * edited in place and the caller's object sees every change.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.Repository;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.CRM
{
    public class CustomerEditAddressPopupViewModel: ViewModelBase
    {
        /// <summary>
        /// This is a public field, not a property, so setting it raises no change notification.
        /// Only the vendor constructor assigns it. OnSaveAddress takes the vendor path only when it
        /// equals "Vendor" under case-sensitive string comparison.
        /// </summary>
        public string Type;
        ObservableCollection<Country> countriesList;
        /// <summary>
        /// LoadCountries replaces this collection, and every constructor calls LoadCountries. The
        /// setter raises CountriesList, so a view bound to the old collection switches to the new
        /// one.
        /// </summary>
        public ObservableCollection<Country> CountriesList
        {
            get { return countriesList; }
            set { countriesList = value; this.RaisePropertyChanged("CountriesList"); }
        }

        ObservableCollection<AddressesType> _AddressTypeList;
        /// <summary>
        /// Only the customer-address constructor fills this, with two entries. Their AddressType
        /// values, "Address" and "MailingAddress", are what SelectedAddressType is expected to
        /// hold. The other constructors leave it null.
        /// </summary>
        public ObservableCollection<AddressesType> AddressTypeList
        {
            get { return _AddressTypeList; }
            set { _AddressTypeList = value; RaisePropertyChanged("AddressTypeList"); }
        }


        string _SelectedAddressType;
        /// <summary>
        /// Holds the stored type string, not the display text. Only the customer-address save path
        /// reads it, and there a null value becomes "Address". The other paths overwrite Type with
        /// "Address" and ignore this property.
        /// </summary>
        public string SelectedAddressType
        {
            get { return _SelectedAddressType; }
            set { _SelectedAddressType = value; RaisePropertyChanged("SelectedAddressType"); }
        }

        bool isSaveEnable;
        /// <summary>
        /// This flag is separate from the command: SaveAddressCommand is built without a
        /// can-execute check. Only a view bound to this flag stops a second click from running
        /// OnSaveAddress. The flag is cleared when a save starts and set back at the end of
        /// OnSaveAddress.
        /// </summary>
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set { isSaveEnable = value; this.RaisePropertyChanged("IsSaveEnable"); }
        }

        Address addressDetails;

        public ICommand SaveAddressCommand { get; set; }
        public event EventHandler AfterSave;

        /// <summary>
        /// Never null after construction, because each constructor substitutes a new Address when
        /// given null. The save paths overwrite its EntityId, EntityType and Type before sending.
        /// </summary>
        public Address AddressDetails
        {
            get { return addressDetails; }
            set { addressDetails = value; RaisePropertyChanged("AddressDetails"); }
        }
        long customerId;
        long vendorId;
        /// <summary>
        /// Only the first constructor sets CustomerId, and only the second sets VendorId. The
        /// unused id stays at its default of 0.
        /// </summary>
        public long CustomerId
        {
            get { return customerId; }
            set { customerId = value; RaisePropertyChanged("CustomerId"); }
        }
        public long VendorId
        {
            get { return vendorId; }
            set { vendorId = value; RaisePropertyChanged("VendorId"); }
        }
        /// <summary>
        /// Set by the first constructor. When true, saving skips the server call and only sets
        /// IsSaveSuccess.
        /// </summary>
        public bool IsAddCustomerOnFly { get; set; }
        /// <summary>
        /// Set by the third constructor. OnSaveAddress checks it first, so it takes precedence over
        /// Type and IsAddCustomerOnFly.
        /// </summary>
        public bool IsCustomerAddress { get; set; }

        /// <summary>
        /// Becomes true only in the on-the-fly path, and no code here resets it, so a caller can
        /// read it after the popup closes.
        /// </summary>
        public bool IsSaveSuccess { get; set; } = false;
        /// <summary>
        /// Customer mode. A null address becomes a blank one, and a blank or whitespace country
        /// becomes "United States". Because Country is then never blank, IsValid returns true for
        /// this instance unless the country is cleared later.
        /// </summary>
        public CustomerEditAddressPopupViewModel(Address address, long customerId, bool isAddCustomerOnFly)
        {
            if (address != null)
            {
                AddressDetails = address;
            }
            else
            {
                AddressDetails = new Address();
            }
            // Only a blank or whitespace country is replaced. An existing country is kept even if
            // it is not in CountriesList.
            if (string.IsNullOrWhiteSpace(AddressDetails.Country))
            {
                AddressDetails.Country = "United States";
            }
            IsAddCustomerOnFly = isAddCustomerOnFly;
            InitCommand();
            LoadCountries();
            // CustomerId is set after the command is created. OnSaveAddress reads it only when a
            // save runs, so this order has no effect.
            CustomerId = customerId;
        }

        /// <summary>
        /// Vendor mode, with the same null and country defaults as the customer constructor. The
        /// type string decides the branch at save time: "Vendor" sends with VendorId. Any other
        /// value, including null, falls into the customer branch, where CustomerId is still 0
        /// because this constructor never sets it.
        /// </summary>
        public CustomerEditAddressPopupViewModel(Address address, long vendorId,string type)
        {
            if (address != null)
            {
                AddressDetails = address;
            }
            else
            {
                AddressDetails = new Address();
            }
            if (string.IsNullOrWhiteSpace(AddressDetails.Country))
            {
                AddressDetails.Country = "United States";
            }
            Type = type;
            InitCommand();
            LoadCountries();
            VendorId = vendorId;
        }

        /// <summary>
        /// Customer-address mode, which saves through AddEditCustomerAddress. Unlike the other two
        /// constructors, it does not default a blank country. IsValid can therefore return false
        /// here when every field is empty.
        /// </summary>
        public CustomerEditAddressPopupViewModel(Address customerAddresses, bool isCustomerAddress)
        {
            InitCommand();
            // Two fixed entries. The visible text differs from the stored value only for the
            // mailing address: "Mailing Address" against "MailingAddress".
            AddressTypeList = new ObservableCollection<AddressesType>();

            AddressTypeList.Add(new AddressesType() { VisibleAddressType = "Address", AddressType = "Address" });
            AddressTypeList.Add(new AddressesType() { VisibleAddressType = "Mailing Address", AddressType = "MailingAddress" });

            if (customerAddresses != null)
            {
                AddressDetails = customerAddresses;
                // Copies the stored type, for example "MailingAddress", so the picker can start on
                // the matching entry. A new or untyped address leaves SelectedAddressType null.
                SelectedAddressType = AddressDetails?.Type;
            }
            else
            {
                AddressDetails = new Address();
            }
            LoadCountries();
            IsCustomerAddress = isCustomerAddress;
        }

        /// <summary>
        /// Called from every constructor. No can-execute delegate is passed, so the command is
        /// always executable whatever IsSaveEnable holds.
        /// </summary>
        private void InitCommand()
        {
            IsSaveEnable = true;
            SaveAddressCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnSaveAddress);
        }

        /// <summary>
        /// Validates, writes the mode's entity fields onto AddressDetails, then sends it. Branches
        /// are tested in order: IsCustomerAddress, then Type == "Vendor", then the customer branch,
        /// which may stop early when IsAddCustomerOnFly is set. An invalid address shows a message
        /// and sends nothing.
        /// </summary>
        private void OnSaveAddress()
        {
            if (IsValid())
            {
                // Cleared before the send. The assignment after the branches re-enables it as soon
                // as the send call returns, which is not tied to when the reply callback runs.
                IsSaveEnable = false;
                if (IsCustomerAddress)
                {
                    // This path sets no EntityId, so whatever id is already on AddressDetails is
                    // sent.
                    AddressDetails.EntityType = "GF_Customer";
                    // For example, with nothing picked Type becomes "Address", and picking the
                    // second list entry gives "MailingAddress".
                    AddressDetails.Type = (SelectedAddressType == null) ? "Address" : SelectedAddressType;
                    POSDataAccess.AddEditCustomerAddress(AddressDetails, xx =>
                    {
                        // An unauthorized reply stops after the logout, so no alert, message box
                        // or AfterSave follows.
                        if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // The reply is handled on the WPF dispatcher thread. BeginInvoke
                            // queues the work and returns without waiting for it.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var response = Newtonsoft.Json.JsonConvert.DeserializeObject<AddAddressResponse>(xx.Content);
                                AlertManager.ShowAlert(response.Message, null, 2000);
                                // Only a body status of 1 counts as saved. Any other status still
                                // shows the server's message but does not raise AfterSave.
                                if (response.Status == 1)
                                {
                                    // Raised with a null sender and null args, so a handler cannot
                                    // tell which instance saved.
                                    AfterSave?.Invoke(null, null);
                                }
                            }));
                        }
                        else
                        {
                            // Reached for any status other than OK or Unauthorized. This message
                            // box is shown from the callback directly, not through the dispatcher.
                            MessageBox.Show("Something went wrong");
                        }
                    });
                }
                else
                {
                    // Case-sensitive match: "vendor" or null goes to the customer branch below.
                    if (Type == "Vendor")
                    {
                        AddressDetails.EntityId = VendorId;
                        // The vendor path always sends the plain "Address" type, whatever
                        // SelectedAddressType holds.
                        AddressDetails.EntityType = "GF_Vendor";
                        AddressDetails.Type = "Address";
                        POSDataAccess.SaveAddress(AddressDetails, xx =>
                        {
                            if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                                return;
                            }
                            if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Unlike the other branches, this one reads the reply as loose
                                    // JSON rather than as AddAddressResponse. Status is converted
                                    // to text and passed to long.Parse, so a reply of 1 or "1"
                                    // parses to 1, while a non-numeric status makes long.Parse
                                    // throw inside the dispatcher action.
                                    var jsonobj = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                                    var message = jsonobj.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>();
                                    var status = long.Parse(jsonobj.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                                    AlertManager.ShowAlert(message.ToString(), null, 2000);
                                    if (status == 1)
                                    {
                                        AfterSave?.Invoke(null, null);
                                    }
                                }));
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong");
                            }
                        });
                    }
                    else
                    {
                        // EntityId comes from CustomerId, which is 0 when the vendor constructor
                        // ran with a type other than "Vendor".
                        AddressDetails.EntityId = CustomerId;
                        AddressDetails.EntityType = "GF_Customer";
                        AddressDetails.Type = "Address";
                        // On-the-fly creation: the address is only kept on AddressDetails with its
                        // entity fields set, and no request is sent.
                        if (IsAddCustomerOnFly)
                        {
                            MessageBox.Show("Success");
                            IsSaveSuccess = true;
                            // Returning here skips the re-enable at the end of the method, so
                            // IsSaveEnable stays false for this instance.
                            return;
                        }
                        POSDataAccess.SaveAddress(AddressDetails, xx =>
                        {
                            if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                                return;
                            }
                            if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    var response = Newtonsoft.Json.JsonConvert.DeserializeObject<AddAddressResponse>(xx.Content);
                                    AlertManager.ShowAlert(response.Message, null, 2000);
                                    // Only this branch also re-enables Save inside the reply
                                    // handler. The other branches rely only on the assignment
                                    // after the branches.
                                    IsSaveEnable = true;
                                    if (response.Status == 1)
                                    {
                                        AfterSave?.Invoke(null, null);
                                    }
                                }));
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong");
                            }
                        });
                    }
                }
                // Runs on the calling thread right after the send call returns. The on-the-fly
                // path returns earlier and never reaches it.
                IsSaveEnable = true;
            }
            else
            {
                // Shown only when IsValid finds every checked field empty.
                MessageBox.Show("Please enter atleast one value in address field", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Check all values of address
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {            
            // One filled field is enough. Country is tested with IsNullOrWhiteSpace but the others
            // with IsNullOrEmpty, so a Line1 of "  " counts as a value while a Country of "  "
            // does not. Example: only Zipcode "123" set returns true, and all fields null returns
            // false.
            var valid = true;
            if (!string.IsNullOrEmpty(AddressDetails.Line1) ||
                 !string.IsNullOrEmpty(AddressDetails.City) ||
                 !string.IsNullOrEmpty(AddressDetails.County) ||
                 !string.IsNullOrEmpty(AddressDetails.State) ||
                 !string.IsNullOrWhiteSpace(AddressDetails.Country) ||
                 !string.IsNullOrEmpty(AddressDetails.Zipcode)
                )
            {
                valid = true;
            }
            else
            {
                valid = false;
            }
            return valid;
        }



        /// <summary>
        /// The empty collection is assigned first, which raises CountriesList. Each Add then raises
        /// its own collection change on the list the view is already bound to. The names are fixed
        /// and appear in the order added.
        /// </summary>
        public void LoadCountries()
        {
            CountriesList = new ObservableCollection<Country>();
            CountriesList.Add(new Country() { Name = "Afghanistan" });
            CountriesList.Add(new Country() { Name = "Albania" });
            CountriesList.Add(new Country() { Name = "Algeria" });
            CountriesList.Add(new Country() { Name = "Andorra" });
            CountriesList.Add(new Country() { Name = "Angola" });
            CountriesList.Add(new Country() { Name = "Antigua & Deps" });
            CountriesList.Add(new Country() { Name = "Argentina" });
            CountriesList.Add(new Country() { Name = "Armenia" });
            CountriesList.Add(new Country() { Name = "Australia" });
            CountriesList.Add(new Country() { Name = "Austria" });
            CountriesList.Add(new Country() { Name = "Azerbaijan" });
            CountriesList.Add(new Country() { Name = "Bahamas" });
            CountriesList.Add(new Country() { Name = "Bahrain" });
            CountriesList.Add(new Country() { Name = "Bangladesh" });
            CountriesList.Add(new Country() { Name = "Barbados" });
            CountriesList.Add(new Country() { Name = "Belarus" });
            CountriesList.Add(new Country() { Name = "Belgium" });
            CountriesList.Add(new Country() { Name = "Belize" });
            CountriesList.Add(new Country() { Name = "Benin" });
            CountriesList.Add(new Country() { Name = "Bhutan" });
            CountriesList.Add(new Country() { Name = "Bolivia" });
            CountriesList.Add(new Country() { Name = "Bosnia Herzegovina" });
            CountriesList.Add(new Country() { Name = "Botswana" });
            CountriesList.Add(new Country() { Name = "Brazil" });
            CountriesList.Add(new Country() { Name = "Brunei" });
            CountriesList.Add(new Country() { Name = "Bulgaria" });
            CountriesList.Add(new Country() { Name = "Burkina" });
            CountriesList.Add(new Country() { Name = "Burundi" });
            CountriesList.Add(new Country() { Name = "Cambodia" });
            CountriesList.Add(new Country() { Name = "Cameroon" });
            CountriesList.Add(new Country() { Name = "Canada" });
            CountriesList.Add(new Country() { Name = "Cape Verde" });
            CountriesList.Add(new Country() { Name = "Central African Rep" });
            CountriesList.Add(new Country() { Name = "Chad" });
            CountriesList.Add(new Country() { Name = "Chile" });
            CountriesList.Add(new Country() { Name = "China" });
            CountriesList.Add(new Country() { Name = "Colombia" });
            CountriesList.Add(new Country() { Name = "Comoros" });
            CountriesList.Add(new Country() { Name = "Congo" });
            CountriesList.Add(new Country() { Name = "Congo { Democratic Rep}" });
            CountriesList.Add(new Country() { Name = "Costa Rica" });
            CountriesList.Add(new Country() { Name = "Croatia" });
            CountriesList.Add(new Country() { Name = "Cuba" });
            CountriesList.Add(new Country() { Name = "Cyprus" });
            CountriesList.Add(new Country() { Name = "Czech Republic" });
            CountriesList.Add(new Country() { Name = "Denmark" });
            CountriesList.Add(new Country() { Name = "Djibouti" });
            CountriesList.Add(new Country() { Name = "Dominica" });
            CountriesList.Add(new Country() { Name = "Dominican Republic" });
            CountriesList.Add(new Country() { Name = "East Timor" });
            CountriesList.Add(new Country() { Name = "Ecuador" });
            CountriesList.Add(new Country() { Name = "Egypt" });
            CountriesList.Add(new Country() { Name = "El Salvador" });
            CountriesList.Add(new Country() { Name = "Equatorial Guinea" });
            CountriesList.Add(new Country() { Name = "Eritrea" });
            CountriesList.Add(new Country() { Name = "Estonia" });
            CountriesList.Add(new Country() { Name = "Ethiopia" });
            CountriesList.Add(new Country() { Name = "Fiji" });
            CountriesList.Add(new Country() { Name = "Finland" });
            CountriesList.Add(new Country() { Name = "France" });
            CountriesList.Add(new Country() { Name = "Gabon" });
            CountriesList.Add(new Country() { Name = "Gambia" });
            CountriesList.Add(new Country() { Name = "Georgia" });
            CountriesList.Add(new Country() { Name = "Germany" });
            CountriesList.Add(new Country() { Name = "Ghana" });
            CountriesList.Add(new Country() { Name = "Greece" });
            CountriesList.Add(new Country() { Name = "Grenada" });
            CountriesList.Add(new Country() { Name = "Guatemala" });
            CountriesList.Add(new Country() { Name = "Guinea - Bissau" });
            CountriesList.Add(new Country() { Name = "Guyana" });
            CountriesList.Add(new Country() { Name = "Haiti" });
            CountriesList.Add(new Country() { Name = "Honduras" });
            CountriesList.Add(new Country() { Name = "Hungary" });
            CountriesList.Add(new Country() { Name = "Iceland" });
            CountriesList.Add(new Country() { Name = "India" });
            CountriesList.Add(new Country() { Name = "Indonesia" });
            CountriesList.Add(new Country() { Name = "Iran" });
            CountriesList.Add(new Country() { Name = "Iraq" });
            CountriesList.Add(new Country() { Name = "Ireland { Republic}" });
            CountriesList.Add(new Country() { Name = "Israel" });
            CountriesList.Add(new Country() { Name = "Italy" });
            CountriesList.Add(new Country() { Name = "Ivory Coast" });
            CountriesList.Add(new Country() { Name = "Jamaica" });
            CountriesList.Add(new Country() { Name = "Japan" });
            CountriesList.Add(new Country() { Name = "Jordan" });
            CountriesList.Add(new Country() { Name = "Kazakhstan" });
            CountriesList.Add(new Country() { Name = "Kenya" });
            CountriesList.Add(new Country() { Name = "Kiribati" });
            CountriesList.Add(new Country() { Name = "Korea North" });
            CountriesList.Add(new Country() { Name = "Korea South" });
            CountriesList.Add(new Country() { Name = "Kosovo" });
            CountriesList.Add(new Country() { Name = "Kuwait" });
            CountriesList.Add(new Country() { Name = "Kyrgyzstan" });
            CountriesList.Add(new Country() { Name = "Laos" });
            CountriesList.Add(new Country() { Name = "Latvia" });
            CountriesList.Add(new Country() { Name = "Lebanon" });
            CountriesList.Add(new Country() { Name = "Lesotho" });
            CountriesList.Add(new Country() { Name = "Liberia" });
            CountriesList.Add(new Country() { Name = "Libya" });
            CountriesList.Add(new Country() { Name = "Liechtenstein" });
            CountriesList.Add(new Country() { Name = "Lithuania" });
            CountriesList.Add(new Country() { Name = "Luxembourg" });
            CountriesList.Add(new Country() { Name = "Macedonia" });
            CountriesList.Add(new Country() { Name = "Madagascar" });
            CountriesList.Add(new Country() { Name = "Malawi" });
            CountriesList.Add(new Country() { Name = "Malaysia" });
            CountriesList.Add(new Country() { Name = "Maldives" });
            CountriesList.Add(new Country() { Name = "Mali" });
            CountriesList.Add(new Country() { Name = "Malta" });
            CountriesList.Add(new Country() { Name = "Marshall Islands" });
            CountriesList.Add(new Country() { Name = "Mauritania" });
            CountriesList.Add(new Country() { Name = "Mauritius" });
            CountriesList.Add(new Country() { Name = "Mexico" });
            CountriesList.Add(new Country() { Name = "Micronesia" });
            CountriesList.Add(new Country() { Name = "Moldova" });
            CountriesList.Add(new Country() { Name = "Monaco" });
            CountriesList.Add(new Country() { Name = "Mongolia" });
            CountriesList.Add(new Country() { Name = "Montenegro" });
            CountriesList.Add(new Country() { Name = "Morocco" });
            CountriesList.Add(new Country() { Name = "Mozambique" });
            CountriesList.Add(new Country() { Name = "Myanmar, { Burma}" });
            CountriesList.Add(new Country() { Name = "Namibia" });
            CountriesList.Add(new Country() { Name = "Nauru" });
            CountriesList.Add(new Country() { Name = "Nepal" });
            CountriesList.Add(new Country() { Name = "Netherlands" });
            CountriesList.Add(new Country() { Name = "New Zealand" });
            CountriesList.Add(new Country() { Name = "Nicaragua" });
            CountriesList.Add(new Country() { Name = "Niger" });
            CountriesList.Add(new Country() { Name = "Nigeria" });
            CountriesList.Add(new Country() { Name = "Norway" });
            CountriesList.Add(new Country() { Name = "Oman" });
            CountriesList.Add(new Country() { Name = "Pakistan" });
            CountriesList.Add(new Country() { Name = "Palau" });
            CountriesList.Add(new Country() { Name = "Panama" });
            CountriesList.Add(new Country() { Name = "Papua New Guinea" });
            CountriesList.Add(new Country() { Name = "Paraguay" });
            CountriesList.Add(new Country() { Name = "Peru" });
            CountriesList.Add(new Country() { Name = "Philippines" });
            CountriesList.Add(new Country() { Name = "Poland" });
            CountriesList.Add(new Country() { Name = "Portugal" });
            CountriesList.Add(new Country() { Name = "Qatar" });
            CountriesList.Add(new Country() { Name = "Romania" });
            CountriesList.Add(new Country() { Name = "Russian Federation" });
            CountriesList.Add(new Country() { Name = "Rwanda" });
            CountriesList.Add(new Country() { Name = "St Kitts & Nevis" });
            CountriesList.Add(new Country() { Name = "St Lucia" });
            CountriesList.Add(new Country() { Name = "Saint Vincent &the Grenadines" });
            CountriesList.Add(new Country() { Name = "Samoa" });
            CountriesList.Add(new Country() { Name = "San Marino" });
            CountriesList.Add(new Country() { Name = "Sao Tome &Principe" });
            CountriesList.Add(new Country() { Name = "Saudi Arabia" });
            CountriesList.Add(new Country() { Name = "Senegal" });
            CountriesList.Add(new Country() { Name = "Serbia" });
            CountriesList.Add(new Country() { Name = "Seychelles" });
            CountriesList.Add(new Country() { Name = "Sierra Leone" });
            CountriesList.Add(new Country() { Name = "Singapore" });
            CountriesList.Add(new Country() { Name = "Slovakia" });
            CountriesList.Add(new Country() { Name = "Slovenia" });
            CountriesList.Add(new Country() { Name = "Solomon Islands" });
            CountriesList.Add(new Country() { Name = "Somalia" });
            CountriesList.Add(new Country() { Name = "South Africa" });
            CountriesList.Add(new Country() { Name = "South Sudan" });
            CountriesList.Add(new Country() { Name = "Spain" });
            CountriesList.Add(new Country() { Name = "Sri Lanka" });
            CountriesList.Add(new Country() { Name = "Sudan" });
            CountriesList.Add(new Country() { Name = "Suriname" });
            CountriesList.Add(new Country() { Name = "Swaziland" });
            CountriesList.Add(new Country() { Name = "Sweden" });
            CountriesList.Add(new Country() { Name = "Switzerland" });
            CountriesList.Add(new Country() { Name = "Syria" });
            CountriesList.Add(new Country() { Name = "Taiwan" });
            CountriesList.Add(new Country() { Name = "Tajikistan" });
            CountriesList.Add(new Country() { Name = "Tanzania" });
            CountriesList.Add(new Country() { Name = "Thailand" });
            CountriesList.Add(new Country() { Name = "Togo" });
            CountriesList.Add(new Country() { Name = "Tonga" });
            CountriesList.Add(new Country() { Name = "Trinidad & Tobago" });
            CountriesList.Add(new Country() { Name = "Tunisia" });
            CountriesList.Add(new Country() { Name = "Turkey" });
            CountriesList.Add(new Country() { Name = "Turkmenistan" });
            CountriesList.Add(new Country() { Name = "Tuvalu" });
            CountriesList.Add(new Country() { Name = "Uganda" });
            CountriesList.Add(new Country() { Name = "Ukraine" });
            CountriesList.Add(new Country() { Name = "United Arab Emirates" });
            CountriesList.Add(new Country() { Name = "United Kingdom" });
            // Same text as the default country that the first two constructors write into
            // AddressDetails.Country, so that default appears in the list.
            CountriesList.Add(new Country() { Name = "United States" });
            CountriesList.Add(new Country() { Name = "Uruguay" });
            CountriesList.Add(new Country() { Name = "Uzbekistan" });
            CountriesList.Add(new Country() { Name = "Vanuatu" });
            CountriesList.Add(new Country() { Name = "Vatican City" });
            CountriesList.Add(new Country() { Name = "Venezuela" });
            CountriesList.Add(new Country() { Name = "Vietnam" });
            CountriesList.Add(new Country() { Name = "Yemen" });
            CountriesList.Add(new Country() { Name = "Zambia" });
            CountriesList.Add(new Country() { Name = "Zimbabwe" });
        }



    }
}
