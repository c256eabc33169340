namespace POSApp.Data.DataModels.Register
{
    /// <summary>
    /// A seat of a table order: a seat order of its own, numbered within the table.
    /// </summary>
    public class OrderSeats : POSOrder
    {
        public int? SeatNumber { get; set; }
    }
}
