/*
 * Lists the two page sizes a label stock's PageSize field can take.
 */
namespace POSApp.ViewModels.Settings.SharpPDFLabel
{
    public class Enums
    {
        public enum PageSize
        {
            A4,
            Letter
        }
    }
}
