/*
 * General tee sheet settings; here only the tee location's description.
 */
namespace POSApp.Data.DataModels
{
    public class TeeSheetGeneral
    {
        public string TeeLocationDescription { get; set; }
    }
}
