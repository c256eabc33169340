/*
 * Holds an outing event's golfer and cart pricing details as a bindable object: each setter for
 * the nullable counts, prices, flags and remarks stores the value and raises PropertyChanged with
 * the property's name. The two small wrapper classes nest it as
 * Record.StarterGolfOutingGolfersDetail, matching a JSON response body of that shape.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using MvvmValidation;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.Events;
using POSApp.Properties;
using RestSharp;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using Newtonsoft.Json;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using POSApp.Data.DataModels.CRM;
using System.Runtime.Versioning;

namespace POSApp.ViewModels.EventManager
{
    public class StarterGolfOutingGolfersDetail : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached. The name passed must match the property's name
        /// exactly, or bound views will not refresh.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Id and EventId are plain auto-properties and raise no change notification.
        /// </summary>
        public long Id { get; set; }
        public long? EventId { get; set; }

        private int? totalGolfers;
        public int? TotalGolfers
        {
            get
            {
                return totalGolfers;
            }
            set
            {
                totalGolfers = value;
                RaisePropertyChanged("TotalGolfers");
            }
        }
        private decimal? pricePerGolfer;
        public decimal? PricePerGolfer
        {
            get
            {
                return pricePerGolfer;
            }
            set
            {
                pricePerGolfer = value;
                RaisePropertyChanged("PricePerGolfer");
            }
        }

        /// <summary>
        /// This backing field is public, so assigning it directly skips the PropertyChanged that
        /// the GratuityAmountGolfer setter raises; both start as false.
        /// </summary>
        public bool gratuityAmountGolfer = false;
        public bool GratuityAmountGolfer
        {
            get
            {
                return gratuityAmountGolfer;
            }
            set
            {
                gratuityAmountGolfer = value;
                RaisePropertyChanged("GratuityAmountGolfer");
            }
        }

        /// <summary>
        /// As with gratuityAmountGolfer, writing the public includeCart field bypasses
        /// notification; only the IncludeCart setter raises it.
        /// </summary>
        public bool includeCart = false;
        public bool IncludeCart
        {
            get
            {
                return includeCart;
            }
            set
            {
                includeCart = value;
                RaisePropertyChanged("IncludeCart");
            }
        }
        private int? totalCarts;
        public int? TotalCarts
        {
            get
            {
                return totalCarts;
            }
            set
            {
                totalCarts = value;
                RaisePropertyChanged("TotalCarts");
            }
        }
        private decimal? pricePerCart;
        public decimal? PricePerCart
        {
            get
            {
                return pricePerCart;
            }
            set
            {
                pricePerCart = value;
                RaisePropertyChanged("PricePerCart");
            }
        }
        private string remarks;
        public string Remarks
        {
            get
            {
                return remarks;
            }
            set
            {
                remarks = value;
                RaisePropertyChanged("Remarks");

            }
        }
    }

    /// <summary>
    /// Each wrapper only adds one level of nesting so the detail sits under Record in the response
    /// shape.
    /// </summary>
    public class StarterGolfOutingGolfersDetailData {
    	 public StarterGolfOutingGolfersDetail StarterGolfOutingGolfersDetail { get; set; }
    }

    public class StarterGolfOutingGolfersDetailResponseBody {
    	 public StarterGolfOutingGolfersDetailData Record { get; set; }
    }
}
