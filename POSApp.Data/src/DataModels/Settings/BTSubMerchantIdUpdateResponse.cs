/*
 * Response to updating a sub-merchant ID. Record carries the sub-merchant ID row.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class BTSubMerchantIdUpdateResponse : BaseResponseBody
    {
        public BTSubMerchnatIdAccount Record { get; set; }
    }
}
