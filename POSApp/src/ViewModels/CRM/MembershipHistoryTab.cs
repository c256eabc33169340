/*
 * Lists the nine tabs of a member history view, numbered zero to eight in order.
 */
namespace POSApp.ViewModels.CRM
{
    public enum MembershipHistoryTab
    {
        MemberInfo = 0,
        Billing = 1,
        MinimumSpend = 2,
        PaymentHistory = 3,
        MembershipUsage = 4,
        Ledger = 5,
        Invoices = 6,
        Submember = 7,
        Sitter = 8,
    }
}
