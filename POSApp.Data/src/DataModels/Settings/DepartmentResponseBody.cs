/*
 * Carries a DepartmentRecord in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class DepartmentResponseBody : BaseResponseBody
    {
        public DepartmentRecord Record { get; set; }
    }
}
