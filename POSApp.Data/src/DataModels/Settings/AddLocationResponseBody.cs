/*
 * Response to adding a terminal location. Record is the TerminalLocation sent back.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class AddLocationResponseBody : BaseResponseBody
    {
        public TerminalLocation Record { get; set; }
    }
}
