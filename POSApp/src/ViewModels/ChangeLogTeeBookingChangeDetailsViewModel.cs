/*
 * Turns one booking change-log entry into a list of old-versus-new rows for display. The
 * constructor parses the entry's before and after JSON snapshots and walks the properties of the
 * before snapshot. For each property whose value differs in the after snapshot, it adds a
 * ChangeLogDetails row holding the property name and both values rendered as text. Known keys get
 * their own formatting: money, dates, players, slots, user lookups, day-of-week codes and arrays
 * of objects; any other key falls back to its raw JSON text. When the before snapshot is empty,
 * every meaningful property of the after snapshot is listed as new instead, using
 * IsMeaningfulValue as the filter.
 */
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels;
using DateTime = System.DateTime;
using System.Windows;
using System.Windows.Documents;

namespace POSApp.ViewModels
{
    /// <summary>
    /// View model for a change-log detail view of a tee booking. All of its work happens once, in
    /// the constructor, and the result is exposed only through ChangeLogDetails.
    /// </summary>
    public class ChangeLogTeeBookingChangeDetailsViewModel: ViewModelBase
    {

        #region Properties

        /// <summary>
        /// Rows shown to the user, one per differing property, in the order the properties appear
        /// in the before snapshot, or in the after snapshot when the before snapshot is empty.
        /// </summary>
        public List<ChangeLogDetails> ChangeLogDetails
        {
            get => changeLogDetails;
            // Replacing the list through this setter raises a change notification so a bound view
            // refreshes. The constructor writes the field directly, so building the initial rows
            // raises no notification.
            set
            {
                changeLogDetails = value;
                RaisePropertyChanged(nameof(ChangeLogDetails));
            }

        }

        #endregion

        #region Fields


        /// <summary>
        /// Backing store for ChangeLogDetails; the initializer and the constructor both assign a
        /// new list, so the property is never null.
        /// </summary>
        private List<ChangeLogDetails> changeLogDetails = new List<ChangeLogDetails>();

        #endregion

        #region Constructor

