/*
 * Holds a SalesByEmployeeRecord on top of BaseResponseBody.
 */
namespace POSApp.Data.DataModels.Report
{
    public class SalesByEmployeeResponce : BaseResponseBody
    {
        public SalesByEmployeeRecord Record { get; set; }
    }
}
