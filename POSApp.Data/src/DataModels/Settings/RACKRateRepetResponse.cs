using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// The rate rules (rack rates and class rules) that price the players of a booking to be
    /// repeated: how long each runs and on which week days.
    /// </summary>
    public class RACKRateRepetResponse : BaseResponseBody
    {
        public List<RACKRateRepet> Record { get; set; }
    }

    public class RACKRateRepet
    {
        public bool IsRackRate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsEveryDayRACKRule { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }
    }
}
