/*
 * Starter sheet note models and the response bodies that carry them. A note belongs to a club and
 * optionally a course, has an optional date range and seven weekday flags, and WeekDisplayText
 * turns those flags into a readable list. The flags are stored through the Bindable base's
 * GetPropertyValue and SetPropertyValue rather than fields, and each carries a Notify attribute
 * naming WeekDisplayText. Notes arrive in two response shapes: a date response with a list record
 * and a boolean status, and a paged add/edit response derived from BaseResponseBody.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using POSApp.Data.DataModels;

namespace POSApp.Data.DataModels.Settings
{    
    public class StarterSheetNotesDateResponseBody
    {
        public StarterSheetNotesRecord Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    public class StarterSheetNotesRecord
    {
        /// <summary>
        /// A public field, so it is null unless the response fills it; callers cannot assume an
        /// empty list.
        /// </summary>
        public List<StarterSheetNote> StarterSheetNotesList;
    }

    public class StarterSheetNotesResponseBody : BaseResponseBody
    {
        public AddEditStarterSheetNoteData Record { get; set; }

        public int TotalRecords { get; set; } = 0;
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        public int Page { get; set; }
    }

    /// <summary>
    /// Derives from the response body that contains it, so it also has its own Record and paging
    /// fields alongside the note list and the single note.
    /// </summary>
    public class AddEditStarterSheetNoteData: StarterSheetNotesResponseBody
    {
        public List<StarterSheetNote> StarterSheetNotes { get; set; }
        public StarterSheetNote StarterSheetNote { get; set; }
    }

    public class StarterSheetNote: Bindable
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public long? CourseId { get; set; }
        public string Note { get; set; }
        public DateTime? NoteStartDate { get; set; }
        public DateTime? NoteEndDate { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }
        [Notify(nameof(WeekDisplayText))]
        public bool Monday
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        [Notify(nameof(WeekDisplayText))]
        public bool Tuesday
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        [Notify(nameof(WeekDisplayText))]
        public bool Wednesday
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        [Notify(nameof(WeekDisplayText))]
        public bool Thursday
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        [Notify(nameof(WeekDisplayText))]
        public bool Friday
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        [Notify(nameof(WeekDisplayText))]
        public bool Saturday
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        [Notify(nameof(WeekDisplayText))]
        public bool Sunday
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue<bool>(value);
            }
        }

        /// <summary>
        /// Read-only and rebuilt from the seven flags on every get; JsonIgnore keeps it out of
        /// serialized output.
        /// </summary>
        [JsonIgnore]
        public string WeekDisplayText
        {
            get
            {
                // Days are appended in a fixed Monday-to-Sunday order, each as a leading space
                // plus a trailing comma; with Monday and Friday set this builds " Monday,
                // Friday,".
                string displayText = string.Empty;
                if (Monday)
                {
                    displayText += " Monday,";
                }

                if (Tuesday)
                {
                    displayText += " Tuesday,";
                }

                if (Wednesday)
                {
                    displayText += " Wednesday,";
                }

                if (Thursday)
                {
                    displayText += " Thursday,";
                }

                if (Friday)
                {
                    displayText += " Friday,";
                }

                if (Saturday)
                {
                    displayText += " Saturday,";
                }

                if (Sunday)
                {
                    displayText += " Sunday,";
                }

                // Trimming spaces and commas from both ends turns " Monday, Friday," into "Monday,
                // Friday"; with no day set the string stays empty and is returned as is.
                if (displayText.Length > 0)
                {
                    displayText = displayText.Trim(' ', ',');
                }

                return displayText;
            }
        }
    }
}
