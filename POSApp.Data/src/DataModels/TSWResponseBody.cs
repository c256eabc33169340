/*
 * Data shapes for a guest and room lookup service and for posting a charge to a room.
 * TswRoomResponse pages TSWResponseBody guest records, and each record carries rooms and a
 * References block of reservation and folio ids. TSWRoomChargeRequestBody wraps a PaymentMethod
 * that reuses References, so ids read from a guest record can be sent back with the charge.
 * RoomChargeAPIResponse carries the outcome as strings. TSWResponseBody notifies only when
 * RaisePropertyChanged is called from outside, since none of its setters call it.
 */
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Data.DataModels
{
    public class TSWResponseBody : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name; with no subscribers it does nothing.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string firstName { get; set; }

        public string lastName { get; set; }

        public List<Room> rooms { get; set; }

        public string checkIn { get; set; }

        public References references { get; set; }

        public string roomNumber { get; set; }

    }
    public class Room
    {
        public string roomNumber { get; set; }
    }
    public class References
    {
        /// <summary>
        /// Every id is nullable, so a missing value stays null instead of becoming zero.
        /// </summary>
        public int? ReservationID { get; set; }
        public int? RoomFolio { get; set; }
        public int? IncidentalsFolio { get; set; }
        public int? ReservationNumber { get; set; }
    }
    public class TswIntegrationlist { public List<TSWResponseBody> TSWResponseBody; }

    public class TswRoomResponseBody
    {
        public TswIntegrationlist[] TswIntegrationlist { get; set; }
    }
    public class TswRoomResponse
    {
        public string pageNumber { get; set; }
        public string pageSize { get; set; }
        public int totalPages { get; set; }
        public int totalRecordCount { get; set; }
        /// <summary>
        /// Holds the records of the current page only; totalPages and totalRecordCount describe the
        /// whole result set.
        /// </summary>
        public TSWResponseBody[] result { get; set; }
    }
    public class TswRoomResponseData
    {
        public object Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }


    }


    public class PaymentMethodContent
    {
        public PaymentMethod paymentMethod;

    }

    public class PaymentMethod
    {
        public int siteId { get; set; }
        public double amount { get; set; }

        public string referenceNumber { get; set; }

        public DateTime createdDate { get; set; }

        public References references { get; set; }
    }
    public class TSWRoomChargeRequestBody
    {
        public PaymentMethodContent paymentMethodContent { get; set; }
        public long clubId { get; set; }
    }
    public class RoomChargeAPIResponse
    {
        public string status { get; set; }
        public string reservationId { get; set; }
        public string folioLineItem { get; set; }
        public string errorNumber { get; set; }
        public string errorDescription { get; set; }
    }
}
