/*
 * Data models for tee sheet notes, serialized with Newtonsoft.Json. A response body carries paging
 * counts and a record holding either a list of notes or a single note. Each note stores its
 * course, date range and seven weekday flags, from which a readable weekday list is derived.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
	public class TeeSheetNotesRecord
	{
		public List<TeeSheetNote> TeeSheetNotesList;

		public TeeSheetNotesRecord()
		{
		}
	}

	public class TeeSheetNotesResponseBody : BaseResponseBody
	{
		public AddEditTeeSheetNoteData Record { get; set; }
		public int TotalRecords { get; set; }
		public int PageSize { get; set; }
		public int TotalPages { get; set; }
		public int Page { get; set; }
	}

	/// <summary>
	/// Because this inherits the response body, it also carries its own Record and paging
	/// properties.
	/// </summary>
	public class AddEditTeeSheetNoteData : TeeSheetNotesResponseBody
	{
		public List<TeeSheetNote> TeeSheetNotes { get; set; }
		public TeeSheetNote TeeSheetNote { get; set; }
	}

	public class TeeSheetNote : Bindable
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
		/// Each weekday flag names WeekDisplayText, so a change to any flag also signals a change
		/// to that computed text.
		/// </summary>
		[Notify("WeekDisplayText")]
		public bool Monday { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
		[Notify("WeekDisplayText")]
		public bool Tuesday { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
		[Notify("WeekDisplayText")]
		public bool Wednesday { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
		[Notify("WeekDisplayText")]
		public bool Thursday { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
		[Notify("WeekDisplayText")]
		public bool Friday { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
		[Notify("WeekDisplayText")]
		public bool Saturday { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }
		[Notify("WeekDisplayText")]
		public bool Sunday { get => GetPropertyValue<bool>(); set => SetPropertyValue(value); }

		/// <summary>
		/// Ignored for JSON because it is computed from the weekday flags.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public string WeekDisplayText
		{
			get
			{
				// Appends " Day," for each set flag in Monday-to-Sunday order, then trims the edge
				// spaces and commas. For example, Monday and Friday give "Monday, Friday". With no
				// flags set, the result is empty.
				string weekDisplayText = string.Empty;
				if (Monday)
				{
					weekDisplayText += " Monday,";
				}
				if (Tuesday)
				{
					weekDisplayText += " Tuesday,";
				}
				if (Wednesday)
				{
					weekDisplayText += " Wednesday,";
				}
				if (Thursday)
				{
					weekDisplayText += " Thursday,";
				}
				if (Friday)
				{
					weekDisplayText += " Friday,";
				}
				if (Saturday)
				{
					weekDisplayText += " Saturday,";
				}
				if (Sunday)
				{
					weekDisplayText += " Sunday,";
				}

				if (weekDisplayText.Length > 0)
				{
					weekDisplayText = weekDisplayText.Trim(' ', ',');
				}

				return weekDisplayText;
			}
		}
	}
}
