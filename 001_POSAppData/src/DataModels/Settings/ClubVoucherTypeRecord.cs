using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class ClubVoucherTypeRecord
    {
        public List<ClubVoucherType> ClubVoucherTypes { get; set; }
    }
}
