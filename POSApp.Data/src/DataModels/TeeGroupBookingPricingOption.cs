/*
 * Pricing option attached to a group tee booking. LSEntityId, Price, IncludesCart and
 * CourseFoodItemId raise PropertyChanged from their setters so bound views refresh. ID,
 * DefaultPrice, TeeGroupBookingId, RackRateId and GroupId change without notification.
 */
using System.ComponentModel;

namespace POSApp.Data.DataModels
{
    public class TeeGroupBookingPricingOption : INotifyPropertyChanged
    {
        public int ID { get; set; }

        public bool DefaultPrice { get; set; }
        /// <summary>
        /// The backing fields are private, so writes from outside the class always go through a
        /// notifying setter.
        /// </summary>
        private double? lsEntityId;

        public double? LSEntityId
        {
            get { return lsEntityId; }
            set { lsEntityId = value;
                RaisePropertyChanged("LSEntityId");
            }
        }


        private double? price;

        public double? Price
        {
            get { return price; }
            set { price = value;
                RaisePropertyChanged("Price");
            }
        }


        public long TeeGroupBookingId { get; set; }

        private bool? includesCart;

        public bool? IncludesCart
        {
            get { return includesCart; }
            set { includesCart = value;
                RaisePropertyChanged("IncludesCart");
            }
        }


        public long? RackRateId { get; set; }

        private long? courseFoodItemId;

        public long? CourseFoodItemId
        {
            get { return courseFoodItemId; }
            set { courseFoodItemId = value;
                RaisePropertyChanged("CourseFoodItemId");
            }
        }
        public long? GroupId { get; set; }

        /// <summary>
        /// Passes the given name to subscribers; the string must match the property name or
        /// bindings will not refresh, and with no subscribers nothing happens.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
