/*
 * A flag type known here only by its id; SelectedFlagType refers to one.
 */
namespace POSApp.Data.DataModels
{
    public class GF_Flagtypes
    {
        public long ID { get; set; }
    }
}
