/*
 * A tee box with a nullable ID, so it may have none.
 */
namespace POSApp.Data.DataModels
{
    public class Teebox
    {
        public int? TeeboxId { get; set; }
    }
}
