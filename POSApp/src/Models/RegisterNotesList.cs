/*
 * Models register notes and their envelopes. A RegisterNote keeps its weekday flags in
 * Bindable-backed storage, and each flag is tagged so WeekDisplayText is flagged to refresh. The
 * text itself is derived on read and excluded from JSON.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;

namespace POSApp.Models
{
    public class RegisterNotesDateResponseBody
    {
        public RegisterNotesRecord Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }
    public class RegisterNotesRecord
    {
        /// <summary>
        /// A public field rather than a property; Newtonsoft serializes public fields as well as
        /// properties.
        /// </summary>
        public List<RegisterNote> RegisterNotesList;
    }
    /// <summary>
    /// Adds a note list and a single note to the members inherited from RegisterNotesResponseBody.
    /// </summary>
    public class AddEditRegisterNoteData : RegisterNotesResponseBody
    {
        public List<RegisterNote> RegisterNotes { get; set; }
        public RegisterNote RegisterNote { get; set; }
    }
    /// <summary>
    /// Only the seven weekday flags go through the Bindable get/set helpers; the other properties
    /// are plain auto-properties.
    /// </summary>
    public class RegisterNote : Bindable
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
        /// <summary>
        /// Each weekday's Notify attribute names WeekDisplayText, the computed property that reads
        /// all seven flags.
        /// </summary>
        [Notify("WeekDisplayText")]
        public bool Monday { get { return GetPropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }
        [Notify("WeekDisplayText")]
        public bool Tuesday { get { return GetPropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }
        [Notify("WeekDisplayText")]
        public bool Wednesday { get { return GetPropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }
        [Notify("WeekDisplayText")]
        public bool Thursday { get { return GetPropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }
        [Notify("WeekDisplayText")]
        public bool Friday { get { return GetPropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }
        [Notify("WeekDisplayText")]
        public bool Saturday { get { return GetPropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }
        [Notify("WeekDisplayText")]
        public bool Sunday { get { return GetPropertyValue<bool>(); } set { SetPropertyValue<bool>(value); } }
        /// <summary>
        /// JsonIgnore keeps this derived text out of serialized JSON, because it is rebuilt from
        /// the flags.
        /// </summary>
        [JsonIgnore]
        public string WeekDisplayText
        {
            get
            {
                // Appends each set day in fixed Monday-to-Sunday order as " Day,". With no flags
                // set, the result stays empty.
                string display = string.Empty;
                if (Monday)
                {
                    display += " Monday,";
                }
                if (Tuesday)
                {
                    display += " Tuesday,";
                }
                if (Wednesday)
                {
                    display += " Wednesday,";
                }
                if (Thursday)
                {
                    display += " Thursday,";
                }
                if (Friday)
                {
                    display += " Friday,";
                }
                if (Saturday)
                {
                    display += " Saturday,";
                }
                if (Sunday)
                {
                    display += " Sunday,";
                }
                // Strips the leading space and trailing comma. For example, Monday and Friday set
                // gives " Monday, Friday," and then "Monday, Friday".
                if (display.Length > 0)
                {
                    display = display.Trim(' ', ',');
                }
                return display;
            }
        }
    }
}
