/*
 * Integration models for a club: Aptech holds the username, password, admin user id, GUID, access
 * token and timestamps. AptechRecord wraps one Aptech in a public field, and AptechModel adds
 * Status and Message around that record to form the response envelope.
 */
using System;

namespace POSApp.Data.DataModels
{
	public class Aptech
	{
		public long Id { get; set; }
		public long ClubId { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public long AdminUserId { get; set; }
		public string GUID { get; set; }
		public string AccessToken { get; set; }
		public DateTime CreatedAt { get; set; }
		public DateTime UpdatedAt { get; set; }
	}

	public class AptechRecord
	{
		public Aptech AptechIntegration;
	}

	public class AptechModel
	{
		public AptechRecord Record { get; set; }
		public int Status { get; set; }
		public string Message { get; set; }
	}
}
