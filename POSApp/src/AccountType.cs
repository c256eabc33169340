/*
 * Static account-type codes: Accrual is 0, Cash is 1, and Other is null.
 */
namespace POSApp
{
    public class AccountType
    {
        public static int Accrual
        {
            get { return 0; }
        }
        public static int Cash
        {
            get { return 1; }
        }
        public static int? Other
        {
            get { return null; }
        }
    }
}
