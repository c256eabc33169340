/*
 * Carries one ClassTypeClub in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class ClassTypeQBSetupResponse : BaseResponseBody
    {
        public ClassTypeClub Record { get; set; }
    }
}
