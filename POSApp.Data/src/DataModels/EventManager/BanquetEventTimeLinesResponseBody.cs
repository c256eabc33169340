/*
 * Response body whose Record carries event timeline details on top of BaseResponseBody.
 */
using POSApp.Data.DataModels.Settings;

namespace POSApp.Data.DataModels.EventManager
{
    public class BanquetEventTimeLinesResponseBody :BaseResponseBody
    {        
        public RecordEventTimeLine Record { get; set; }
    }
}
