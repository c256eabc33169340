/*
 * Guest data shapes: one guest's name, room, folio, balance, stay dates and posting account, and a
 * response that wraps a list of such guests with a status and a message.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class HotelGuest
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string RoomNumber { get; set; }
        public string FolioID { get; set; }
        public double Balance { get; set; }
        /// <summary>
        /// Non-nullable dates, so a missing value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime ArrivalDate { get; set; }
        public DateTime DepartureDate { get; set; }
        public string ReservationStatus { get; set; }
        public string ReservationNumber { get; set; }
        public string Email { get; set; }
        public string PostAccountType { get; set; }
        public string PostAccountNumber { get; set; }

    }

    public class FennotraChorumGuestResponse
    {
        /// <summary>
        /// A list, unlike the single record in FennotraChorumResponse. It may be null or empty.
        /// </summary>
        public List<HotelGuest> Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
}
