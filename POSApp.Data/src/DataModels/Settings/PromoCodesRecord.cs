/*
 * Holds the promo code list under the lower-case promoCodes key.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class PromoCodesRecord
    {
        public List<PromoCodesResponseModel> promoCodes { get; set; }
    }
}
