/*
 * Holds one sitter's editable name, gender and birth date for binding, and each of its setters
 * raises a change notification. SubMemberModel carries a sub-member's membership ID, name and
 * email as plain properties with no notification. Gender is the single stored value behind IsMale
 * and IsFemale, so any change to it notifies all three.
 */
using Newtonsoft.Json;
using System;

namespace POSApp.ViewModels.CRM
{
    public class MemberGroupSitterModel : ViewModelBase
    {
        private string _firstName;
        private string _lastName;
        private string _gender;

        /// <summary>
        /// Json.NET reads and writes this private field under the key "DateOfBirth", so incoming
        /// data fills DOB without calling its setter.
        /// </summary>
        [JsonProperty("DateOfBirth")]
        private DateTime? _dob;

        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                RaisePropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                RaisePropertyChanged("LastName");
            }
        }

        public string Gender
        {
            get => _gender;
            set
            {
                if (_gender != value)
                {
                    // The code is stored trimmed, so " M " becomes "M" and IsMale reads true.
                    _gender = value?.Trim();
                    RaisePropertyChanged("Gender");
                    RaisePropertyChanged("IsMale");
                    RaisePropertyChanged("IsFemale");
                }
            }
        }

        public bool IsMale
        {
            get => Gender == "M";
            set
            {
                // Setting false does nothing. Only true writes a code, so unticking leaves Gender
                // as it was.
                if (value) Gender = "M";
            }
        }

        public bool IsFemale
        {
            get => Gender == "F";
            set
            {
                if (value) Gender = "F";
            }
        }

        public DateTime? DOB
        {
            get => _dob;
            set
            {
                _dob = value;
                RaisePropertyChanged("DOB");
            }
        }
    }

    public class SubMemberModel : ViewModelBase
    {
        public string MemberShipId { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
    }
}
