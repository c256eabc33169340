/*
 * Batch reply envelope: a numeric status and the record with its postings.
 */
namespace POSApp.Models
{
    public class BatchRootObject
    {
        public int Status { get; set; }
        public BatchRecord Record { get; set; }
    }
}
