/*
 * Holds the punch card type rows under the PunchCardTypes key.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeRecord
    {
        public List<PunchCardTypeDTO> PunchCardTypes { get; set; }
    }
}
