/*
 * Wraps one Teebox, which is its only field.
 */
namespace POSApp.Data.DataModels
{
    public class Tee
    {
        public Teebox Teebox { get; set; }
    }
}
