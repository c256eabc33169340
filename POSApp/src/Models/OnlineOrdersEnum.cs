/*
 * LastViewEnum numbers five views from 1, so its zero value is unnamed. ViewOptions counts from
 * None at 0.
 */
namespace POSApp.Models
{
    public enum LastViewEnum
    {
        CustomerView = 1,
        CampaignView = 2,
        SalesView = 3,
        OrderDetailsView = 4,
        CRMView = 5
    }

    public enum ViewOptions
    {
        None,
        DayView,
        WeekView,
        MonthView,
        YearView,
        All,
        LastMonthView
    }
}
