/*
 * Declares the data shapes for customer lists and details: request parameters, paged response
 * bodies that wrap a Record together with Status and Message, and the row types those bodies
 * carry. CourseCustomer, LockersSummary, BagRacksSummary and CourseCustomerList implement
 * INotifyPropertyChanged, but to differing extents. CourseCustomerList notifies for nearly every
 * property, CourseCustomer only for its two selection flags, and the two summary types only for
 * IsSelected. CourseCustomer derives an age from the birth date with the same calendar rule as
 * AddCustomerModel. CourseMembership builds a comma-separated text of its class type names each
 * time it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using WebSocketSharp;

namespace POSApp
{
    /// <summary>
    /// Carries one AddCustomerModel as the Record of ResponseCustomerDetails. It has no change
    /// notification of its own.
    /// </summary>
    public class RecordCustomerDetails
    {
        public AddCustomerModel Customer { get; set; }
    }
    /// <summary>
    /// Pairs one customer record with Status and Message. Record has no initializer and stays null
    /// unless assigned, so check it before reading Record.Customer.
    /// </summary>
    public class ResponseCustomerDetails {
        public RecordCustomerDetails Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }


    /// <summary>
    /// Paging and filter parameters for a customer-list request. Page is nullable, so leaving it
    /// unset is distinct from sending page 0.
    /// </summary>
    public class CourseCustomerRequestModel
    {
        public int CourseId { get; set; }
        public int PageSize { get; set; }
        public int? Page { get; set; }
        public long classTypeID { get; set; }
        public string SearchText { get; set; }
    }

    /// <summary>
    /// A customer row in a paged list. Only IsSelected and IsSelectEnabled raise PropertyChanged;
    /// the other properties, DateOfBirth and Age included, change without telling bindings.
    /// </summary>
    public class CourseCustomer : INotifyPropertyChanged
    {
        public long? CustomerId { get; set; }
        public long GolferId { get; set; }
        private DateTime? _DateOfBirth;
        public event PropertyChangedEventHandler PropertyChanged;
        public DateTime? DateOfBirth {
            get { return _DateOfBirth; } 
            // Assigning a date also recomputes Age through GetAge. Assigning null skips that
            // branch, which GetAge requires because it would throw on an empty value, and leaves
            // Age unchanged.
            set { 
            _DateOfBirth = value;
                if (_DateOfBirth.HasValue)
                {
                    Age = GetAge();
                }
            }
        }
        public string Notes { get; set; }
        public int? ProjectedRounds { get; set; }
        public CourseMembership CourseMembership { get; set; }
        public DateTime? CreatedAt { get; set; }
        public long ID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Gender { get; set; }
        public string MobileNo { get; set; }
        public long? CustomersGroupMemberId { get; set; }
        /// <summary>
        /// Home Address/Billing Address
        /// </summary>
        public string Address { get; set; }
       /// <summary>
       /// Written both directly and by the DateOfBirth setter, so whichever assignment runs last
       /// decides the value.
       /// </summary>
       public int? Age { get; set; }
        public decimal? TotalLoyaltyAmount { get; set; }
        public long LoyaltyPoints { get; set; }
        /// <summary>
        /// Public backing field. Writing it directly bypasses the IsSelected setter and raises no
        /// PropertyChanged.
        /// </summary>
        public bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// Like _isSelected, writing this field directly raises no change event.
        /// </summary>
        public bool isSelectEnabled;
        public bool IsSelectEnabled
        {
            get { return isSelectEnabled; }
            set
            {
                isSelectEnabled = value;
                RaisePropertyChanged("IsSelectEnabled");
            }
        }
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Uses the same rule as AddCustomerModel.GetAge: the year difference, minus one if this
        /// year's birthday hasn't come yet. DateOfBirth must have a value.
        /// </summary>
        public int GetAge()
        {
            var today = DateTime.Today;
            var age = today.Year - DateOfBirth.Value.Year;
            if (DateOfBirth.Value.Date > today.AddYears(-age)) age--;
            return age;
        }
    }
    /// <summary>
    /// A customer row with a LockerNumber. Apart from IsSelected, which notifies, every property is
    /// a plain auto-property.
    /// </summary>
    public class LockersSummary : INotifyPropertyChanged
    {
        public long? CustomerId { get; set; }
        public long GolferId { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Notes { get; set; }
        public int? ProjectedRounds { get; set; }
        public CourseMembership CourseMembership { get; set; }
        public DateTime? CreatedAt { get; set; }
        public long ID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Gender { get; set; }
        public string MobileNo { get; set; }
        public string LockerNumber { get; set; }
        public long? CustomersGroupMemberId { get; set; }
        /// <summary>
        /// Home Address/Billing Address
        /// </summary>
        public string Address { get; set; }
        public decimal? TotalLoyaltyAmount { get; set; }
        public bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    /// <summary>
    /// Mirrors LockersSummary, with BagRackNumber in place of LockerNumber. Again IsSelected is the
    /// only property that raises PropertyChanged.
    /// </summary>
    public class BagRacksSummary : INotifyPropertyChanged
    {
        public long? CustomerId { get; set; }
        public long GolferId { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string Notes { get; set; }
        public int? ProjectedRounds { get; set; }
        public CourseMembership CourseMembership { get; set; }
        public DateTime? CreatedAt { get; set; }
        public long ID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Gender { get; set; }
        public string MobileNo { get; set; }
        public string BagRackNumber { get; set; }
        public long? CustomersGroupMemberId { get; set; }
        /// <summary>
        /// Home Address/Billing Address
        /// </summary>
        public string Address { get; set; }
        public decimal? TotalLoyaltyAmount { get; set; }
        public bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    /// <summary>
    /// Each property stores into a private field and raises PropertyChanged under its own name, so
    /// edits show up in bound grids. TotalLoyaltyAmount is the exception and raises nothing. Unlike
    /// CourseCustomer, setting DateOfBirth here computes no age.
    /// </summary>
    public class CourseCustomerList : INotifyPropertyChanged
    {
		private long? customerId;
		private long golferId;
		private DateTime? dateOfBirth;
		private string notes;
		private int? projectedRounds;
		private CourseMembership courseMembership;
		private DateTime? createdAt;
		private long iD;
		private string firstName;
		private string lastName;
		private string email;
		private string gender;
		private string mobileNo;
		private long? customersGroupMemberId;
		private string address;
		/// <summary>
		/// Public, so it can be written without going through TotalLoyaltyAmount. Either way no
		/// change event is raised.
		/// </summary>
		public decimal? totalLoyaltyAmount;
		public event PropertyChangedEventHandler PropertyChanged;
		public void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
		public long? CustomerId
		{
			get
			{
				return customerId;
			}
			set
			{
				customerId = value;
				RaisePropertyChanged("CustomerId");
			}
		}
		public long GolferId
		{
			get
			{
				return golferId;
			}
			set
			{
				golferId = value;
				RaisePropertyChanged("GolferId");
			}
		}
		public DateTime? DateOfBirth
		{
			get
			{
				return dateOfBirth;
			}
			set
			{
				dateOfBirth = value;
				RaisePropertyChanged("DateOfBirth");
			}
		}

		public string Notes
		{
			get
			{
				return notes;
			}
			set
			{
				notes = value;
				RaisePropertyChanged("Notes");
			}
		}
		public int? ProjectedRounds
		{
			get
			{
				return projectedRounds;
			}
			set
			{
				projectedRounds = value;
				RaisePropertyChanged("ProjectedRounds");
			}
		}
		public CourseMembership CourseMembership
		{
			get
			{
				return courseMembership;
			}
			set
			{
				courseMembership = value;
				RaisePropertyChanged("CourseMembership");
			}
		}
		public DateTime? CreatedAt
		{
			get
			{
				return createdAt;
			}
			set
			{
				createdAt = value;
				RaisePropertyChanged("CreatedAt");
			}
		}
		public long ID
		{
			get
			{
				return iD;
			}
			set
			{
				iD = value;
				RaisePropertyChanged("ID");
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
				RaisePropertyChanged("FirstName");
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
				RaisePropertyChanged("LastName");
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
				RaisePropertyChanged("Email");
			}
		}
		public string Gender
		{
			get
			{
				return gender;
			}
			set
			{
				gender = value;
				RaisePropertyChanged("Gender");
			}
		}
		public string MobileNo
		{
			get
			{
				return mobileNo;
			}
			set
			{
				mobileNo = value;
				RaisePropertyChanged("MobileNo");
			}
		}
		public long? CustomersGroupMemberId
		{
			get
			{
				return customersGroupMemberId;
			}
			set
			{
				customersGroupMemberId = value;
				RaisePropertyChanged("CustomersGroupMemberId");
			}
		}
		/// <summary>
		/// Home Address/Billing Address
		/// </summary>
		public string Address
		{
			get
			{
				return address;
			}
			set
			{
				address = value;
				RaisePropertyChanged("Address");
			}
		}
		public decimal? TotalLoyaltyAmount
		{
			get { return totalLoyaltyAmount; }
			set { totalLoyaltyAmount = value; }
		}
	}


	/// <summary>
	/// Membership details nested in the row types above. None of its properties raise change
	/// events.
	/// </summary>
	public class CourseMembership
	{
		public long ID { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Email { get; set; }
        public string MemberShipId { get; set; }
        public DateTime? MemberSince { get; set; }
        public DateTime? MembershipExpires { get; set; }
        public string MembershipGroupRole { get; set; }
        public MembershipClassType MembershipClassType { get; set; }
        public List<CustomerClassTypeModel> CustomerClassTypes { get; set; }
        public long? CourseId { get; set; }
        public DateTime? DateOfBirth { get; set; }
        public string NoteNotes { get; set; }
        public string Status { get; set; }
        public DateTime? CreatedDate { get; set; }
        public long? MembershipGroupId { get; set; }
        public long? CustomerId { get; set; }
        public decimal? Balance { get; set; }
        public decimal? LastPaymentAmount { get; set; }
        public DateTime? LastPaymentDate { get; set; }
        public string SuspensionStatus { get; set; }
        public string SuspensionStatusForExcel { get; set; }
        public string ResignationNotes { get; set; }
        public DateTime? ResignationDate { get; set; }
        public string ResignationStatus { get; set; }

        /// <summary>
        /// Recomputed on every read by joining the ClassTypeName of each entry in
        /// CustomerClassTypes with ", ". A null or empty list gives an empty string.
        /// </summary>
        public string ActiveMembershipClasses
        {
            get
            {
                if (CustomerClassTypes != null && CustomerClassTypes.Count() > 0)
                {
                    var ClassTypeName = string.Empty;
                    foreach (var item in CustomerClassTypes)
                    {
                        // IsNullOrEmpty here is the string extension brought in by the
                        // WebSocketSharp using. While the text so far is empty, the next name
                        // replaces it instead of being appended. For example, ["Gold", "Junior"]
                        // gives "Gold, Junior" and ["", "Junior"] gives "Junior".
                        if (ClassTypeName.IsNullOrEmpty())
                        {
							ClassTypeName = item.ClassTypeName;
                        }
						else
						{
							ClassTypeName += ", " + item.ClassTypeName;
						}
					}
					return ClassTypeName;
                }

				return string.Empty;
			}
		}
	}
	
	public class MembershipClassType
    {
        public long Id { get; set; }
        public string Title { get; set; }
    }

	/// <summary>
	/// Wraps the list of CourseCustomer rows with the paging counters PageSize, Page and
	/// TotalPages, plus Status and Message.
	/// </summary>
	public class CustomerListResponseBody
	{
		public List<CourseCustomer> Record { get; set; }
		public int PageSize { get; set; }
		public int Page { get; set; }
		public int TotalPages { get; set; }
		public int Status { get; set; }
		public string Message { get; set; }
	}
	public class LockersListResponseBody
	{
		public List<LockersSummary> Record { get; set; }
		public int PageSize { get; set; }
		public int Page { get; set; }
		public int TotalPages { get; set; }
		public int Status { get; set; }
		public string Message { get; set; }
	}
	public class BagRacksListResponseBody
	{
		public List<BagRacksSummary> Record { get; set; }
		public int PageSize { get; set; }
		public int Page { get; set; }
		public int TotalPages { get; set; }
		public int Status { get; set; }
		public string Message { get; set; }
	}
	/// <summary>
	/// Has the same paging fields as the other bodies, but Record is an ObservableCollection, so
	/// adding or removing rows after binding raises CollectionChanged for the view.
	/// </summary>
	public class CourseCustomerListResponseBody
	{
		public ObservableCollection<CourseCustomerList> Record { get; set; }
		public int PageSize { get; set; }
		public int Page { get; set; }
		public int TotalPages { get; set; }
		public int Status { get; set; }
		public string Message { get; set; }
	}
}
