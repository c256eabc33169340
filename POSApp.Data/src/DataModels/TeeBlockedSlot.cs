/*
 * Describes a blocked period on a course's tee sheet, with date and times kept as strings,
 * optional links to an event, a repetition and a reservation resource, and a nullable deletion
 * flag. TeeBlockedSoltConfiuration separately reports whether 18-hole and 9-hole play are
 * available.
 */
namespace POSApp.Data.DataModels
{
    public class TeeBlockedSlot
    {
        public long ID { get; set; }

        public int CourseId { get; set; }
        
        public string TeeDate { get; set; }

        public string StartTime { get; set; }
        
        public string EndTime { get; set; }
        
        public string Description { get; set; }
        
        public string HoleGroup { get; set; }

        public string BlockType { get; set; }
        public long? EventId { get; set; }
        public bool IsVirtual { get; set; }
        public bool? IsDeleted { get; set; }
        public long? TeeBlockedSlotRepeatitionId { get; set; }
        public long? ReservationResourceId { get; set; }
        public RepetitionRule TeeBlockedSlotRepetitionRule { get; set; }

    }

    public class TeeBlockedSoltConfiuration
    {
        public bool Is18HoleAvailable { get; set; }
        public bool Is9HoleAvailable { get; set; }
    }
}
