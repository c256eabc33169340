namespace POSApp.ViewModels
{
    /// <summary>
    /// Request body of the void calls: the order id and the void note.
    /// </summary>
    public class ee<T1, T2>
    {
        public ee(T1 orderid, T2 notes)
        {
            this.orderid = orderid;
            this.notes = notes;
        }

        public T1 orderid { get; set; }
        public T2 notes { get; set; }
    }
}
