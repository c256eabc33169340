/*
 * Plain record of one booking for the day, with date, party size, holes, carts, check-in state,
 * start time and contact details. StartTime is text while TeeDate is a DateTime.
 */
using System;
using POSApp;

namespace POSApp.Models
{
	public class TodaysTeeBookingModel
	{
		public DateTime TeeDate { get; set; }

		public int Players { get; set; }

		public int Holes { get; set; }

		public int CourseId { get; set; }

		public string CheckInStatus { get; set; }

		public int Carts { get; set; }

		public string StartTime { get; set; }

		public string Name { get; set; }

		public string Email { get; set; }

		public string TeeType { get; set; }
	}
}
