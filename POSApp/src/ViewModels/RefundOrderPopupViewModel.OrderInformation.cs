/*
 * Holds the order being refunded and removes its tee-booking fee lines for a given booking.
 */
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using POSApp;
using POSApp.ViewModels;
using POSLink;
using RestSharp;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Printing;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels
{
    public partial class RefundOrderPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// The order being refunded, as the server returned it.
        /// </summary>
        public POSApp.Data.DataModels.Sales.OrderDetail OrderInformation { get; set; }

        /// <summary>
        /// Removes every tee-booking member fee line whose booking id equals id; if none match, the
        /// order is left unchanged.
        /// </summary>
        private void Remove_Tee_Booking_Section(dynamic id)
        {
            // ToList collects the matches first, so removing from ScheduleFeeDetails doesn't alter
            // the sequence being walked; because id is dynamic, the comparison is resolved at
            // runtime.
            foreach (var detail in OrderInformation.ScheduleFeeDetails.Where(x => x.ItemType == "GF_TeeBookingMemberOrderLine" && x.Item.TeeBookingId == id).ToList())
            {
                OrderInformation.ScheduleFeeDetails.Remove(detail);
            }
        }
    }
}
