using System;

namespace POSApp.Data.DataModels.LightSpeed
{
    /// <summary>
    /// One sale as LightSpeed reports it.
    /// </summary>
    public class LsSale
    {
        public string saleID { get; set; }

        public DateTime? timeStamp { get; set; }

        public string ticketNumber { get; set; }

        public bool completed { get; set; }

        public decimal calcTotal { get; set; }
    }
}
