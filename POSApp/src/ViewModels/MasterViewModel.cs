/*
 * Defines two status filters for tee booking lists; the starter's filter has the same values but
 * no Raincheck.
 */
using MTSCRANET;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.EventManager;
using POSApp.ViewModels.Members;
using POSApp.ViewModels.Settings;
using POSApp.ViewModels.SplitPayment;
using POSApp.Views.Settings;
using System.ServiceModel.Configuration;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.ViewModels
{
    enum SortByFilter
    {
        /// <summary>
        /// Explicit numbers keep each status value fixed even if members are reordered.
        /// </summary>
        AllTeeBooking = 0,
        NoShow = 1,
        CheckedIn = 2,
        Cancelled = 3,
        Reserved = 4,
        Raincheck = 5,
    }
    /// <summary>
    /// Shares the numbers 0 to 4 with SortByFilter, so a cast between the two keeps the same
    /// status.
    /// </summary>
    enum StarterSortByFilter
    {
        AllTeeBooking = 0,
        NoShow = 1,
        CheckedIn = 2,
        Cancelled = 3,
        Reserved = 4,
    }
}
