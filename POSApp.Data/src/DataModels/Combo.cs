/*
 * A combo, known here only by its long ID.
 */
namespace POSApp.Data.DataModels
{
    public class Combo
    {
        public long ID { get; set; }
    }
}
