/*
 * Carries one tee booking's id, course, virtual flag, date text and cancellation-email choice.
 */
namespace POSApp.ViewModels
{
    public class StarterMultipleTeeBookings
    {
        public long ID { get; set; }
        public string CourseId { get; set; }
        public bool IsVirtual { get; set; }
        public string TeeDate { get; set; }
        public bool ShouldSendCancellationEmail { get; set; }
    }
}
