/*
 * Holds a set of boolean flags, one per membership field, and announces changes through
 * INotifyPropertyChanged. Each flag except AccountName stores its value in a private backing
 * property and then calls RaisePropertyChanged with its own name, so subscribed listeners can
 * re-read it.
 */
namespace POSApp.ViewModels.Settings
{
    public class MembershipValidation : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is subscribed. Listeners match on the exact string passed
        /// in, so each setter's literal must equal its property name.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
       
     

        /// <summary>
        /// A plain auto-property that raises no notification, so listeners are not told when it
        /// changes.
        /// </summary>
        public bool AccountName { get; set; }

        private bool _IsFirstName { get; set; }
        public bool IsFirstName
        {
            get
            {
                return _IsFirstName;
            }
            set
            {
                // The event is raised on every assignment, even when the new value equals the old
                // one.
                _IsFirstName = value;
                RaisePropertyChanged("IsFirstName");
            }
        }


        private bool _IsLastName { get; set; }
        public bool IsLastName
        {
            get
            {
                return _IsLastName;
            }
            set
            {
                _IsLastName = value;
                RaisePropertyChanged("IsLastName");
            }
        }


        private bool _IsAddress { get; set; }
        public bool IsAddress
        {
            get
            {
                return _IsAddress;
            }
            set
            {
                _IsAddress = value;
                RaisePropertyChanged("IsAddress");
            }
        }

        private bool _IsEmailId { get; set; }
        public bool IsEmailId
        {
            get
            {
                return _IsEmailId;
            }
            set
            {
                _IsEmailId = value;
                RaisePropertyChanged("IsEmailId");
            }
        }

        private bool _IsMobileNo { get; set; }
        public bool IsMobileNo
        {
            get
            {
                return _IsMobileNo;
            }
            set
            {
                _IsMobileNo = value;
                RaisePropertyChanged("IsMobileNo");
            }
        }


    }
}
