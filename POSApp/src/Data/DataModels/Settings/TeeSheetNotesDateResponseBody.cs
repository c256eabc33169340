/*
 * Holds a TeeSheetNotesRecord with a boolean Status and a Message, shaped like the starter sheet
 * date response.
 */
using POSApp.Data.DataModels;

namespace POSApp.Data.DataModels.Settings
{
    public class TeeSheetNotesDateResponseBody
    {
        public TeeSheetNotesRecord Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }
}
