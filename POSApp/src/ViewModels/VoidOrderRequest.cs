namespace POSApp.ViewModels
{
    /// <summary>
    /// Request body of the void calls: the order id and the void note.
    /// </summary>
    public class VoidOrderRequest<T1, T2>
    {
        public VoidOrderRequest(T1 orderid, T2 notes)
        {
            this.orderid = orderid;
            this.notes = notes;
        }

        public T1 orderid { get; set; }
        public T2 notes { get; set; }
    }
}
