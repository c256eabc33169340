/*
 * Wraps the list of CustomPaymentTypes returned for a club.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class CustomPaymentTypeRecord
    {
        public List<CustomPaymentTypes> customPaymentTypes { get; set; }
    }
}
