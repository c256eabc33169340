using System.Collections.Generic;

namespace POSApp.Data.DataModels.Sales
{
    public class OrderDetail
    {
        public long ID { get; set; }
        public long OrderId { get; set; }
        public string Status { get; set; }
        public string CheckNumber { get; set; }
        public string MemberShipID { get; set; }
        public string Notes { get; set; }
        public string PaymentType { get; set; }
        public string PaymentTypeString { get; set; }
        public string PromoCodeV2 { get; set; }
        public List<OrderCourseUser> OrderCourseUsers { get; set; }
        public List<OrderTips> OrderTips { get; set; }
        public List<PaymentMethods2> PaymentMethods2 { get; set; }
    }
}
