using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels
{
    public class POSOrder
    {
        public long ID { get; set; }
        public long CourseID { get; set; }
        /// <summary>
        /// Null for a primary order; a seat order holds its primary order's ID.
        /// </summary>
        public long? PrimaryOrderId { get; set; }
        public ObservableCollection<Tip> Tips { get; set; }
        public List<PaymentDetails> PaymentList { get; set; }
    }
}
