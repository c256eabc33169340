
/*
 * Status check reply, with the result under d as a code and a message and ExtData typed object.
 */
namespace POSApp.Data.DataModels.SoundPayments
{
    public class SoundPaymentsResponse
    {

    }
    public class SoundPaymentsStatusCheck
    {
        public data d { get; set; }
    }
    public class data
    {
        public string ResultCode { get; set; }
        public string ResultMsg { get; set; }
        public object ExtData { get; set; }
        
    }


}
