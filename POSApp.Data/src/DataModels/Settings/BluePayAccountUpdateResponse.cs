/*
 * Response to updating a payment account. Record carries the account fields.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class BluePayAccountUpdateResponse : BaseResponseBody
    {
        public BluePayAccount Record { get; set; }
    }
}
