/*
 * Holds the editable fields of one customer for a WPF form and reports each change through
 * INotifyPropertyChanged so bound controls refresh. Most setters store the value and then call
 * RaisePropertyChanged with the property's own name. Gender also trims the code and sets one of
 * the IsMale, IsFemale or IsOther flags. DateOfBirth also recomputes AGE through GetAge and shows
 * or hides the age through AgeVisibility. Members such as ClubId, Tags and CustomerAddress are
 * plain auto-properties that raise no change event.
 */
using POSApp.Data.DataModels.CRM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using POSApp.Data.DataModels;

namespace POSApp
{
    public class AddCustomerModel : INotifyPropertyChanged
    {
		private long iD;
		private string firstName;
		private string lastName;
		private string mobileNo;
		private string email;
		private string gender;
		private bool isMale;
		private bool isFemale;
		private bool isOther;
		private string city;
		private string state;
		private string zipcode;
		private string address;
		private string notes;
		private string _lockerNumber;
		private string _BagRackNumber;
		private int? sequence;
		private int dayofyr;
		private DateTime? dateOfBirth;
		private int? age;
		private string prefix;
		private string suffix;
		private string nickname;
		private string homePhone;
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Invokes PropertyChanged only when a handler is subscribed. The name passed must match
		/// the property name exactly, or a binding listening for it won't update.
		/// </summary>
		public void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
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

		public long? CourseId { get; set; }
		public string Gender
		{
			get
			{
				return gender;
			}
			set
			{
				// The raw value is stored first and then trimmed in place, so a padded code such
				// as "M " is kept and compared as "M". A null value skips the trim and matches
				// none of the codes.
				gender = value;
				if (gender != null)
				{
					gender = gender.Trim();
				}
				// Matching is exact and case-sensitive, so "m" sets no flag. A match only ever
				// sets its own flag to true and leaves the other two as they were.
				if (gender == "M")
				{
					IsMale = true;
				}
				if (gender == "F")
				{
					IsFemale = true;
				}
				if (gender == "O")
				{
					IsOther = true;
				}
				RaisePropertyChanged("Gender");
			}
		}
		public bool IsMale
		{ get { return isMale; } set { isMale = value; RaisePropertyChanged("IsMale"); } }
		public bool IsFemale
		{ get { return isFemale; } set { isFemale = value; RaisePropertyChanged("IsFemale"); } }
		public bool IsOther
		{ get { return isOther; } set { isOther = value; RaisePropertyChanged("IsOther"); } }

		public string City
		{
			get
			{
				return city;
			}
			set
			{
				city = value;
				RaisePropertyChanged("City");
			}
		}

		public string State
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
				RaisePropertyChanged("State");
			}
		}
		public string Zipcode
		{
			get
			{
				return zipcode;
			}
			set
			{
				zipcode = value;
				RaisePropertyChanged("Zipcode");
			}
		}
		public string Address
		{
			get { return address; }
			set
			{
				address = value;
				RaisePropertyChanged("Address");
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
		/// <summary>
		/// Unlike most properties here, LockerNumber and BagRackNumber raise no PropertyChanged, so
		/// a bound control shows a new value only when it reads the property again.
		/// </summary>
		public string LockerNumber
		{
			get { return _lockerNumber; }
			set { _lockerNumber = value; }
		}
		public string BagRackNumber
		{
			get { return _BagRackNumber; }
			set { _BagRackNumber = value; }
		}
		public int? Sequence
		{
			get
			{
				return sequence;
			}
			set
			{
				sequence = value;
				RaisePropertyChanged("Sequence");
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
				// DateOfBirth is announced before AGE and AgeVisibility change, so a handler
				// reacting to it still sees the previous age.
				RaisePropertyChanged("DateOfBirth");
				if (dateOfBirth.HasValue)
				{
					var customerBirthday = Convert.ToDateTime(DateOfBirth);
					AGE = GetAge();
					AgeVisibility = System.Windows.Visibility.Visible;
				}
				else
				{
					// Clearing the birth date hides the age but leaves AGE at its last computed
					// value.
					AgeVisibility = System.Windows.Visibility.Collapsed;

				}
			}
		}
		private System.Windows.Visibility ageVisibility = System.Windows.Visibility.Collapsed;
		public System.Windows.Visibility AgeVisibility
		{
			get
			{
				return ageVisibility;
			}
			set
			{
				ageVisibility = value;
				RaisePropertyChanged("AgeVisibility");
			}
		}
		public int? AGE
		{
			get
			{
				return age;
			}
			set
			{
				age = value;
				RaisePropertyChanged("AGE");
			}
		}

		public string Prefix
		{
			get
			{
				return prefix;
			}
			set
			{
				prefix = value;
				RaisePropertyChanged("Prefix");
			}
		}

		public string Suffix
		{
			get
			{
				return suffix;
			}
			set
			{
				suffix = value;
				RaisePropertyChanged("Suffix");
			}
		}

		public string Nickname
		{
			get
			{
				return nickname;
			}
			set
			{
				nickname = value;
				RaisePropertyChanged("Nickname");
			}
		}
		public string HomePhone
		{
			get
			{
				return homePhone;
			}
			set
			{
				homePhone = value;
				RaisePropertyChanged("HomePhone");
			}
		}
		public string Image { get; set; }
		public long? ClubId { get; set; }
		public string MembershipId { get; set; }
        public string CourseMembershipId { get; set; }
        public Address CustomerAddress { get; set; } 
		public IEnumerable<CustomerClassTypeModel> ClassTypes { get; set; }
		public IEnumerable<CustomerTagAssociationModel> Tags { get; set; }
		/// <summary>
		/// Returns the whole years between DateOfBirth and today's local date. DateOfBirth must
		/// have a value, because .Value on an empty nullable throws InvalidOperationException.
		/// </summary>
		public int GetAge()
		{
			var today = DateTime.Today;
			var age = today.Year - DateOfBirth.Value.Year;
			// Subtracting year numbers alone counts a birthday not yet reached this year. For
			// someone born 30 calendar years back whose birthday falls later this year, age starts
			// at 30; today.AddYears(-30) is earlier than the birth date, so the result drops to
			// 29.
			if (DateOfBirth.Value.Date > today.AddYears(-age)) age--;
			return age;
		}

	}
}
