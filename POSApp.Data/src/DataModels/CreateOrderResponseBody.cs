namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Answer to creating or updating an order; Record is the order as the server saved it.
    /// </summary>
    public class CreateOrderResponseBody : BaseResponseBody
    {
        public CreateOrderRequestBody Record { get; set; }
    }
}
