namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The hole group (tee start) a new booking is made on.
    /// </summary>
    public class TeeHoleGroup
    {
        public int ID { get; set; }
    }
}
