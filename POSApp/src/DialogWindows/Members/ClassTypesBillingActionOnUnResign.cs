/*
 * Groups three string constants, each spelled the same as its constant name.
 */
namespace POSApp.DialogWindows.Members
{
    public static class ClassTypesBillingActionOnUnResign
    {
        public const string Restore = "Restore";
        public const string Delete = "Delete";
        public const string RemainAsIs = "RemainAsIs";
    }
}
