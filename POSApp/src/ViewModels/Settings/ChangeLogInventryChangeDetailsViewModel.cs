/*
 * Builds the rows for a change-detail view of one change-log entry by comparing its before and
 * after JSON snapshots property by property. The constructor does all the work once. It parses the
 * entry's Record and ChangedRecord strings as JSON objects and fills ChangeLogDetails with one
 * name/old/new row for each property that is added or changed in the after snapshot.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    public class ChangeLogInventoryChangeDetailsViewModel : ViewModelBase
    {

        public List<ChangeLogDetails> ChangeLogDetails
        {
            get { return changeLogDetails; }
            set
            {
                changeLogDetails = value;
                RaisePropertyChanged(() => ChangeLogDetails);
            }
        }

        private List<ChangeLogDetails> changeLogDetails = new List<ChangeLogDetails>();

        public ChangeLogInventoryChangeDetailsViewModel(object log)
        {

            // Throws InvalidCastException if the argument is not a RecordChangelog; with no after
            // snapshot the list stays empty.
            var logs = (RecordChangelog)log;

            if (logs.ChangedRecord != null)
            {
                if (logs.Record == null)
                {
                    // With no before snapshot, every property of the after snapshot counts as
                    // added; the replacement is written back into the passed entry.
                    logs.Record = "{}";
                }

                JObject record = JsonConvert.DeserializeObject<JObject>(logs.Record);
                JObject changerecord = JsonConvert.DeserializeObject<JObject>(logs.ChangedRecord);

                if (!JToken.DeepEquals(record, changerecord))
                {
                    // Only properties of the after snapshot are visited, so a property present
                    // only in the before snapshot produces no row.
                    foreach (var property in changerecord)
                    {
                        var originalProperty = record.Property(property.Key);

                        if (originalProperty == null || !JToken.DeepEquals(property.Value, originalProperty.Value))
                        {
                            ChangeLogDetails changeLogDetails_ = new ChangeLogDetails();
                            // ModifyDate in any letter case is skipped, as is any value whose text
                            // is empty (JSON null or ""). Example: before {"Price":5,"Name":"A"}
                            // and after {"Price":6,"Name":"A","Qty":2} give rows Price 5→6 and Qty
                            // with an empty old value →2.
                            if (property.Key.ToLower() != "modifydate" && !string.IsNullOrEmpty(property.Value.ToString()))
                            {
                                changeLogDetails_.ChangeType = property.Key;
                                changeLogDetails_.OldValue =Convert.ToString(originalProperty?.Value);
                                changeLogDetails_.NewValue = Convert.ToString(property.Value);
                                changeLogDetails.Add(changeLogDetails_);
                            }
                        }
                    }

                }


            }

        }

    }

    public class ChangeLogDetails
    {
        public string ChangeType { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }

}
