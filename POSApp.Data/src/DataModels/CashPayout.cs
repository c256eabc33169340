/*
 * A cash payout: the recipient's name, the amount, notes, type and validity status, the club,
 * course and terminal ids, and the created and updated times. Every value-typed member is
 * nullable, so each one can stay unset.
 */
using System;
namespace POSApp.Data.DataModels
{
    public class CashPayout
    {
        public long? Id { get; set; }
        public string RecipientFirstName { get; set; }
        public string RecipientLastName { get; set; }
        public decimal? Amount { get; set; }
        public string Notes { get; set; }
        public string Type { get; set; }
        public DateTime? CreatedAt { get; set; }
        public long? ClubId { get; set; }
        public long? TerminalId { get; set; }
        public long? CourseId { get; set; }
        public string SelectedType { get; set; }
        public string ValidityStatus { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }
}
