/*
 * Request body sending a list of ids, each with its SeasonPosition.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class SaveTeeTimeSequenceRequestBody
    {
        public List<TeeSequensePosition> TeeTypes { get; set; }
    }
}
