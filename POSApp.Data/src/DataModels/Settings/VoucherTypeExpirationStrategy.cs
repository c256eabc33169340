/*
 * Describes how a voucher type expires. It pairs a strategy name with optional settings for a
 * number of days, months or years after activation, a fixed date, or a day and month that recur
 * each year. Every setting is nullable, so a setting that does not apply can stay null.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class VoucherTypeExpirationStrategy
    {
        public long? Id { get; set; }
        public string Name { get; set; }
        public string ExpirationStrategy { get; set; }
        public int? ExpiresAfterActivationDateDays { get; set; }
        public int? ExpiresAfterActivationDateMonth { get; set; }
        public int? ExpiresAfterActivationDateYears { get; set; }
        public DateTime? ExpiresOnSpecificDate { get; set; }
        public int? ExpiresOnSpecificDateEachYearDay { get; set; }
        public int? ExpiresOnSpecificDateEachYearMonth { get; set; }
    }
}
