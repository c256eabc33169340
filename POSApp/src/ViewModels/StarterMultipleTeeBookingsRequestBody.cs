/*
 * Wraps a list of MultipleTeeBookings as one request body object.
 */
using System.Collections.Generic;


namespace POSApp.ViewModels
{
    public class StarterMultipleTeeBookingsRequestBody
    {
        public List<MultipleTeeBookings> TeeBookings { get; set; }
    }
}
