/*
 * Plain data record for a hotel guest: name, room, folio ID, a double Balance, non-nullable
 * arrival and departure dates, reservation status, email, and a posting account type and number.
 */
using System;
using System.Xml.Serialization;

namespace POSApp.Data.DataModels
{
    public class HotelGuest
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string RoomNumber { get; set; }
        public string FolioID { get; set; }

        public double Balance { get; set; }

        public DateTime ArrivalDate { get; set; }
        public DateTime DepartureDate { get; set; }
        public string ReservationStatus { get; set; }

        public string Email { get; set; }

        public string PostAccountType { get; set; }
        public string PostAccountNumber { get; set; }
    }
}