        /// <summary>
        /// The argument must be a RecordChangelog whose Record holds the before snapshot and whose
        /// ChangedRecord holds the after snapshot, both as JSON object text.
        /// </summary>
        public ChangeLogTeeBookingChangeDetailsViewModel(object log)
        {
            // Starts from an empty list, which is what remains when there is no after snapshot or
            // when the two snapshots are equal.
            changeLogDetails = new List<ChangeLogDetails>();

            // A direct cast, so an object of any other type throws here instead of producing an
            // empty list.
            RecordChangelog changelog = (RecordChangelog)log;

            // Without an after snapshot there is nothing to compare against, so the list stays
            // empty.
            if (changelog.ChangedRecord != null)
            {
                // A missing before snapshot is treated as an empty object, which sends control to
                // the final branch that lists every property of the after snapshot as new.
                if (changelog.Record == null) { changelog.Record = "{}"; }
                // Both snapshots are parsed with Json.NET into JObject trees, so each must be JSON
                // object text; text that is not valid JSON throws during construction.
                JObject sourceData = JsonConvert.DeserializeObject<JObject>(changelog.Record);
                JObject changedJson = JsonConvert
                                         .DeserializeObject<JObject>(changelog.ChangedRecord);

                // JToken.DeepEquals compares the whole trees, nested arrays and objects included,
                // so an unchanged record produces no rows at all and the per-property loop is
                // skipped.
                if (!JToken.DeepEquals(sourceData, changedJson))
                {

                    // Only keys present in the before snapshot are compared, so a key that appears
                    // only in the after snapshot produces no row unless the before snapshot is
                    // empty.
                    foreach (var sourceProperty in sourceData)
                    {

                        // Looks up the same key in the after snapshot; a null result means the key
                        // was removed, and such keys are not reported.
                        JProperty targetProp = changedJson.Property(sourceProperty.Key);

                        // A row is made only when the key exists on both sides, the values differ,
                        // the key is not modifydate in any letter case, and the new value's text
                        // is not empty. Because of the last test, a property cleared to an empty
                        // string produces no row.
                        if (targetProp != null

                            && !JToken.DeepEquals(sourceProperty.Value, targetProp.Value)

                        && (sourceProperty.Key.ToLower() != "modifydate" && !string.IsNullOrEmpty(targetProp.Value.ToString())))
                        {
                            // Default row filled in field by field by the branches for totals,
                            // dates and CancelledBy; every other branch replaces it with a newly
                            // built object.
                            var tempdata = new ChangeLogDetails();

                            // Money totals are shown with a dollar sign and two decimals. For
                            // example, 45.5 becomes $45.50 and 120 becomes $120.00, while an empty
                            // old value is shown as an empty string.
                            if (sourceProperty.Key == "BookingTotal" || sourceProperty.Key == "CartTotal")
                            {
                                tempdata.ChangeType = sourceProperty.Key;
                                tempdata.OldValue = !string.IsNullOrEmpty(sourceProperty.Value.ToString()) ? "$" + string.Format("{0:0.00}", sourceProperty.Value) : "";
                                tempdata.NewValue = !string.IsNullOrEmpty(targetProp.Value.ToString()) ? "$" + string.Format("{0:0.00}", targetProp.Value) : "";
                            }
                            else if (sourceProperty.Key == "TeeDate")
                            {
                                tempdata.ChangeType = sourceProperty.Key;
                                // Dates are parsed with Convert.ToDateTime and shown as a
                                // two-digit day, an abbreviated month name and a four-digit year,
                                // with no time part.
                                tempdata.OldValue = string.IsNullOrEmpty(sourceProperty.Value.ToString()) ? "" : Convert.ToDateTime(sourceProperty.Value).ToString("dd MMM yyyy");
                                tempdata.NewValue = string.IsNullOrEmpty(targetProp.Value.ToString()) ? "" : Convert.ToDateTime(targetProp.Value).ToString("dd MMM yyyy");
                            }
                            else if (sourceProperty.Key == "CreatedAt")
                            {
                                tempdata.ChangeType = sourceProperty.Key;
                                // Creation times are converted to local time before formatting and
                                // then shown with day, abbreviated month and year, plus a 12-hour
                                // clock with AM or PM. ToLocalTime treats a value of unspecified
                                // kind as UTC.
                                tempdata.OldValue = string.IsNullOrEmpty(sourceProperty.Value.ToString()) ? "" : Convert.ToDateTime(sourceProperty.Value).ToLocalTime().ToString("dd MMM yyyy, h:mm tt");
                                tempdata.NewValue = string.IsNullOrEmpty(targetProp.Value.ToString()) ? "" : Convert.ToDateTime(targetProp.Value).ToLocalTime().ToString("dd MMM yyyy, h:mm tt");
                            }
                            else if (sourceProperty.Key == "TeeBookingGroupMember")
                            {
                                // Player lists are flattened into one string per side. For each
                                // member it writes a Player label with the name, then any
                                // non-empty CartNumber, MobileNo, Notes or Email entries, all
                                // joined with ' , '.
                                var changeLogs = "";
                                List<string> changeLogList = new List<string>();
                                // Text shown in place of the name when a member has neither a
                                // non-empty first name nor a non-empty last name.
                                string defaultValue = "Anonymous";
                                // Player number. It rises only for members whose ID is present and
                                // non-empty, so a member without an ID repeats the previous
                                // number, and a first member without one is labelled Player 0.
                                int i = 0;
                                // Each array element is cast to JObject, so the value must be an
                                // array of objects; an element of any other kind throws an invalid
                                // cast.
                                foreach (JObject group in sourceProperty.Value)
                                {
                                    var name = "";
                                    foreach (var member in group)
                                    {
                                        // Empty values are ignored both for counting players and
                                        // for building names.
                                        if (!string.IsNullOrEmpty(member.Value.ToString()))
                                        {
                                            if (member.Key == "ID")
                                            {
                                                i++;
                                            }
                                            if (member.Key == "FirstName")
                                            {
                                                // The name is built in property order: FirstName is
                                                // appended as is, and LastName is appended after a
                                                // space. A member with only a last name therefore
                                                // gets a name that starts with a space.
                                                name = name + member.Value.ToString();
                                            }
                                            else if (member.Key == "LastName")
                                            {
                                                name = name + " " + member.Value.ToString();
                                            }
                                        }
                                    }
                                    // For example, a first member with an ID, no names and
                                    // CartNumber 3 adds 'Player 1 - Name : Anonymous' and then
                                    // 'CartNumber : 3'.
                                    if (!string.IsNullOrEmpty(name))
                                    {
                                        changeLogList.Add("Player " + i + " - Name : " + name);
                                    }
                                    else
                                    {
                                        changeLogList.Add("Player " + i + " - Name : " + defaultValue);
                                    }
                                    // A second pass over the same member adds only the cart and
                                    // contact fields, so they always follow that member's name
                                    // entry whatever order the properties arrive in.
                                    foreach (var groupMember in group)
                                    {
                                        if (!string.IsNullOrEmpty(groupMember.Value.ToString()))
                                        {

                                            // Only these four keys are shown; other member fields,
                                            // including ID and the names already used, are left
                                            // out.
                                            if (groupMember.Key == "CartNumber" || groupMember.Key == "MobileNo" || groupMember.Key == "Notes" || groupMember.Key == "Email")
                                            {

                                                changeLogList.Add(groupMember.Key + " : " + groupMember.Value);
                                            }
                                        }
                                    }

                                    // The list is not cleared between members, so joining after
                                    // each one leaves the string holding every member so far.
                                    // After the loop it covers the whole array, and it stays empty
                                    // when the array is empty.
                                    changeLogs = string.Join(" , ", changeLogList);
                                }
                                // The after snapshot is rendered with the same steps, using its
                                // own list and its own counter, so player numbering starts again
                                // for the new side.
                                var changeLogs1 = new List<string>();
                                var changeLogData = "";
                                int j = 0;
                                // The same cast applies here, so the new value must also be an
                                // array of objects.
                                foreach (JObject group in targetProp.Value)
                                {
                                    var name = "";
                                    foreach (var member in group)
                                    {
                                        if (!string.IsNullOrEmpty(member.Value.ToString()))
                                        {
                                            if (member.Key == "ID")
                                            {
                                                j++;
                                            }
                                            if (member.Key == "FirstName")
                                            {
                                                name = name + member.Value.ToString();
                                            }
                                            else if (member.Key == "LastName")
                                            {
                                                name = name + " " + member.Value.ToString();
                                            }
                                        }
                                    }
                                    if (!string.IsNullOrEmpty(name))
                                    {
                                        changeLogs1.Add("Player " + j + " - Name : " + name);
                                    }
                                    else
                                    {
                                        changeLogs1.Add("Player " + j + " - Name : " + defaultValue);
                                    }
                                    foreach (var groupMember in group)
                                    {
                                        if (!string.IsNullOrEmpty(groupMember.Value.ToString()))
                                        {

                                            if (groupMember.Key == "CartNumber" || groupMember.Key == "MobileNo" || groupMember.Key == "Notes" || groupMember.Key == "Email")
                                            {

                                                changeLogs1.Add(groupMember.Key + " : " + groupMember.Value);
                                            }
                                        }
                                    }

                                    changeLogData = string.Join(" , ", changeLogs1);
                                }
                                // Replaces the default row with one holding both flattened player
                                // lists.
                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = changeLogs,
                                    NewValue = changeLogData
                                };


                            }
                            else if (sourceProperty.Key == "TeeBookingSlot")
                            {
                                // Slots are rendered as every non-empty property except ID, across
                                // all slot objects, joined with ' , ' into one string per side
                                // with no marker between slots.
                                var changeLogs = "";
                                List<string> changeLogList = new List<string>();
                                // Each element is cast to JObject, so the slot value must be an
                                // array of objects.
                                foreach (var groups in sourceProperty.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()) && group.Key != "ID")
                                        {
                                            // Start and end times are reparsed and shown on a
                                            // 12-hour clock with a leading zero, seconds and AM or
                                            // PM. Other slot fields use their raw JSON text.
                                            if (group.Key == "StartTime" || group.Key == "EndTime")
                                                changeLogList.Add(group.Key + " : " + Convert.ToDateTime(group.Value).ToString("hh:mm:ss tt"));
                                            else
                                            {
                                                changeLogList.Add(group.Key + " : " + group.Value);
                                            }
                                        }
                                    }

                                    // Joined from the list that keeps growing across slots, so the
                                    // final string covers every slot.
                                    changeLogs = string.Join(" , ", changeLogList);
                                }
                                var changeLogs1 = new List<string>();
                                var changeLogData = "";

                                // Same rendering for the after snapshot, into its own list.
                                foreach (var groups in targetProp.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()) && group.Key != "ID")
                                        {
                                            if (group.Key == "StartTime" || group.Key == "EndTime")
                                                changeLogs1.Add(group.Key + " : " + Convert.ToDateTime(group.Value).ToString("hh:mm:ss tt"));
                                            else
                                            {
                                                changeLogs1.Add(group.Key + " : " + group.Value);
                                            }
                                        }
                                    }

