/*
 * Holds a club's integration settings and returns them inside a standard reply body. Each property
 * keeps its own backing field and raises PropertyChanged with its own name on every set, so a
 * bound settings form refreshes as values change.
 */
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class InrangeIntegrationResponseBody : BaseResponseBody
    {
        public InrangeIntegration Record { get; set; }
    }

    public class InrangeIntegration : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached. The name is passed on exactly as given, so it
        /// has to match the property name for a binding to pick it up.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private int id;
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                this.RaisePropertyChanged("Id");
            }
        }

        private long? clubId;
        public long? ClubId
        {
            get
            {
                return clubId;
            }
            set
            {
                clubId = value;
                this.RaisePropertyChanged("ClubId");
            }
        }

        private string apikey;
        public string APIKey
        {
            get
            {
                return apikey;
            }
            set
            {
                apikey = value;
                this.RaisePropertyChanged("APIKey");
            }
        }


        private string facilityId;
        public string FacilityId
        {
            get
            {
                return facilityId;
            }
            set
            {
                facilityId = value;
                this.RaisePropertyChanged("FacilityId");
            }
        }
    }


}
