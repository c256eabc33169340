/*
 * Manages a golf event's golfer fee-type rows: it resizes the v2 fee-type collection to an entered
 * count, checks and submits the rows to the server, and loads saved golfer details. OnSubmit_v2
 * grows or shrinks GolfleagueFeeTypesList_v2 to TypeOfGolfers_v2. When it removes rows, it lowers
 * GolfLeagueGolfer's TotalLeagueFee and GolfersPerWeek_v2 to match. OnSaveGolfler and
 * OnSaveGolfler_V2 each check one collection, but both send the first and v2 rows together through
 * POSDataAccess.AddEditGolfLeagueGolfersDetail and then replace GolfLeagueGolfer with the server's
 * record. LoadGolfLeagueGolfersDetails fetches details for Eventobj.ID and fills the first
 * fee-type list, TypeOfGolfers and the save/edit visibility.
 */
using POSApp.Common;
using POSApp.Data.DataModels.EventManager;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
using POSApp.Data.Repository;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;

namespace POSApp.ViewModels.EventManager
{

    public partial class GolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Makes the v2 fee-type list hold exactly TypeOfGolfers_v2 rows, a count from 1 to 10.
        /// Existing rows keep their values, and rows are only added or removed at the end.
        /// </summary>
        void OnSubmit_v2()
        {
            // A null or zero count is rejected. The count is reset to the current row count, or to
            // 0 with no rows, so the field shows the list's real size again.
            if (TypeOfGolfers_v2 == null || TypeOfGolfers_v2 == 0)
            {
                MessageBox.Show("Please enter 'Number of Fee Types'");
                if (GolfleagueFeeTypesList_v2 != null && GolfleagueFeeTypesList_v2.Count > 0)
                    TypeOfGolfers_v2 = GolfleagueFeeTypesList_v2.Count;
                else TypeOfGolfers_v2 = 0;
                return;
            }
            else if (TypeOfGolfers_v2 > 10)
            {
                MessageBox.Show("Number of Fee Types should not exceed to 10");
                if (GolfleagueFeeTypesList_v2 != null && GolfleagueFeeTypesList_v2.Count > 0)
                    TypeOfGolfers_v2 = GolfleagueFeeTypesList_v2.Count;
                else TypeOfGolfers_v2 = 0;
                return;
            }
            // With no rows yet, a fresh collection is filled with blank rows numbered 1 to N. At
            // this point the count is already known to be between 1 and 10.
            if (GolfleagueFeeTypesList_v2 == null || GolfleagueFeeTypesList_v2.Count == 0)
            {
                GolfleagueFeeTypesList_v2 = new ObservableCollection<GolfleagueFeeType>();
                if (TypeOfGolfers_v2 > 0)
                {
                    for (int i = 1; i <= TypeOfGolfers_v2; i++)
                    {
                        GolfleagueFeeTypesList_v2.Add(new GolfleagueFeeType
                        {
                            SeqNo = i,
                            Title = null,
                            TotalGolfers = null,
                            PricePerGolfer = null,
                            IncludeCart = false,
                            TotalCarts = null,
                            PricePerCart = null,
                            GratuityAmountGolfer = false,
                        });
                    }
                }
            }
            else if (GolfleagueFeeTypesList_v2.Count > 0)
            {
                // To grow the list, blank rows are appended with SeqNo following on from the
                // existing rows. For example, 3 rows and a count of 5 adds SeqNo 4 and 5.
                if (TypeOfGolfers_v2 > GolfleagueFeeTypesList_v2.Count)
                {
                    for (int i = GolfleagueFeeTypesList_v2.Count + 1; i <= TypeOfGolfers_v2; i++)
                    {
                        GolfleagueFeeTypesList_v2.Add(new GolfleagueFeeType { SeqNo = i, Title = null, TotalGolfers = null, PricePerGolfer = null, IncludeCart = false, TotalCarts = null, PricePerCart = null, GratuityAmountGolfer = false });
                    }
                }

                // To shrink the list, rows are removed from the last index down to index
                // TypeOfGolfers_v2, so the first N rows survive. For example, 5 rows and a count
                // of 2 removes indices 4, 3 and 2.
                if (TypeOfGolfers_v2 < GolfleagueFeeTypesList_v2.Count)
                {
                    decimal? NumberOfGolfReductionOfWeeks = 0, TotalLeagueFeesReductionOfWeeks = 0;
                    // The loop walks downward, so removing a row never shifts the indices it has
                    // still to visit.
                    for (int i = GolfleagueFeeTypesList_v2.Count - 1; i >= TypeOfGolfers_v2; i--)
                    {
                        NumberOfGolfReductionOfWeeks = 0;
                        TotalLeagueFeesReductionOfWeeks = 0;
                        var obj = GolfleagueFeeTypesList_v2[i];
                        if (obj.PricePerGolfer != null)
                        {
                            // The reduction is NumberOfWeeks * DaysPerWeek * PricePerGolfer, e.g.
                            // 10 weeks * 2 days * 25 = 500 per golfer; a null PricePerGolfer
                            // leaves it at 0 for this row.
                            var weeks = GolfLeagueGolfer.NumberOfWeeks * GolfLeagueGolfer.DaysPerWeek;
                            NumberOfGolfReductionOfWeeks = weeks * obj.PricePerGolfer;
                        }
                        if (obj.TotalGolfers != null)
                        {
                            // Multiplying the per-golfer amount by the row's golfer count gives
                            // the fee to take off, e.g. 500 * 4 = 2000; a null TotalGolfers leaves
                            // it at 0 for this row.
                            var weeks = NumberOfGolfReductionOfWeeks;
                            var totalGolfers = (decimal)obj.TotalGolfers;
                            TotalLeagueFeesReductionOfWeeks = weeks * totalGolfers;
                        }
                        // This runs for every removed row, including rows with no price or golfer
                        // count; both accumulators are reset to 0 for each row, so a row with
                        // nothing filled in subtracts nothing.
                        GolfLeagueGolfer.TotalLeagueFee = GolfLeagueGolfer.TotalLeagueFee - TotalLeagueFeesReductionOfWeeks;

                        // Golfers per week drops by the removed row's golfer count, for example 12
                        // - 4 = 8. A row with no golfer count leaves it unchanged.
                        if (obj.TotalGolfers != null)
                            GolfLeagueGolfer.GolfersPerWeek_v2 = GolfLeagueGolfer.GolfersPerWeek_v2 - obj.TotalGolfers;
                        GolfleagueFeeTypesList_v2.Remove(obj);
                    }
                }
            }
        }
        /// <summary>
        /// Checks the first fee-type list and submits all fee types for the event. IsSaveEnable
        /// stays false while the checks and the request run, and each return path shown sets it
        /// back to true.
        /// </summary>
        void OnSaveGolfler()
        {
            IsSaveEnable = false;
            // A missing or zero count stops the save and resets the count to the existing row
            // count, in the same way as OnSubmit_v2.
            if (TypeOfGolfers == null || TypeOfGolfers == 0)
            {
                MessageBox.Show("Please enter 'Number of Fee Types'");
                if (GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0)
                    TypeOfGolfers = GolfleagueFeeTypesList.Count;
                else TypeOfGolfers = 0;
                IsSaveEnable = true;
                return;
            }
            // If there is no first-list collection, nothing is sent and only the save button is
            // re-enabled.
            if (GolfleagueFeeTypesList != null)
            {
                // The first invalid row stops the save with a message. Rows are checked in order
                // for a title, a non-zero golfer count and a price. A price of 0 passes; only a
                // null price is rejected.
                foreach (var obj in GolfleagueFeeTypesList)
                {
                    if (string.IsNullOrEmpty(obj.Title))
                    {
                        MessageBox.Show("Fee Type field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                    else if (obj.TotalGolfers == null || obj.TotalGolfers == 0)
                    {
                        MessageBox.Show("Number of golfers field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                    else if (obj.PricePerGolfer == null)
                    {
                        MessageBox.Show("Price per golfer field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                }

                // The request carries the first-list rows followed by the v2 rows. Each group
                // comes from the view's collection when it exists, otherwise from the rows stored
                // on GolfLeagueGolfer. Here the first collection is known to be non-null, so its
                // fallback branch does not run.
                List<GolfleagueFeeType> listfeetype = new List<GolfleagueFeeType>();
                if (GolfleagueFeeTypesList != null)
                    listfeetype.AddRange(GolfleagueFeeTypesList);
                else if (GolfLeagueGolfer != null && GolfLeagueGolfer.GolfleagueFeeTypes != null)
                    listfeetype.AddRange(GolfLeagueGolfer.GolfleagueFeeTypes);

                if (GolfleagueFeeTypesList_v2 != null)
                    listfeetype.AddRange(GolfleagueFeeTypesList_v2);
                else if (GolfLeagueGolfer != null && GolfLeagueGolfer.GolfleagueFeeTypes_V2 != null)
                    listfeetype.AddRange(GolfLeagueGolfer.GolfleagueFeeTypes_V2);

                // The anonymous object holds the event id, the golfer remarks (null when
                // GolfLeagueGolfer is null) and the combined fee-type list, in the shape the
                // data-access call sends.
                var objGolferdetail = new
                {
                    BanquetEventId = Eventobj.ID,
                    Remarks = GolfLeagueGolfer?.Remarks,
                    List_GolfLeague_GolfersFeeType = listfeetype
                };

                IsBusy = true;
                // The callback handles three outcomes: 401 logs the user out, 200 is parsed, and
                // any other status shows a generic error.
                POSDataAccess.AddEditGolfLeagueGolfersDetail(objGolferdetail, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsSaveEnable = true;
                        return;
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            // Handling of a successful response goes through the application
                            // dispatcher, so the bound properties change on the UI thread.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Newtonsoft.Json.Linq.JObject jResult = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                                // Status and Message are read from the raw JSON before full
                                // deserialization. The message is shown for 2000 ms whatever the
                                // status, but only a status of 1 replaces the golfer data.
                                var status = long.Parse(jResult.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                                var Message = jResult.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();
                                POSApp.Common.AlertManager.ShowAlert(Message, null, 2000);
                                if (status == 1)
                                {
                                    var resultBody = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfLeagueGolfersDetailResponseBody>(xx.Content);
                                    GolfLeagueGolfer = resultBody.Record.GolfLeagueGolfersDetail;
                                    // GolfersPerWeek is recomputed from the returned first-list
                                    // rows. Enumerable.Sum over nullable values skips null golfer
                                    // counts.
                                    GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfleagueFeeTypes.Sum(x => x.TotalGolfers);

                                    // Listeners receive the saved detail record as the first
                                    // argument, with null as the second.
                                    if (AfterEditGolferDetails != null)
                                        AfterEditGolferDetails(resultBody.Record.GolfLeagueGolfersDetail, null);
                                }
                                IsSaveEnable = true;
                                IsBusy = false;
                            }), null);
                        }
                        else
                        {
                            // Any status other than 200 or 401 ends here, with the save button and
                            // busy flag restored.
                            MessageBox.Show("Something went wrong");
                            IsSaveEnable = true;
                            IsBusy = false;
                        }
                    }
                });
            }
            else
            {
                IsSaveEnable = true;
            }
        }

        /// <summary>
        /// Follows the same save flow as OnSaveGolfler, but checks the v2 rows. Each v2 row also
        /// needs a rack rate or class rate selection, which is turned into RackRateId or
        /// ClassRuleId before sending.
        /// </summary>
        void OnSaveGolfler_V2()
        {
            IsSaveEnable = false;
            // The count is checked in the same way as in OnSaveGolfler, but against the v2 count
            // and list.
            if (TypeOfGolfers_v2 == null || TypeOfGolfers_v2 == 0)
            {
                MessageBox.Show("Please enter 'Number of Fee Types'");
                if (GolfleagueFeeTypesList_v2 != null && GolfleagueFeeTypesList_v2.Count > 0)
                    TypeOfGolfers_v2 = GolfleagueFeeTypesList_v2.Count;
                else TypeOfGolfers_v2 = 0;
                IsSaveEnable = true;
                return;
            }
            if (GolfleagueFeeTypesList_v2 != null)
            {
                foreach (var obj in GolfleagueFeeTypesList_v2)
                {
                    if (string.IsNullOrEmpty(obj.Title))
                    {
                        MessageBox.Show("Fee Type field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                    else if (obj.TotalGolfers == null || obj.TotalGolfers == 0)
                    {
                        MessageBox.Show("Number of golfers field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                    else if (obj.PricePerGolfer == null)
                    {
                        MessageBox.Show("Price per golfer field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                    // Find the rack rate id and set it
                    if (obj.SelectedRackLeagueRates == null && obj.SelectedClassRateItem == null)
                    {
                        MessageBox.Show("Rack Rate or Class Rate selection in required!");
                        IsSaveEnable = true;
                        return;
                    }
                    // When both a rack rate and a class rate are selected, the rack rate wins. An
                    // ID of 0 only clears RackRateId. A real ID sets RackRateId, copies the rate's
                    // cart flag into IncludeCart (a null flag gives false) and clears ClassRuleId,
                    // so at most one id is sent.
                    if (obj.SelectedRackLeagueRates != null)
                    {
                        if (obj.SelectedRackLeagueRates.ID == 0)
                        {
                            obj.RackRateId = null;
                        }
                        else
                        {
                            obj.RackRateId = obj.SelectedRackLeagueRates.ID;
                            obj.PricePerGolfer = obj.PricePerGolfer;
                            if (obj.SelectedRackLeagueRates.IsCart == true)
                                obj.IncludeCart = true;
                            else
                                obj.IncludeCart = false;
                            obj.ClassRuleId = null;
                        }
                    }
                    else if (obj.SelectedClassRateItem != null)
                    {
                        if (obj.SelectedClassRateItem.ID == 0)
                        {
                            obj.ClassRuleId = null;
                        }
                        else
                        {
                            obj.ClassRuleId = obj.SelectedClassRateItem.ID;
                            obj.PricePerGolfer = obj.PricePerGolfer;
                            if (obj.SelectedClassRateItem.IsCart == true)
                                obj.IncludeCart = true;
                            else
                                obj.IncludeCart = false;
                            obj.RackRateId = null;
                        }
                    }
                    else
                    {
                        obj.RackRateId = null;
                        obj.ClassRuleId = null;
                    }
                }

                // Built the same way as in OnSaveGolfler. Here the first collection may be null,
                // and then the first-list rows stored on GolfLeagueGolfer are sent, so those rows
                // are still included.
                List<GolfleagueFeeType> listfeetype = new List<GolfleagueFeeType>();
                if (GolfleagueFeeTypesList != null)
                    listfeetype.AddRange(GolfleagueFeeTypesList);
                else if (GolfLeagueGolfer != null && GolfLeagueGolfer.GolfleagueFeeTypes != null)
                    listfeetype.AddRange(GolfLeagueGolfer.GolfleagueFeeTypes);

                if (GolfleagueFeeTypesList_v2 != null)
                    listfeetype.AddRange(GolfleagueFeeTypesList_v2);
                else if (GolfLeagueGolfer != null && GolfLeagueGolfer.GolfleagueFeeTypes_V2 != null)
                    listfeetype.AddRange(GolfLeagueGolfer.GolfleagueFeeTypes_V2);

                var objGolferdetail = new
                {
                    BanquetEventId = Eventobj.ID,
                    Remarks = GolfLeagueGolfer?.Remarks,
                    List_GolfLeague_GolfersFeeType = listfeetype
                };

                IsBusy = true;
                POSDataAccess.AddEditGolfLeagueGolfersDetail(objGolferdetail, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsSaveEnable = true;
                        return;
                    }
                    else
                    {
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Newtonsoft.Json.Linq.JObject jResult = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                                var status = long.Parse(jResult.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                                var Message = jResult.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();
                                POSApp.Common.AlertManager.ShowAlert(Message, null, 2000);
                                if (status == 1)
                                {
                                    var resultBody = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfLeagueGolfersDetailResponseBody>(xx.Content);
                                    GolfLeagueGolfer = resultBody.Record.GolfLeagueGolfersDetail;
                                    // After a successful save, GolfersPerWeek_v2 is recomputed
                                    // from the returned v2 rows, skipping null golfer counts.
                                    GolfLeagueGolfer.GolfersPerWeek_v2 = GolfLeagueGolfer.GolfleagueFeeTypes_V2.Sum(x => x.TotalGolfers);

                                    if (AfterEditGolferDetails != null)
                                        AfterEditGolferDetails(resultBody.Record.GolfLeagueGolfersDetail, null);
                                }
                                IsSaveEnable = true;
                                IsBusy = false;
                            }), null);
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                            IsSaveEnable = true;
                            IsBusy = false;
                        }
                    }
                });
            }
            else
            {
                IsSaveEnable = true;
            }
        }
        /// <summary>
        /// Loads saved golfer details for the event. GolfLeagueGolfer is first replaced with an
        /// empty object, so bindings see empty data until the response arrives or if the request
        /// fails.
        /// </summary>
        void LoadGolfLeagueGolfersDetails()
        {
            GolfLeagueGolfer = new GolferDetailRootObject();
            POSDataAccess.GetGolfLeagueGolfersDetail(Eventobj.ID, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var resultBody = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfLeagueGolfersDetailResponseBody>(xx.Content);
                            // A null Record means nothing is saved yet for the event, so the Save
                            // action is shown and Edit is hidden.
                            if (resultBody.Record == null)
                            {
                                IsSaveVisible = Visibility.Visible;
                                IsEditVisible = Visibility.Collapsed;
                                Newtonsoft.Json.Linq.JObject jResult = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                                var status = long.Parse(jResult.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                                var Message = jResult.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();
                            }
                            else
                            {
                                GolfLeagueGolfer = resultBody.Record.GolfLeagueGolfersDetail;
                                // The new collection copies the references to the returned rows.
                                // The renumbering below therefore also changes the rows held by
                                // GolfLeagueGolfer.GolfleagueFeeTypes.
                                GolfleagueFeeTypesList = new ObservableCollection<GolfleagueFeeType>(GolfLeagueGolfer.GolfleagueFeeTypes);

                                var counter = 1;
                                // SeqNo is renumbered 1..n in list order, whatever numbers the
                                // server returned.
                                foreach (var obj in GolfleagueFeeTypesList)
                                {
                                    obj.SeqNo = counter;

                                    counter++;
                                }
                                // Only the first fee-type list, its golfer total and its count are
                                // filled here. The v2 collection and TypeOfGolfers_v2 are left as
                                // they were.
                                GolfLeagueGolfer.GolfersPerWeek = GolfleagueFeeTypesList.Sum(x => x.TotalGolfers);
                                TypeOfGolfers = GolfleagueFeeTypesList.Count();
                                IsEditVisible = Visibility.Visible;
                                IsSaveVisible = Visibility.Collapsed;
                            }
                        }), null);
                    }
                    else
                    {
                        // The visibility flags are left unchanged on this path.
                        MessageBox.Show("Something went wrong");
                    }
                }
            });
        }
    }
}
