using POSApp.Data.DataModels;

namespace POSApp.Models
{
    /// <summary>
    /// Same shape as TeeSheetNotesResponseBody: one page of register notes with its paging
    /// fields.
    /// </summary>
    public class RegisterNotesResponseBody : BaseResponseBody
    {
        public AddEditRegisterNoteData Record { get; set; }
        public int TotalPages { get; set; }
        public int Page { get; set; }
    }
}
