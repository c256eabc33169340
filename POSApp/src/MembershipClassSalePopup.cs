/*
 * Names two outcomes, Ok and Cancel, with values zero and one.
 */
namespace POSApp
{
    public enum MembershipClassSalePopup
    {
        Ok = 0,
        Cancel = 1,
    }
}
