/*
 * Status maps 0 and 1 explicitly; the other two enums count up from 0.
 */
namespace POSApp.Common
{
    public enum ResponseStatus
    {
        Faliure = 0, Success = 1
    }

    public enum BillingAndChargeInterval
    {
        Disabled, Daily, Monthly, Quarterly, Annually
    }

    public enum QBTypes
    {
        QuickBookDesktop, QuickBookOnline
    }
}
