/*
 * Wraps voucher types in an ObservableCollection, which raises change notifications on add and
 * remove.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Settings
{
    public class ClubVoucherTypeRecord
    {
        public ObservableCollection<ClubVoucherType> ClubVoucherTypes { get; set; }
    }
}
