/*
 * Server reply whose Record is the terminal returned after a save.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TerminalSaveResponse : BaseResponseBody
    {
        public Terminal Record { get; set; }
    }
}