                                    changeLogData = string.Join(" , ", changeLogs1);
                                }
                                // Replaces the default row with the two rendered slot strings.
                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = changeLogs,
                                    NewValue = changeLogData
                                };
                            }
                            else if (sourceProperty.Key == "CourseInfo")
                            {

                                // Course information is listed child by child using each child's
                                // JSON text. For an object the children are its properties, each
                                // shown as a quoted name, a colon and its value; for an array they
                                // are its elements.
                                var oldChangeLogs = "";

                                List<string> oldChangeLogList = new List<string>();

                                // Children are read only when the value's text is non-empty;
                                // otherwise the old side stays an empty string.
                                if (!string.IsNullOrEmpty(sourceProperty.Value.ToString()))
                                {
                                    foreach (var group in sourceProperty.Value)
                                    {
                                        oldChangeLogList.Add(group.ToString());
                                    }
                                    oldChangeLogs = string.Join(" , ", oldChangeLogList);
                                }

                                var newChangeLogs = "";
                                List<string> newChangeLogList = new List<string>();
                                // Same child-by-child rendering for the new value.
                                if (!string.IsNullOrEmpty(targetProp.Value.ToString()))
                                {
                                    foreach (var group in targetProp.Value)
                                    {
                                        newChangeLogList.Add(group.ToString());
                                    }
                                    newChangeLogs = string.Join(" , ", newChangeLogList);
                                }
                                // Replaces the default row with both rendered course strings.
                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = oldChangeLogs,
                                    NewValue = newChangeLogs
                                };
                            }
                            else if (sourceProperty.Key == "CancelledBy")
                            {
                                tempdata.ChangeType = sourceProperty.Key;
                                // The stored user ID is converted to an int and matched against
                                // ApplicationData.Instance.CourseUserList to show that user's full
                                // name. If the list is null or no user matches, the
                                // null-conditional operators leave the value null.
                                tempdata.OldValue = string.IsNullOrEmpty(sourceProperty.Value.ToString()) ? "" : ApplicationData.Instance.CourseUserList?.Where(w => w.ID == Convert.ToInt32(sourceProperty.Value)).FirstOrDefault()?.FullName;
                                // A value that cannot be converted to an int throws here, since
                                // Convert.ToInt32 is applied before the lookup.
                                tempdata.NewValue = string.IsNullOrEmpty(targetProp.Value.ToString()) ? "" : ApplicationData.Instance.CourseUserList?.Where(w => w.ID == Convert.ToInt32(targetProp.Value)).FirstOrDefault()?.FullName;
                            }
                            else if (sourceProperty.Key == "Order")
                            {

                                // Orders are rendered the same way as course information: the JSON
                                // text of each child, joined with ' , '.
                                var oldChangeLogs = "";

                                List<string> oldChangeLogList = new List<string>();

                                if (!string.IsNullOrEmpty(sourceProperty.Value.ToString()))
                                {
                                    foreach (var group in sourceProperty.Value)
                                    {
                                        oldChangeLogList.Add(group.ToString());
                                    }
                                    oldChangeLogs = string.Join(" , ", oldChangeLogList);
                                }

                                var newChangeLogs = "";
                                List<string> newChangeLogList = new List<string>();
                                // The new order is read only when its text is non-empty; otherwise
                                // the new side stays an empty string.
                                if (!string.IsNullOrEmpty(targetProp.Value.ToString()))
                                {
                                    foreach (var group in targetProp.Value)
                                    {
                                        newChangeLogList.Add(group.ToString());
                                    }
                                    newChangeLogs = string.Join(" , ", newChangeLogList);
                                }
                                // Replaces the default row with both rendered order strings.
                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = oldChangeLogs,
                                    NewValue = newChangeLogs
                                };
                            }
                            else if (sourceProperty.Key == "TeeBookingMemberOrderLine")
                            {
                                // Order lines, payment methods, transactions, wallet entries,
                                // order items, blocked slots, signed waivers and no-show revenue
                                // all share this rendering. Every non-empty property of every
                                // object in the array is written as key, colon and value, and
                                // everything is joined into one string per side with no marker
                                // between objects.
                                var changeLogs = "";
                                List<string> changeLogList = new List<string>();
                                foreach (var groups in sourceProperty.Value)
                                {
                                    // Each element is cast to JObject, so the array must hold only
                                    // objects; a nested array or object value is written as its
                                    // JSON text.
                                    foreach (var group in (JObject)groups)
                                    {
                                        // Empty values are left out, so a property that is blank
                                        // on one side does not appear in that side's text.
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogList.Add(group.Key + " : " + group.Value);
                                        }
                                    }
                                    // Joined from the cumulative list, so after the loop the
                                    // string covers every object in the array.
                                    changeLogs = string.Join(" , ", changeLogList);
                                }
                                var changeLogs1 = new List<string>();
                                var changeLogData = "";

                                // The after snapshot is rendered by the same loop into its own
                                // list.
                                foreach (var groups in targetProp.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogs1.Add(group.Key + " : " + group.Value);
                                        }
                                    }

                                    changeLogData = string.Join(" , ", changeLogs1);
                                }

                                // Replaces the default row with both flattened order-line strings.
                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = changeLogs,
                                    NewValue = changeLogData
                                };

                            }
                            else if (sourceProperty.Key == "TeeBookingPaymentMethod")
                            {
                                // Payment methods use the same flat key-and-value rendering as
                                // order lines.
                                var changeLogs = "";
                                List<string> changeLogList = new List<string>();
                                foreach (var groups in sourceProperty.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogList.Add(group.Key + " : " + group.Value);
                                        }
                                    }
                                    changeLogs = string.Join(" , ", changeLogList);
                                }
                                var changeLogs1 = new List<string>();
                                var changeLogData = "";

                                foreach (var groups in targetProp.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogs1.Add(group.Key + " : " + group.Value);
                                        }
                                    }

                                    changeLogData = string.Join(" , ", changeLogs1);
                                }

                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = changeLogs,
                                    NewValue = changeLogData
                                };
                            }
                            else if (sourceProperty.Key == "TeebookingTransaction")
                            {
                                // Transactions use the same flat key-and-value rendering; the key
                                // is matched exactly as written, so only this spelling selects the
                                // branch.
                                var changeLogs = "";
                                List<string> changeLogList = new List<string>();
                                foreach (var groups in sourceProperty.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogList.Add(group.Key + " : " + group.Value);
                                        }
                                    }
                                    changeLogs = string.Join(" , ", changeLogList);
                                }
                                var changeLogs1 = new List<string>();
                                var changeLogData = "";

                                foreach (var groups in targetProp.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogs1.Add(group.Key + " : " + group.Value);
                                        }
                                    }

                                    changeLogData = string.Join(" , ", changeLogs1);
                                }

                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = changeLogs,
                                    NewValue = changeLogData
                                };
                            }
                            else if (sourceProperty.Key == "TeeBookingWallet")
                            {
                                // Wallet entries use the same flat key-and-value rendering.
                                var changeLogs = "";
                                List<string> changeLogList = new List<string>();
                                foreach (var groups in sourceProperty.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogList.Add(group.Key + " : " + group.Value);
                                        }
                                    }
                                    changeLogs = string.Join(" , ", changeLogList);
                                }
                                var changeLogs1 = new List<string>();
                                var changeLogData = "";

                                foreach (var groups in targetProp.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogs1.Add(group.Key + " : " + group.Value);
                                        }
                                    }

                                    changeLogData = string.Join(" , ", changeLogs1);
                                }

                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = changeLogs,
                                    NewValue = changeLogData
                                };
                            }
                            else if (sourceProperty.Key == "TeeTimeOrderItem")
                            {
                                // Order items use the same flat key-and-value rendering.
                                var changeLogs = "";
                                List<string> changeLogList = new List<string>();
                                foreach (var groups in sourceProperty.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogList.Add(group.Key + " : " + group.Value);
                                        }
                                    }
                                    changeLogs = string.Join(" , ", changeLogList);
                                }
                                var changeLogs1 = new List<string>();
                                var changeLogData = "";

                                foreach (var groups in targetProp.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogs1.Add(group.Key + " : " + group.Value);
                                        }
                                    }

                                    changeLogData = string.Join(" , ", changeLogs1);
                                }

                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = changeLogs,
                                    NewValue = changeLogData
                                };
                            }
                            else if (sourceProperty.Key == "TeeBlockedSlot")
                            {
                                // Blocked slots use the plain flat rendering; unlike the slot
                                // branch above, they keep their ID and their raw time text.
                                var changeLogs = "";
                                List<string> changeLogList = new List<string>();
                                foreach (var groups in sourceProperty.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogList.Add(group.Key + " : " + group.Value);
                                        }
                                    }
                                    changeLogs = string.Join(" , ", changeLogList);
                                }
                                var changeLogs1 = new List<string>();
                                var changeLogData = "";

                                foreach (var groups in targetProp.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogs1.Add(group.Key + " : " + group.Value);
                                        }
                                    }

                                    changeLogData = string.Join(" , ", changeLogs1);
                                }

                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = changeLogs,
                                    NewValue = changeLogData
                                };
                            }
                            else if (sourceProperty.Key == "SignedCartWaivers")
                            {
                                // Signed waivers use the same flat key-and-value rendering.
                                var changeLogs = "";
                                List<string> changeLogList = new List<string>();
                                foreach (var groups in sourceProperty.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogList.Add(group.Key + " : " + group.Value);
                                        }
                                    }
                                    changeLogs = string.Join(" , ", changeLogList);
                                }
                                var changeLogs1 = new List<string>();
                                var changeLogData = "";

                                foreach (var groups in targetProp.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogs1.Add(group.Key + " : " + group.Value);
                                        }
                                    }

                                    changeLogData = string.Join(" , ", changeLogs1);
                                }

                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = changeLogs,
                                    NewValue = changeLogData
                                };
                            }
                            else if (sourceProperty.Key == "NoShowRevenue")
                            {
                                // No-show revenue uses the same flat key-and-value rendering, so
                                // amounts appear as raw JSON numbers without currency formatting.
                                var changeLogs = "";
                                List<string> changeLogList = new List<string>();
                                foreach (var groups in sourceProperty.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogList.Add(group.Key + " : " + group.Value);
                                        }
                                    }
                                    changeLogs = string.Join(" , ", changeLogList);
                                }
                                var changeLogs1 = new List<string>();
                                var changeLogData = "";

                                foreach (var groups in targetProp.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            changeLogs1.Add(group.Key + " : " + group.Value);
                                        }
                                    }

                                    changeLogData = string.Join(" , ", changeLogs1);
                                }

                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = changeLogs,
                                    NewValue = changeLogData
                                };
                            }
                            else if (sourceProperty.Key == "TeeBookingRepetitionRule")
                            {
                                // Repetition rules use the flat rendering too, except that
                                // DaysOfWeek is turned from digit codes into day names.
                                var changeLogs = "";
                                List<string> changeLogList = new List<string>();
                                foreach (var groups in sourceProperty.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            if (group.Key == "DaysOfWeek")
                                            {
                                                // DaysOfWeek is read character by character, so each
                                                // code must be a single digit. For example, '1,3,5'
                                                // becomes 'Mon , Wed , Fri'.
                                                string value = group.Value.ToString();

                                                char[] delimiters = value.ToCharArray();

                                                List<string> daysOfWeek = new List<string>();

                                                foreach (var word in delimiters)
                                                {
                                                    // Commas only separate the codes and are dropped.
                                                    if (word == ',')
                                                    {
                                                        continue;
                                                    }
                                                    // Digits map in order, from 1 for Mon through 7 for
                                                    // Sun.
                                                    if (word == '1')
                                                    {
                                                        value = "Mon";
                                                    }
                                                    else if (word == '2')
                                                    {
                                                        value = "Tue";
                                                    }
                                                    else if (word == '3')
                                                    {
                                                        value = "Wed";
                                                    }
                                                    else if (word == '4')
                                                    {
                                                        value = "Thu";
                                                    }
                                                    else if (word == '5')
                                                    {
                                                        value = "Fri";
                                                    }
                                                    else if (word == '6')
                                                    {
                                                        value = "Sat";
                                                    }
                                                    else if (word == '7')
                                                    {
                                                        value = "Sun";
                                                    }

                                                    daysOfWeek.Add(value);
                                                }
                                                var daysofweeks = string.Join(" , ", daysOfWeek);
                                                // The translated day names replace the raw code
                                                // string in the rule's text.
                                                changeLogList.Add(group.Key + " : " + daysofweeks);
                                            }
                                            else
                                            {
                                                changeLogList.Add(group.Key + " : " + group.Value);
                                            }

                                        }
                                    }
                                    changeLogs = string.Join(" , ", changeLogList);
                                }
                                var changeLogs1 = new List<string>();
                                var changeLogData = "";

                                // The after snapshot's rule goes through the same day-name
                                // translation into its own list.
                                foreach (var groups in targetProp.Value)
                                {
                                    foreach (var group in (JObject)groups)
                                    {
                                        if (!string.IsNullOrEmpty(group.Value.ToString()))
                                        {
                                            if (group.Key == "DaysOfWeek")
                                            {
                                                string value = group.Value.ToString();

                                                char[] delimiters = value.ToCharArray();

                                                List<string> daysOfWeek = new List<string>();

                                                foreach (var word in delimiters)
                                                {
                                                    if (word == ',')
                                                    {
                                                        continue;
                                                    }
                                                    if (word == '1')
                                                    {
                                                        value = "Mon";
                                                    }
                                                    else if (word == '2')
                                                    {
                                                        value = "Tue";
                                                    }
                                                    else if (word == '3')
                                                    {
                                                        value = "Wed";
                                                    }
                                                    else if (word == '4')
                                                    {
                                                        value = "Thu";
                                                    }
                                                    else if (word == '5')
                                                    {
                                                        value = "Fri";
                                                    }
                                                    else if (word == '6')
                                                    {
                                                        value = "Sat";
                                                    }
                                                    else if (word == '7')
                                                    {
                                                        value = "Sun";
                                                    }

                                                    daysOfWeek.Add(value);
                                                }
                                                var daysofweeks = string.Join(" , ", daysOfWeek);
                                                changeLogs1.Add(group.Key + " : " + daysofweeks);
                                        }
                                            else
                                            {
                                                changeLogs1.Add(group.Key + " : " + group.Value);
                                            }
                                        }
                                    }

                                    changeLogData = string.Join(" , ", changeLogs1);
                                }

                                // Replaces the default row with both rendered rule strings.
                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = changeLogs,
                                    NewValue = changeLogData
                                };
                            }
                            else
                            {
                                // Any other key is shown as the token's own text: plain numbers,
                                // strings and booleans as their value, and an object or array as
                                // its JSON.
                                tempdata = new ChangeLogDetails
                                {
                                    ChangeType = sourceProperty.Key,
                                    OldValue = Convert.ToString(sourceProperty.Value),
                                    NewValue = Convert.ToString(targetProp.Value)
                                };
                            }
                            // Each row that passed the comparison is added here, one per differing
                            // key.
                            changeLogDetails.Add(tempdata);

                        }
                    }

                    // When the before snapshot has no properties, the comparison loop found
                    // nothing, so every property of the after snapshot is listed as new instead.
                    if (!sourceData.Properties().Any())
                    {
                        foreach (var propt in changedJson)
                        {
                            // The modifydate key is skipped in any letter case, and
                            // IsMeaningfulValue drops nulls, empty strings, empty arrays and
                            // objects, and zero numbers, so only properties carrying a value are
                            // shown.
                            if ((propt.Key.ToLower() != "modifydate" && IsMeaningfulValue(propt.Value)))
                            {
                                // OldValue is null rather than empty here, and NewValue is the raw
                                // JSON text, without the formatting applied in the comparison
                                // loop.
                                var tempdata = new ChangeLogDetails
                                {
                                    ChangeType = propt.Key,
                                    OldValue = null,
                                    NewValue = Convert.ToString(propt.Value)
                                };
                                changeLogDetails.Add(tempdata);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether a value from the after snapshot is worth listing when there is no before
        /// snapshot. Null and JSON null are not. Strings count when non-empty, arrays when they
        /// have elements, objects when they have properties, and numbers when they are not zero, so
        /// 0 and 0.0 are dropped while 0.5 is kept.
        /// </summary>
        private bool IsMeaningfulValue(JToken value)
        {
            if (value == null || value.Type == JTokenType.Null)
                return false;

            if (value.Type == JTokenType.String)
                return !string.IsNullOrEmpty(value.ToString());

            if (value.Type == JTokenType.Array)
                return value.Any();

            if (value.Type == JTokenType.Object)
                return value.HasValues;

            // Integers and floats are both compared as decimal, so 0 and 0.00 are treated alike as
            // zero.
            if (value.Type == JTokenType.Integer || value.Type == JTokenType.Float)
                return value.ToObject<decimal>() != 0;

            // Every other kind of token counts, including booleans and dates, so a value of false
            // is still listed.
            return true;
        }
        #endregion
    }
}
