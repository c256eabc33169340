/*
 * Option and result enums for order dialogs. SelectPOSOrderDialogResult counts from NewOrder at 0.
 */
namespace POSApp
{
    /// <summary>
    /// Numbered independently of EventType: ActivityLeague is 4 here but 9 there, so values are not
    /// interchangeable.
    /// </summary>
    public enum EventsOption
    {
        Banquet = 1,
        GolfOuting = 2,
        GolfLeague = 3,
        ActivityLeague = 4,
        ActivityOuting = 5,
        ActivityLeagueDeposit = 6
    }

    public enum PaymentsOption
    {
        Deposite = 1, FinalPayment = 2
    }

    public enum SelectPOSOrderDialogResult
    {
        NewOrder = 0,
        ExistingOrder,
        Cancel
    }
}
