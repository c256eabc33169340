/*
 * Holds the data shapes that settings screens bind to and that server responses are read into:
 * departments and sub-departments, course users and roles, card processor account details, day-end
 * closing, tax types and groups, and inventory categories and counts. The editable types implement
 * INotifyPropertyChanged, and each has its own RaisePropertyChanged that fires only when a handler
 * is attached. A view therefore refreshes only for properties whose setters call it, while plain
 * auto-properties change without notice. Response types carry their payload in a Record property,
 * and list responses add paging counts. AddDepartmentInfo.Name is the one setter that changes
 * other properties: it looks up Departments and sets the icon fields, so Departments must be
 * assigned before Name.
 */
namespace POSApp.Data.DataModels.Settings
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Department Node
    /// </summary>
    public class SubDepartmentNode : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised only by setters that call RaisePropertyChanged. In this class only
        /// IsReadOnlyModeRow does, so a bound view does not see later changes to Id, SubDepartment,
        /// Order or the other auto-properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Invokes PropertyChanged with this object as sender, and the null check skips the call
        /// when no view has subscribed. The name passed must match the property name exactly, or
        /// bindings on that property will not refresh.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public int Id { get; set; }
        public string SubDepartment { get; set; }
        public string QBAccount { get; set; }
        public bool IsActive { get; set; }

        public int Order { get; set; }
        public bool Predefined { get; set; }

        /// <summary>
        /// getting or setting sub department settings
        /// </summary>
        public List<DepartmentSettingInfo> Settings { get; set; }

        /// <summary>
        /// Held as a long while Id is an int. InventorySubDepartment has a property of the same
        /// name as a nullable long.
        /// </summary>
        public long CourseMenuID { get; set; }

        /// <summary>
        /// Defaults to true, so every new row starts read-only until a caller sets it to false.
        /// InventoryCategory's matching field starts false instead.
        /// </summary>
        private bool _IsReadOnlyModeRow = true;
        public bool IsReadOnlyModeRow
        {
            get
            {
                return _IsReadOnlyModeRow;
            }
            set
            {
                _IsReadOnlyModeRow = value;
                // Notifies after the field is stored, so a handler reading IsReadOnlyModeRow sees
                // the new value. The notice fires even when the value is set to what it already
                // was.
                RaisePropertyChanged("IsReadOnlyModeRow");
            }
        }
    }

    /// <summary>
    /// Department Edit Info
    /// </summary>
    public class DepartmentEditInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// OldName and NewName raise no notice, so a bound view keeps showing whatever they held
        /// when it last read them.
        /// </summary>
        public string OldName { get; set; }
        public string NewName { get; set; }

        private string _icon;
        /// <summary>
        /// Icon and Order notify on every set, including a set to the same value.
        /// </summary>
        public string Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
                RaisePropertyChanged("Icon");
            }
        }
        private int _order;
        public int Order
        {
            get
            {
                return _order;
            }
            set
            {
                _order = value;
                RaisePropertyChanged("Order");
            }
        }



        /// <summary>
        /// Same pattern as in SubDepartmentNode: handlers receive this object and the property
        /// name, and nothing is raised when no handler is attached.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Add Department Info
    /// </summary>
    public class AddDepartmentInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Title notifies on set. Unlike Name, it has no side effects on other properties.
        /// </summary>
        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The field is stored before the lookup, so the comparison below uses the new
                // name.
                _name = value;

                // Finds a department whose Name equals the new name ignoring case, by upper-casing
                // both sides. For example, with a department named "Bar" in Departments, setting
                // "bar" finds it. When Departments is null, the ?. operator makes dept null. A
                // null new name gives null on the right, and no upper-cased name equals null. If
                // names repeat, only the first match is used.
                var dept = Departments?.Where(d => d.Name.ToUpper() == _name?.ToUpper()).FirstOrDefault();
                // Known department: its icon is reused, so the icon picker is collapsed, Data
                // takes the department's icon, and the icon preview is turned on. Each of these
                // setters raises its own notice before Name's does.
                if (dept != null)
                {
                    IconSelectVisibility = System.Windows.Visibility.Collapsed;
                    Data = dept.Icon;
                    IsShowIcon = true;
                }
                else
                {
                    // New name: the picker is shown so an icon can be chosen, and Data is cleared
                    // to an empty string rather than null.
                    IconSelectVisibility = System.Windows.Visibility.Visible;
                    Data = string.Empty;
                    IsShowIcon = false;
                }

                // Raised last, after the dependent properties are updated, so a handler reacting
                // to Name already sees the matching icon state.
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Backing field for IsShowIcon. It starts false, so no icon preview shows until a Name set
        /// matches a department.
        /// </summary>
        private bool _isAddSubDepartment = false;
        public bool IsShowIcon
        {
            get
            {
                return _isAddSubDepartment;
            }
            set
            {
                _isAddSubDepartment = value;
                RaisePropertyChanged("IsShowIcon");
            }
        }
        /// <summary>
        /// A plain auto-property, separate from Data. The Name setter fills Data and never Icon.
        /// </summary>
        public long? Icon { get; set; }

        private string _data;
        public string Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                RaisePropertyChanged("Data");
            }
        }

        /// <summary>
        /// SubDepartment, QBAccountId and CreatedBy raise no notices.
        /// </summary>
        public string SubDepartment { get; set; }
        public long? QBAccountId { get; set; }
        public string CreatedBy { get; set; }
        private System.Collections.ObjectModel.ObservableCollection<NewDepartment> _departments;
        /// <summary>
        /// Replacing the collection does not re-run the match in the Name setter. Setting Name
        /// again after Departments changes is what refreshes the icon fields.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<NewDepartment> Departments
        {
            get
            {
                return _departments;
            }
            set
            {
                _departments = value;
                RaisePropertyChanged("Departments");
            }
        }

        private string _printer;
        public string Printer
        {
            get
            {
                return _printer;
            }
            set
            {
                _printer = value;
                RaisePropertyChanged("Printer");
            }
        }

        /// <summary>
        /// Starts at the enum's default value, Visible, until the Name setter assigns it.
        /// </summary>
        private System.Windows.Visibility _iconSelectVisibility;
        public System.Windows.Visibility IconSelectVisibility
        {
            get
            {
                return _iconSelectVisibility;
            }
            set
            {
                _iconSelectVisibility = value;
                RaisePropertyChanged("IconSelectVisibility");
            }
        }

        /// <summary>
        /// DepartmentOrder, SubDepartmentOrder and IsActive raise no notices.
        /// </summary>
        public int DepartmentOrder { get; set; }
        public int SubDepartmentOrder { get; set; }
        public bool IsActive { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        private System.Collections.ObjectModel.ObservableCollection<CustomPaymentTypeChartOfAccounts> chartOfAccountsList;
        /// <summary>
        /// Get Set Chart Of Account LList
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<CustomPaymentTypeChartOfAccounts> ChartOfAccountsList
        {
            get
            {
                return chartOfAccountsList;
            }
            set
            {
                chartOfAccountsList = value;
                RaisePropertyChanged("ChartOfAccountsList");
            }
        }

        /// <summary>
        /// Nothing checks that the selected account is a member of ChartOfAccountsList.
        /// </summary>
        private CustomPaymentTypeChartOfAccounts selectedChartOfAccount;
        /// <summary>
        /// Gets Set the Selected Chart Of Account
        /// </summary>
        public CustomPaymentTypeChartOfAccounts SelectedChartOfAccount
        {
            get
            {
                return selectedChartOfAccount;
            }
            set
            {
                selectedChartOfAccount = value;
                RaisePropertyChanged("SelectedChartOfAccount");
            }
        }
    }

    /// <summary>
    /// Sub Department Edit
    /// </summary>
    public class SubDepartmentEditInfo
    {
        /// <summary>
        /// Plain values with no change notification, so the view is not told when they change.
        /// </summary>
        public int Id { get; set; }
        public string NewName { get; set; }
        public bool IsActive { get; set; }

        public int Order { get; set; }
    }

    public class NewDepartmentClone : INotifyPropertyChanged
    {
        /// <summary>
        /// IconId, Data, Order, Name and Settings are plain auto-properties. Only the two
        /// chart-of-account properties below raise notices.
        /// </summary>
        public long? IconId { get; set; }

        public string Data { get; set; }

        public int Order { get; set; }

        public string Name { get; set; }

        public List<DepartmentSettingInfo> Settings { get; set; }


        private System.Collections.ObjectModel.ObservableCollection<CustomPaymentTypeChartOfAccounts> chartOfAccountsList;
        /// <summary>
        /// Get Set Chart Of Account LList
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<CustomPaymentTypeChartOfAccounts> ChartOfAccountsList
        {
            get
            {
                return chartOfAccountsList;
            }
            set
            {
                chartOfAccountsList = value;
                RaisePropertyChanged("ChartOfAccountsList");
            }
        }

        private CustomPaymentTypeChartOfAccounts selectedChartOfAccount;
        /// <summary>
        /// Gets Set the Selected Chart Of Account
        /// </summary>
        public CustomPaymentTypeChartOfAccounts SelectedChartOfAccount
        {
            get
            {
                return selectedChartOfAccount;
            }
            set
            {
                // Stored and announced as given. The selection is not tied to ChartOfAccountsList,
                // and replacing that list leaves it unchanged.
                selectedChartOfAccount = value;
                RaisePropertyChanged("SelectedChartOfAccount");
            }
        }

        /// <summary>
        /// Same subscriber-guarded raise as the other types in this namespace.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    /// <summary>
    /// getting club department records
    /// </summary>
    public class GetDepartmentResponse : BaseResponseBody
    {
        /// <summary>
        /// The department list sits one level down, in Record.Departments, so a reader must check
        /// Record before reaching the list.
        /// </summary>
        public GetDepartmentRecord Record { get; set; }

    }
    public class GetDepartmentRecord
    {
        public List<DepartmentNode> Departments { get; set; }
    }

    public class CheckSubDepartmentItemsResponseBody : BaseResponseBody
    {
        public CheckSubDepartmentItemsRecord Record { get; set; }
    }

    public class CheckSubDepartmentItemsRecord
    {
        /// <summary>
        /// A public field rather than a property. It defaults to false, so an instance whose value
        /// is never set reports that the sub-department has no items.
        /// </summary>
        public bool IsSubDepartmentHasItems = false;
    }

    public class CourseEvent
    {
        /// <summary>
        /// Dates and times here are strings, so parsing and comparison are left to the caller.
        /// Among the numeric values, only SignUpFee, MaximumRegistrants and RegistrantsPerCustomer
        /// are nullable.
        /// </summary>
        public int ID { get; set; }
        public string Title { get; set; }
        public string EventDescription { get; set; }
        public string BannerImage { get; set; }
        /// <summary>
        /// Null means no fee was given, which is distinct from a fee of zero.
        /// </summary>
        public decimal? SignUpFee { get; set; }
        public string StartDate { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string EndDate { get; set; }
        public int ClubId { get; set; }
        public string EventDate { get; set; }
        public List<POSApp.Data.DataModels.EventManager.GF_Customer> Customers { get; set; }
        public bool IsTaxExempt { get; set; }
        public int? MaximumRegistrants { get; set; }
        public int? RegistrantsPerCustomer { get; set; }
        public decimal DepositedBalance { get; set; }
        public decimal BalanceAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public bool IsEventFinalize { get; set; }
    }

    public class CourseEventListResponse : BaseResponseBody
    {
        /// <summary>
        /// Holds the current page of events. TotalRecords, PageSize, Page and TotalPages are set
        /// independently, and nothing here checks that they agree.
        /// </summary>
        public List<CourseEvent> Record { get; set; }
        public int TotalRecords { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }

        public int TotalPages { get; set; }
    }

    public class CourseUser
    {
        /// <summary>
        /// These fields back properties that only get and set them. CourseUser does not implement
        /// INotifyPropertyChanged, so changes such as IsSelected are not announced to bindings.
        /// </summary>
        private string userName;

        private bool isSelected;

        private string firstName;

        private string lastName;

        private string email;

        private string userType;

        private string role;

        private string roleId;

        private string status;

        private string userId;

        private string type;

        private string pOSOverridePin;

        private string uniqueIdentificationPin;

        private string _EmployeeColor;

        public int ID { get; set; }
        public long ClubId { get; set; }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
            }
        }

        public string FirstName
        {
            get
            {
                return firstName;
            }
            set
            {
                firstName = value;
            }
        }

        public string LastName
        {
            get
            {
                return lastName;
            }
            set
            {
                lastName = value;
            }
        }

        /// <summary>
        /// Built on every read by joining with a single space. A null part counts as empty: first
        /// "Ann" and last null gives "Ann ", and both null gives a lone space.
        /// </summary>
        public string FullName
        {
            get
            {
                return this.FirstName + " " + this.LastName;
            }
        }

        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
            }
        }

        public string UserType
        {
            get
            {
                return userType;
            }
            set
            {
                userType = value;
            }
        }

        public string Role
        {
            get
            {
                return role;
            }
            set
            {
                role = value;
            }
        }

        public string RoleId
        {
            get
            {
                return roleId;
            }
            set
            {
                roleId = value;
            }
        }

        public string Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

        public string UserId
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// Returns "Yes" only when Status is exactly "A", compared case-sensitively. Null, empty,
        /// "a" or any other code returns "No".
        /// </summary>
        public string Active
        {
            get
            {
                if (string.IsNullOrEmpty(Status) || Status != "A")
                    return "No";
                else
                    return "Yes";
            }
        }

        public string CourseName { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// Password, NewPassword and CurrentPassword are plain strings that this class does not
        /// process.
        /// </summary>
        public string Password { get; set; }
        public string NewPassword { get; set; }
        public string CurrentPassword { get; set; }
        public string LastLoginString { get; set; }

        public string POSOverridePin
        {
            get
            {
                return pOSOverridePin;
            }
            set
            {
                pOSOverridePin = value;
            }
        }
        public string UniqueIdentificationPin
        {
            get
            {
                return uniqueIdentificationPin;
            }
            set
            {
                uniqueIdentificationPin = value;
            }
        }

        public string EmployeeColor
        {
            get
            {
                return _EmployeeColor;
            }
            set
            {
                _EmployeeColor = value;
            }
        }

        public string ExternalPayrollEmployeeId { get; set; }
        public string Pin { get; set; }
        public bool? Caddie { get; set; }
        public int? DepartmentId { get; set; }
        public bool? Fp_Call_Center { get; set; }
        public bool? GroupUserPrivilegeEnabled { get; set; }
        /// <summary>
        /// The user must confirm a signature with the password before it is taken.
        /// </summary>
        public bool? IsAuthentication { get; set; }
        public LSEntity LSEntity { get; set; }
    }

    public class CourseUsersResponse : BaseResponseBody
    {
        public List<CourseUser> Record { get; set; }
    }

    public class CourseUserConfiguration
    {
        public List<IDNamePair> Roles { get; set; }
    }

    public class IDNamePair
    {
        /// <summary>
        /// The only constructor takes both values, so every instance is built with an ID and a
        /// Name, though either may be null.
        /// </summary>
        public IDNamePair(string id, string name)
        {
            ID = id;
            Name = name;

        }

        /// <summary>
        /// A string, like CourseUser.RoleId, rather than a number.
        /// </summary>
        public string ID { get; set; }

        public string Name { get; set; }
    }

    public class FirstPayAccount
    {
        public int Id { get; set; }
        public long ClubId { get; set; }
        /// <summary>
        /// The account identifiers are held as strings and are not checked here.
        /// </summary>
        public string MerchantID { get; set; }
        public string BankID { get; set; }
        public string TID { get; set; }
        public string RestAPIMerchantKey { get; set; }
        public string RestAPIProcessorID { get; set; }
        public string ACHMerchantID { get; set; }
        public string ACHProcessorID { get; set; }
        public string TransactionCenterID { get; set; }
        public string SpreedlyGatewayToken { get; set; }
        public string EcommProcessorID { get; set; }
        /// <summary>
        /// WithSpreedly and UseSwipe are nullable, so null stays distinct from false.
        /// </summary>
        public bool? WithSpreedly { get; set; }
        public bool? UseSwipe { get; set; }

        public long? TerminalId { get; set; }

        public List<SupportedCardReadDevice> SupportedCardReadDeviceList { get; set; }
    }
    public class SupportedCardReadDevice
    {

    }
    public class FirstPayAccountResponse
    {
        /// <summary>
        /// Declares its own Status as an int, plus Message, instead of deriving from
        /// BaseResponseBody.
        /// </summary>
        public int Status { get; set; }
        public string Message { get; set; }
        public FirstPayAccount Record { get; set; }
    }

    public class FirstPayResponseDetailForPrint
    {
        /// <summary>
        /// Every value in this type is a string, so it applies no formatting of its own.
        /// </summary>
        public string ApprovalCode { get; set; }
        public string AuthResponseText { get; set; }
        public string MaskedPan { get; set; }
        public string TransId { get; set; }
        public string CardBrand { get; set; }
        public string CardHolderName { get; set; }
        public string AIDCard { get; set; }
        public string AidTerminal { get; set; }
        public string TC { get; set; }
        public string Signature { get; set; }
        public string SignaturePoints { get; set; }
    }

    public class FirstPayResponseDetails
    {
        public string CardholderName { get; set; }
        public string CardType { get; set; }
        /// <summary>
        /// Holds the paid amount as a decimal, while the processor's reference values and raw
        /// response are kept as strings.
        /// </summary>
        public decimal AmountPaid { get; set; }
        public string FirstPaySTIN { get; set; }
        public string PaymentType { get; set; }
        public string FirstPayApprovalCode { get; set; }
        public string FirstPayJsonResponse { get; set; }
        public string FirstPayReferenceNumber { get; set; }
        public string PaymentStatus { get; set; }
        public string SignaturePoints { get; set; }

        public string ResponseMessage { get; set; }
        public string DisplayOnlyMessage { get; set; }
        public int walletId { get; set; }
    }
    #region Day End

    public class DayEndClosingResponseBody
    {
        /// <summary>
        /// Carries one closing record, while PerticularDayEndClosingResponseBody below carries a
        /// list of them.
        /// </summary>
        public int Status { get; set; }
        public string Message { get; set; }
        public DayEndClosingData Record { get; set; }
    }
    public class PerticularDayEndClosingResponseBody
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public List<DayEndClosingData> Record { get; set; }
    }

    public class DayEndClosingData
    {
        public int Id { get; set; }
        public int ClubId { get; set; }
        /// <summary>
        /// Float is a string, not a number, so arithmetic on it needs parsing by the caller.
        /// </summary>
        public string Float { get; set; }
        public int TerminalId { get; set; }
        public int AdminUserId { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// ClosingDate, CreatedAt and UpdatedAt are not nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime ClosingDate { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// One entry per payment type for the closing. Each entry's Amount notifies a bound view
        /// when edited.
        /// </summary>
        public List<TerminalDayEndClosingPaymentType> TerminalDayEndClosingPaymentTypes { get; set; }
    }
    public class TerminalDayEndClosingPaymentType : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public int Id { get; set; }
        public int ClubId { get; set; }
        public string PaymentType { get; set; }

        private decimal amount;

        /// <summary>
        /// Only Amount raises a notice in this class. Id, ClubId and PaymentType change silently.
        /// </summary>
        public decimal Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                RaisePropertyChanged("Amount");
            }
        }

    }

    #endregion
    public class ErangeResponceBody : BaseResponseBody
    {
        /// <summary>
        /// The Erange settings arrive as a single object in Record.
        /// </summary>
        public Erange Record { get; set; }
    }
    public class Erange : INotifyPropertyChanged
    {
        private int id;
        private long? clubId;
        private bool isEnabled;
        private string userName;
        private string password;
        private DateTime? createDate;
        private long? _subDepartmentId;
        private string url;
        private string backupUrl;
        private string integrationType;
        /// <summary>
        /// Every property of Erange raises a notice named after itself when set, even when the
        /// value is unchanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public int Id
        {
            get { return id; }
            set
            {
                id = value;
                RaisePropertyChanged("Id");
            }
        }
        public long? ClubId
        {
            get { return clubId; }
            set
            {
                clubId = value;
                RaisePropertyChanged("ClubId");
            }
        }
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                RaisePropertyChanged("UserName");
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                RaisePropertyChanged("Password");
            }
        }

        /// <summary>
        /// Nullable, so an unset creation date reads as null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? CreateDate
        {
            get { return createDate; }
            set
            {
                createDate = value;
                RaisePropertyChanged("CreateDate");
            }
        }
        /// <summary>
        /// Nullable long, so null is distinct from a zero ID.
        /// </summary>
        public long? SubDepartmentId
        {
            get { return _subDepartmentId; }
            set
            {
                _subDepartmentId = value;
                RaisePropertyChanged("SubDepartmentId");
            }
        }
        public string Url
        {
            get { return url; }
            set
            {
                url = value;
                RaisePropertyChanged("Url");
            }
        }
        public string BackupUrl
        {
            get { return backupUrl; }
            set
            {
                backupUrl = value;
                RaisePropertyChanged("BackupUrl");
            }
        }
        /// <summary>
        /// Stored as a plain string. It is not an instance of the IntegrationType class below.
        /// </summary>
        public string IntegrationType
        {
            get
            {
                return integrationType;
            }
            set
            {
                integrationType = value;
                RaisePropertyChanged("IntegrationType");
            }
        }

    }

    /// <summary>
    /// Wraps a single Name. Erange keeps its integration type as a string instead of using this
    /// class.
    /// </summary>
    public class IntegrationType
    {
        public string Name { get; set; }
    }

    public class GF_Tax : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Only IsSelected raises a notice. The tax fields change silently once bound.
        /// </summary>
        public long Id { get; set; }
        public long? ClubId { get; set; }
        public string Type { get; set; }
        public long? ChartOfAccountId { get; set; }
        public string ChartOfAccountName { get; set; }
        /// <summary>
        /// Nullable, so an unset rate stays distinct from zero percent.
        /// </summary>
        public decimal? Percentage { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        private bool isSelected;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }

    public class ExtendedGF_Tax : GF_Tax
    {
        /// <summary>
        /// Adds the journal entry setup to a tax. TaxListData lists these extended taxes, while
        /// TaxGroup holds plain GF_Tax items.
        /// </summary>
        public SpecificEntityJournalEntry JournalEntrySetup { get; set; }

    }
    public class TaxTypeListResoponseBody : BaseResponseBody
    {
        public TaxListData Record { get; set; }
    }
    public class TaxListData
    {
        public List<ExtendedGF_Tax> Taxes { get; set; }
    }

    public class SpecificEntityJournalEntry
    {
        /// <summary>
        /// Account, classification and vendor links are nullable IDs, each paired with a name
        /// string. Nothing here keeps a name in step with its ID.
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// EntityID is read together with EntityType.
        /// </summary>
        public long EntityID { get; set; }

        public string EntityType { get; set; }

        public long? DebitChartofAccountID { get; set; }

        public string DebitAccountName { get; set; }

        public long? CreditChartofAccountID { get; set; }

        public string CreditAccountName { get; set; }

        public long? ClassificationID { get; set; }

        public string ClassificationName { get; set; }

        public long? VendorID { get; set; }

        public string VendorName { get; set; }

        public string Memo { get; set; }

        public bool UseItemCost { get; set; }

        public string CreatedBy { get; set; }

        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime CreatedAt { get; set; }
    }

    public class TaxGroupListResponseBody : BaseResponseBody
    {
        public TaxGroupData Record { get; set; }
    }
    public class TaxGroupData
    {
        public List<TaxGroup> TaxGroups { get; set; }
    }
    public class TaxGroup
    {
        public long Id { get; set; }
        public long? ClubId { get; set; }
        public string Title { get; set; }
        public string Detail { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        /// <summary>
        /// Holds plain GF_Tax items, so the journal entry setup found on ExtendedGF_Tax is not part
        /// of a group.
        /// </summary>
        public List<GF_Tax> Taxes { get; set; }
    }

    public class SaveTaxTypeResoponseBody : BaseResponseBody
    {
        public GetSavedTaxType Record { get; set; }
    }
    public class GetSavedTaxType
    {
        /// <summary>
        /// The saved tax comes back one level down, in Record.Tax.
        /// </summary>
        public GF_Tax Tax { get; set; }

    }
    public class InventoryCategoryResponseBody : BaseResponseBody
    {
        public ManageCategory Record { get; set; }
    }
    public class ManageCategory
    {
        /// <summary>
        /// An ObservableCollection, so a view bound to Categories sees items added or removed.
        /// Edits to a single category notify only through that category's own setters.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<InventoryCategory> Categories { get; set; }
    }
    public class ManageInventoryCategory : INotifyPropertyChanged
    {
        /// <summary>
        /// None of this class's setters call RaisePropertyChanged, so notices go out only when a
        /// caller invokes it directly.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public string Department { get; set; }
        public string SubDepartmentName { get; set; }
        public long SubDepartmentId { get; set; }
        public long ID { get; set; }
        public string Name { get; set; }
        public string AllowStatus { get; set; }
        public bool? IsAllow { get; set; }
        public long ClubId { get; set; }
        /// <summary>
        /// Matches the InventoryCategory field of the same name.
        /// </summary>
        public int DisplayOrder { get; set; }
    }

    public class InventoryDepartment
    {
        public long Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Departments nest sub-departments, which in turn nest categories.
        /// </summary>
        public List<InventorySubDepartment> SubDepartments { get; set; }
    }
    public class InventorySubDepartment
    {
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Nullable here, unlike the long CourseMenuID on SubDepartmentNode.
        /// </summary>
        public long? CourseMenuID { get; set; }
        public List<InventoryCategory> Categories { get; set; }
    }

    public class OnDemand
    {
        public string OnDemandValue { get; set; }
    }

    public class MealCourse
    {
        public long? Id { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Refers to another MealCourse of the same type.
        /// </summary>
        public MealCourse SelectedMealCourse { get; set; }
        public bool IsChecked { get; set; }
        /// <summary>
        /// Nullable, so courses without a sequence can be told apart from sequence zero.
        /// </summary>
        public int? DisplaySequence { get; set; }
    }

    public class OnlineOrder
    {
        public string OnlineOrderValue { get; set; }
    }

    public class InventoryType
    {
        public string Name { get; set; }
    }

    public class InventorySubType
    {
        public string Name { get; set; }
    }

    public class LoyaltyType
    {
        public string LoyaltyTypeName { get; set; }
    }



    public class InventoryCategory : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Shares its first eight properties and DisplayOrder with ManageInventoryCategory. This
        /// class adds accounts, selection and row-mode state.
        /// </summary>
        public string Department { get; set; }
        public string SubDepartmentName { get; set; }
        public long SubDepartmentId { get; set; }
        public long ID { get; set; }
        public string Name { get; set; }
        public string AllowStatus { get; set; }
        public bool? IsAllow { get; set; }
        public long ClubId { get; set; }

        /// <summary>
        /// The selected account object is kept separately from ChartOfAccountId. Setting one does
        /// not change the other, so a caller must keep them in step.
        /// </summary>
        private ChartOfAccounts selectedAccount;
        public long? ChartOfAccountId { get; set; }

        /// <summary>
        /// Works the same way as the account pair: the selected classification is not linked to
        /// ChartOfAccountClassificationId.
        /// </summary>
        private ChartOfAccountClassifications selectedAccountClassification;
        public long? ChartOfAccountClassificationId { get; set; }
        public int DisplayOrder { get; set; }
        /// <summary>
        /// The choices offered for the two selections. Nothing checks that a selected item is one
        /// of them.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ChartOfAccounts> AccountNames { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<ChartOfAccountClassifications> ClassNames { get; set; }

        public ChartOfAccounts SelectedAccount
        {
            get
            {
                return selectedAccount;
            }
            set
            {
                selectedAccount = value;
                RaisePropertyChanged("SelectedAccount");
            }
        }

        public ChartOfAccountClassifications SelectedAccountClassification
        {
            get
            {
                return selectedAccountClassification;
            }
            set
            {
                selectedAccountClassification = value;
                RaisePropertyChanged("SelectedAccountClassification");
            }
        }
        /// <summary>
        /// A plain flag that raises no notice.
        /// </summary>
        public bool IsQuickBookSync { get; set; }

        /// <summary>
        /// Starts false, so category rows begin editable, unlike SubDepartmentNode rows.
        /// </summary>
        private bool _IsReadOnlyModeRow;
        public bool IsReadOnlyModeRow
        {
            get
            {
                return _IsReadOnlyModeRow;
            }
            set
            {
                _IsReadOnlyModeRow = value;
                RaisePropertyChanged("IsReadOnlyModeRow");
            }
        }


        private bool isSelected;

        /// <summary>
        /// Notifies on set, even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
    }

    public class InventoryDepartmentCount
    {
        /// <summary>
        /// A string key paired with an integer count.
        /// </summary>
        public string Key { get; set; }
        public int Value { get; set; }
    }

    public class InventoryImportResponseBody
    {
        public ImportResponse Record { get; set; }
        /// <summary>
        /// Status is a bool here, while the FirstPay and day-end responses use an int.
        /// </summary>
        public bool Status { get; set; }
        public string Message { get; set; }
    }
    public class ImportResponse
    {
        /// <summary>
        /// Products that imported go in Success, and rejected lines go in Failure with their error.
        /// </summary>
        public List<InventoryProducts> Success { get; set; }
        public List<FailedToUpload> Failure { get; set; }
    }
    public class FailedToUpload
    {
        /// <summary>
        /// LineNumber is kept as a string, next to the raw line text.
        /// </summary>
        public string LineNumber { get; set; }
        public string Line { get; set; }
        public string Error { get; set; }
    }

    public class InventoryManagementResponseBody
    {
        public InventoryManagement Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// The paging values sit beside Record, not inside it.
        /// </summary>
        public int TotalPages { get; set; }

        public int Page { get; set; }

    }
    public class InventoryManagement
    {
        /// <summary>
        /// Holds separate product lists for all, not counted, reconcile and loss or gain views,
        /// with no link kept between them.
        /// </summary>
        public List<InventoryProducts> Products { get; set; }
        public List<InventoryProducts> NotCountedProducts { get; set; }
        public List<InventoryProducts> ReconcileProducts { get; set; }
        public List<InventoryProducts> LossGainProducts { get; set; }
        public List<InventoryDepartment> Departments { get; set; }

        public List<InventoryAuditCount> InventoryAuditCount { get; set; }

        /// <summary>
        /// Nullable totals, so null stays distinct from a total of zero.
        /// </summary>
        public int? StockTotal { get; set; }
        public int? ChangeTotal { get; set; }
        public decimal? CostChangeTotal { get; set; }
        public decimal? ItemCostTotal { get; set; }
        public decimal? SalePriceTotal { get; set; }
        /// <summary>
        /// A single product, separate from the lists above.
        /// </summary>
        public InventoryProducts Product { get; set; }
    }
}
