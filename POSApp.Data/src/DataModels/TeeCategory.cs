/*
 * A tee category with an id and a title.
 */
namespace POSApp.Data.DataModels
{
    public class TeeCategory
    {
        public int ID { get; set; }
        public string Title { get; set; }
    }
}
