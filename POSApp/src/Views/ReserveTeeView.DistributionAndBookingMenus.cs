/*
 * Code-behind handlers for the tee reservation view, covering five areas: the distribution engine
 * sheet grid, price plan pickers, shotgun bookings, hole-group block menus, and copy, cut and
 * paste of bookings for a club. Selecting cells in the channel grid fills two parallel collections
 * on the view model. The override-rate handlers then read those collections to find one matching
 * rule and open the rate override dialog, reloading the sheet when a rate is saved. Copy and cut
 * build TeeBookingClone requests and hand them to the view model to hold. Paste reads the first
 * held clone from ApplicationData to choose between a same-course paste and a paste to another
 * course. Most handlers only translate a menu Tag, header or selected slot into a call on the
 * shared viewModel field.
 */
using MenuItem = System.Windows.Controls.MenuItem;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Settings;
using POSApp.Models;
using POSApp.Notations;
using POSApp.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.ScheduleView;
using Xceed.Wpf.Toolkit;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace POSApp.Views
{
    public partial class ReserveTeeView : UserControl
    {
        #region distribution Engine Sheet

        /// <summary>
        /// Opens the existing override rule behind the selected sheet cells. Rack-rate overrides
        /// are checked first, then class-rule overrides. Each list opens its edit dialog only when
        /// exactly one rule matches, so when both lists match, two dialogs open one after the
        /// other.
        /// </summary>
        private void OverrideFeeDetailsRadMenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            var currentdata = viewModel.SelectedDistributionEngineSheetCell;
            // Several cells pointing at the same rule yield one entry after the Where below,
            // because the filter runs over the rule list, not over the cells.
            List<long?> getFeeDetailsRackRateList = currentdata.Select(a => a.OverrideRuleId).ToList();
            List<POSApp.Data.DataModels.Settings.ReservationRateOverrideRules> overrideRuleList = viewModel.ChannelRackRateOverrideRules.Where(a => getFeeDetailsRackRateList.Contains(a.ID)).ToList();
            // Zero or several distinct rules means no dialog. For example, two selected cells
            // carrying rule IDs 5 and 7 give Count 2, so nothing opens.
            if (overrideRuleList != null && overrideRuleList.Count == 1)
            {
                POSApp.Data.DataModels.Settings.ReservationRateOverrideRules overrideRule = overrideRuleList.FirstOrDefault();

                POSApp.DialogWindows.Settings.AddEditReservationRateOverrideRulesView view = new POSApp.DialogWindows.Settings.AddEditReservationRateOverrideRulesView(overrideRule, EventAggregator, true)
                {
                    Owner = Application.Current.MainWindow
                };
                // ShowDialog blocks until the window closes, so IsRateSaved read next reflects
                // what the user did in it.
                view.ShowDialog();
                if (view.viewModel.IsRateSaved)
                {
                    // Reloading the sheet makes the grid show the changed rate.
                    viewModel.OnLoadDistributionEngin();
                }
            }

            List<POSApp.Data.DataModels.Settings.ReservationRateOverrideRules> classRuleList = viewModel.ChannelClassRuleOverrideRules.Where(a => getFeeDetailsRackRateList.Contains(a.ID)).ToList();
            if (classRuleList != null && classRuleList.Count == 1)
            {
                POSApp.Data.DataModels.Settings.ReservationRateOverrideRules overrideRule = classRuleList.FirstOrDefault();

                POSApp.DialogWindows.Settings.AddEditReservationRateOverrideRulesView view = new POSApp.DialogWindows.Settings.AddEditReservationRateOverrideRulesView(overrideRule, EventAggregator, true)
                {
                    Owner = Application.Current.MainWindow
                };
                view.ShowDialog();
                if (view.viewModel.IsRateSaved)
                {
                    viewModel.OnLoadDistributionEngin();
                }
            }


        }

        /// <summary>
        /// Rebuilds the selection list from the grid's full SelectedCells on every change rather
        /// than applying the added and removed deltas, so the list always mirrors the grid's
        /// current selection.
        /// </summary>
        private void ChannelViewDataGrid_SelectedCellsChanged(object sender, GridViewSelectedCellsChangedEventArgs e)
        {
            this.SelectedChannelViewCells = new List<GridViewCellInfo>();

            var addedCells = e.AddedCells;

            IList<GridViewCellInfo> s = ChannelViewDataGrid.SelectedCells;

            if (s != null)
            {
                this.SelectedChannelViewCells.AddRange(s.Select(a => a));
            }

            if (SelectedChannelViewCells != null)
            {
                this.DistributionGetSelectedCells(SelectedChannelViewCells);
            }
        }

        /// <summary>
        /// Maps each selected grid cell back to its sheet object. The cell's column display index
        /// is used directly as an index into the row's element list, so the on-screen column order
        /// must match the data order; reordering columns would pick a different element. The row is
        /// found by a substring match of its start-time text (column 1) against element 1's Name,
        /// and the first match wins. After the loop, both collections hold one entry per selected
        /// cell in the same order, which CreateOverrideRate_Click relies on.
        /// </summary>
        public void DistributionGetSelectedCells(List<GridViewCellInfo> selectedChannelViewCells)
        {

            viewModel.SelectedDistributionEngineSheetCell = new System.Collections.ObjectModel.ObservableCollection<DistributionEngineSheet>();
            viewModel.SelectedStartTimeDistributionEngineSheetCell = new System.Collections.ObjectModel.ObservableCollection<DistributionEngineSheet>();
            foreach (var item in selectedChannelViewCells)
            {
                int colIndex = item.Column.DisplayIndex;
                string rowStart = ((DataRow)item.Item).ItemArray[1].ToString();

                // When no row matches, FirstOrDefault adds null to the collection rather than
                // skipping the cell.
                List<DistributionEngineSheet> curData = viewModel.DistributionEngineSheetDatalist.Where(a => a[1].Name.Contains(rowStart)).Select(v => v.ElementAt(colIndex)).ToList();
                viewModel.SelectedDistributionEngineSheetCell.Add(curData.FirstOrDefault());

                // Records element 1 of the same row, the start-time cell, so the handlers can
                // derive a time range from the selection.
                List<DistributionEngineSheet> curData2 = viewModel.DistributionEngineSheetDatalist.Where(a => a[1].Name.Contains(rowStart)).Select(v => v.ElementAt(1)).ToList();
                viewModel.SelectedStartTimeDistributionEngineSheetCell.Add(curData2.FirstOrDefault());

            }
        }



        /// <summary>
        /// Creates a new override rule prefilled from the selected cells. The time window runs from
        /// the first selected row's start time to the last row's start time plus one tee-time
        /// interval. The rule is linked to the rack rate or class rule when exactly one of them
        /// matches, and the same model object is reused for both dialogs.
        /// </summary>
        private void CreateOverrideRate_Click(object sender, RadRoutedEventArgs e)
        {
            var overrideRuleModal = new POSApp.Data.DataModels.Settings.ReservationRateOverrideRules();
            var intervalValue = viewModel.DistributionTeeBookingData.TeeTimeInterval.Interval;
            // Start and end depend on the order of the selection collection. For example, rows
            // 08:00 to 08:20 with a 10-minute interval give StartTime 08:00 and EndTime 08:30.
            var startTime = Convert.ToDateTime(viewModel.SelectedStartTimeDistributionEngineSheetCell.FirstOrDefault().Name);
            // A null interval counts as 0 minutes, so the end time is the last row's own start.
            var endTime = Convert.ToDateTime(viewModel.SelectedStartTimeDistributionEngineSheetCell.LastOrDefault().Name).AddMinutes(intervalValue ?? 0);
            // Both dates default to today; only the times come from the selection.
            overrideRuleModal.StartDate = DateTime.Now;
            overrideRuleModal.EndDate = DateTime.Now;
            overrideRuleModal.StartTime = startTime.TimeOfDay;
            overrideRuleModal.EndTime = endTime.TimeOfDay;
            List<long?> getFeeDetailsRackRateList = viewModel.SelectedDistributionEngineSheetCell.Select(a => a.RackrateId).ToList();
            List<POSApp.Data.DataModels.Settings.RACKRate> overrideRuleList = viewModel.DistributionRackRate.Where(a => getFeeDetailsRackRateList.Contains(a.ID)).ToList();
            // A single distinct rack rate across the selected cells is required before the rule is
            // bound to it and the dialog opens.
            if (overrideRuleList != null && overrideRuleList.Count == 1)
            {
                overrideRuleModal.RackRateId = overrideRuleList.FirstOrDefault().ID;
                overrideRuleModal.ProviderIdentifier = "POS";

                POSApp.DialogWindows.Settings.AddEditReservationRateOverrideRulesView view = new POSApp.DialogWindows.Settings.AddEditReservationRateOverrideRulesView(overrideRuleModal, EventAggregator, true)
                {
                    Owner = Application.Current.MainWindow
                };
                view.ShowDialog();

                if (view.viewModel.IsRateSaved)
                {
                    viewModel.OnLoadDistributionEngin();
                }
            }

            // overrideRuleModal is the same object used above, so if the rack-rate branch ran,
            // this second dialog receives a model already carrying that RackRateId as well as the
            // ClassRuleId.
            List<long?> getFeeDetailsClassRateList = viewModel.SelectedDistributionEngineSheetCell.Select(a => a.ClassRuleId).ToList();
            List<POSApp.Data.DataModels.Settings.ClassRuleInfo> classRuleList = viewModel.DistributionClassRule.Where(a => getFeeDetailsClassRateList.Contains(a.ID)).ToList();
            if (classRuleList != null && classRuleList.Count == 1)
            {
                overrideRuleModal.ClassRuleId = classRuleList.FirstOrDefault().ID;
                overrideRuleModal.ProviderIdentifier = "POS";

                POSApp.DialogWindows.Settings.AddEditReservationRateOverrideRulesView view = new POSApp.DialogWindows.Settings.AddEditReservationRateOverrideRulesView(overrideRuleModal, EventAggregator, true)
                {
                    Owner = Application.Current.MainWindow
                };
                view.ShowDialog();

                if (view.viewModel.IsRateSaved)
                {
                    viewModel.OnLoadDistributionEngin();
                }
            }
        }

        #endregion

        #region Regular TeeBooking


        /// <summary>
        /// For groups 1 and 2, the selected plan's price is copied into Price1 or Price2 before the
        /// command runs. The command runs even when the selection is null.
        /// </summary>
        private void RadComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.viewModel.SelectGroup1PricePlan != null)
                this.viewModel.Price1 = this.viewModel.SelectGroup1PricePlan.Price;
            this.viewModel.SelectedGroup1PricePlanCommand.Execute(this.viewModel.SelectGroup1PricePlan);
        }

        private void RadComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if (this.viewModel.SelectGroup2PricePlan != null)
                this.viewModel.Price2 = this.viewModel.SelectGroup2PricePlan.Price;
            this.viewModel.SelectedGroup2PricePlanCommand.Execute(this.viewModel.SelectGroup2PricePlan);
        }

        /// <summary>
        /// Groups 3 and 4 only run their command; no price field is copied.
        /// </summary>
        private void RadComboBox_SelectionChanged_2(object sender, SelectionChangedEventArgs e)
        {
            this.viewModel.SelectedGroup3PricePlanCommand.Execute(this.viewModel.SelectGroup3PricePlan);
        }

        private void RadComboBox_SelectionChanged_3(object sender, SelectionChangedEventArgs e)
        {
            this.viewModel.SelectedGroup4PricePlanCommand.Execute(this.viewModel.SelectGroup4PricePlan);
        }

        /// <summary>
        /// The string hole group and the numeric code passed here follow the same mapping as
        /// GetHoleGroupBasedOnString: front 1, back 2, middle 3.
        /// </summary>
        private void Front_ShotGunBooking_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            this.viewModel.HoleGroup18 = "front";
            viewModel.InitiateShotGunBooking(1);
        }

        private void Back_ShotGunBooking_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            this.viewModel.HoleGroup18 = "back";
            viewModel.InitiateShotGunBooking(2);
        }

        private void Middle_ShotGunBooking_MenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            this.viewModel.HoleGroup18 = "middle";
            viewModel.InitiateShotGunBooking(3);
        }

        private void ShotGunBookingDialogClose_Click(object sender, RoutedEventArgs e)
        {
            viewModel.IsShotGunBookingDialogOpen = false;
        }

        /// <summary>
        /// The menu item's Tag carries the TeeBlockSlot the context menu was opened on.
        /// </summary>
        private void EditShotGunBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            TeeBlockSlot block = (sender as MenuItem).Tag as TeeBlockSlot;
            this.viewModel.InitiateEditTeeShotGunBooking(block);
        }

        private void DeleteShotGunBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            TeeBlockSlot block = (sender as MenuItem).Tag as TeeBlockSlot;
            this.viewModel.DeleteTeeShotGunBooking(block);
        }


        #endregion

        /// <summary>
        /// Parses the golfer count when the box loses focus. Empty text leaves the current value
        /// unchanged. Non-numeric or out-of-range text is caught, and its message is shown, before
        /// OnShotGunTextChanged runs.
        /// </summary>
        private void shotGunGolflers_LostFocus(object sender, RoutedEventArgs e)
        {
            var numberOfShotGunGolflersInputControl = sender as TextBox;
            if (!string.IsNullOrEmpty(numberOfShotGunGolflersInputControl.Text))
            {
                try
                {
                    viewModel.NumberOfShotGunGolflers = Convert.ToInt32(numberOfShotGunGolflersInputControl.Text);
                    viewModel.OnShotGunTextChanged();
                }
                catch (Exception exp)
                {
                    MessageBox.Show(exp.Message);
                }
            }
        }

        /// <summary>
        /// Once the text reaches five characters the key is marked handled, which keeps typed
        /// values to at most 99999. Below that length, handleForNonNumericKey decides whether the
        /// key is accepted.
        /// </summary>
        private void NumberOfShotGunGolflerTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (NumberOfShotGunGolflerTextBox.Text.Length == 5)
            {
                e.Handled = true;
            }
            else
            {
                handleForNonNumericKey(e);
            }
        }

        /// <summary>
        /// Maps a hole-group name to its numeric code. Any value other than "front" or "back",
        /// including null or a misspelling, yields 3.
        /// </summary>
        public int GetHoleGroupBasedOnString(string holeGroup)
        {
            int holeGrp = 0;
            if (holeGroup == "front")
            {
                holeGrp = 1;
            }
            else if (holeGroup == "back")
            {
                holeGrp = 2;
            }
            else
            {
                holeGrp = 3;
            }

            return holeGrp;
        }

        /// <summary>
        /// Clears the view model flag as the child window closes, so the bound state matches the
        /// closed window.
        /// </summary>
        private void ImportResponseChildWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.viewModel.ImportResponseChildWindow = false;
        }


        /// <summary>
        /// The menu item's Tag selects the back-nine block action. The switch is passed as a
        /// callback to ExecuteWithPinIfRequired, which decides whether and when it runs. A null or
        /// unrecognised Tag matches no case, so nothing happens.
        /// </summary>
        private void Back_Blocks_Holes_Click(object sender, RadRoutedEventArgs e)

        {
            if (sender is RadMenuItem menuItem)

            {
                var tag = menuItem.Tag?.ToString();



                ExecuteWithPinIfRequired(() =>

                {
                    switch (tag)

                    {
                        case "9Holes":
                            Back_9hole_Only_Click();
                            break;

                        case "18Holes":
                            Back_18hole_Only_Click();
                            break;

                        case "NoOnline":
                            Back_No_Online_Bookings();
                            break;

                        case "NoTeeTimes":
                            Back_BlockSlot_MenuItem_Click();
                            break;

                        case "TurnTimes":
                            Back_Turn_Times_MenuItem_Click();
                            break;
                    }

                });

            }

        }

        /// <summary>
        /// Same five Tag values as the back menu, dispatched to the front hole-group handlers
        /// inside ExecuteWithPinIfRequired.
        /// </summary>
        private void Front_Blocks_Holes_Click(object sender, RadRoutedEventArgs e)

        {
            if (sender is RadMenuItem menuItem)
            {
                var tag = menuItem.Tag?.ToString();

                ExecuteWithPinIfRequired(() =>
                {
                    switch (tag)
                    {
                        case "9Holes":
                            Front_Special_9hole_Click();
                            break;
                        case "18Holes":
                            Front_Special_18hole_Click();
                            break;
                        case "NoOnline":
                            Front_No_Online_Bookings();
                            break;
                        case "NoTeeTimes":
                            Front_BlockSlot_MenuItem_Click();
                            break;
                        case "TurnTimes":
                            Front_Turn_Times_MenuItem_Click();
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Same five Tag values, dispatched to the middle hole-group handlers inside
        /// ExecuteWithPinIfRequired.
        /// </summary>
        private void Middle_Hole_Only_Click(object sender, RadRoutedEventArgs e)

        {
            if (sender is RadMenuItem menuItem)

            {

                var tag = menuItem.Tag?.ToString();



                ExecuteWithPinIfRequired(() =>

                {
                    switch (tag)

                    {
                        case "9Holes":
                            Middle_9hole_Only_Click();
                            break;
                        case "18Holes":
                            Middle_18hole_Only_Click();
                            break;
                        case "NoOnline":
                            Middle_No_Online_Bookings();
                            break;
                        case "NoTeeTimes":
                            Middle_BlockSlot_MenuItem_Click();
                            break;
                        case "TurnTimes":
                            Middle_Turn_Times_MenuItem_Click();
                            break;
                    }
                });

            }

        }


        /// <summary>
        /// The clicked item's Tag holds the appointment. The view model is taken from DataContext,
        /// and IsRaincheckFromTeeSheet is set before the refund order view opens so that flow knows
        /// it started from the tee sheet.
        /// </summary>
        private void IssueRaincheckRadMenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            customAppt customAppointment = (customAppt)((RadMenuItem)sender).Tag;
            string obj = Newtonsoft.Json.JsonConvert.SerializeObject(customAppointment);
            var viewModel = (ReserveTeeViewModel)this.DataContext;
            viewModel.IsRaincheckFromTeeSheet = true;
            viewModel.ViewRaincheckRefundOrderForTeeBooking(customAppointment);
        }

        /// <summary>
        /// Clears any held group clone data, then passes the copy requests to the view model as
        /// built, including a null list when the view model or its Interval is missing.
        /// </summary>
        private void Copy_for_club_TeeBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.TeeGroupBookingCloneData = null;
            List<TeeBookingClone> allTeeBookingList = this.GetRequestObjectForCopyAndCutForClub(sender, e, "Copy");
            this.viewModel.TeeBookingForClubSaveToMemory(allTeeBookingList);
        }


        /// <summary>
        /// Cutting rejects the whole batch if any single booking is fully paid or has CheckInStatus
        /// equal to PARTIALLYPAID. One such booking blocks them all.
        /// </summary>
        private void Cut_for_club_TeeBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.TeeGroupBookingCloneData = null;
            List<TeeBookingClone> allTeeBookingList = this.GetRequestObjectForCopyAndCutForClub(sender, e, "Cut");
            if (allTeeBookingList == null)
            {
                return;
            }
            bool isValidaForCutPasteBooking = true;
            allTeeBookingList.ForEach(a =>
             {
                 if((a.TeeBookingData.PaymentStatus == TeeBookingPaymentStatus.FULLYPAID) || (a.TeeBookingData.CheckInStatus == TeeBookingPaymentStatus.PARTIALLYPAID))
                 {
                     isValidaForCutPasteBooking = false;
                 }
             });
            if (!isValidaForCutPasteBooking)
            {
                MessageBox.Show("Paid booking cannot be cut paste for club.");
                return;
            }
            this.viewModel.TeeBookingForClubSaveToMemory(allTeeBookingList);
        }

        /// <summary>
        /// Acts only when the item's header text is "PasteForClub". Its Tag names the schedule view
        /// to paste into, and each view is tied to one hole group: front, back or middle.
        /// </summary>
        private void Paste_For_Club_TeeBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {

            RadMenuItem currentObj = (sender as RadMenuItem);

            if (((HeaderedItemsControl)currentObj).Header.ToString() == "PasteForClub")
            {

                if (((FrameworkElement)currentObj).Tag.ToString() == "ScheduleView")
                {
                    this.TeeBooking_For_Club_PasteClick(this.scheduleView, null, "front");
                }
                else if (((FrameworkElement)currentObj).Tag.ToString() == "ScheduleView1")
                {
                    this.TeeBooking_For_Club_PasteClick(this.ScheduleView1, null, "back");
                }
                else if (((FrameworkElement)currentObj).Tag.ToString() == "ScheduleView2")
                {
                    this.TeeBooking_For_Club_PasteClick(this.ScheduleView2, null, "middle");
                }
            }

        }

        /// <summary>
        /// Builds one clone request per appointment for copy or cut. It uses the view model's
        /// current multi-selection, or the right-clicked appointment alone when nothing is
        /// selected. Null appointments are skipped. Each request records the selected course and
        /// club, the times of day, the date as yyyy-MM-dd, and the full booking fetched by ID.
        /// Returns null when the view model or its Interval is missing.
        /// </summary>
        private List<TeeBookingClone> GetRequestObjectForCopyAndCutForClub(object sender, RoutedEventArgs e, string cloneType)
        {
            // The appointment is read from the menu item's DataContext proxy before the null
            // checks below run.
            customAppt appointment = (((sender as RadMenuItem).DataContext as AppointmentItemProxy).Appointment as customAppt);

            if (this.viewModel == null || this.viewModel.Interval == null)
            {
                return null;
            }

            List<customAppt> appointmentData = this.viewModel.SelectedAppointments.ToList();

            if (!appointmentData.Any())
            {
                appointmentData.Add(appointment);
            }

            List<TeeBookingClone> allTeeBookingList = new List<TeeBookingClone>();
            var courseId = ApplicationData.Instance.SelectedCourse.ID;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            foreach (var curAppointment in appointmentData)
            {
                if (curAppointment != null)
                {
                    TeeBooking curTeeBooking = this.viewModel.GetTeeBooking(curAppointment.ID);

                    allTeeBookingList.Add(new TeeBookingClone
                    {
                        ClubId = clubId,
                        CourseId = courseId,
                        CloneType = cloneType,
                        EndTime = curAppointment.End.TimeOfDay,
                        StartTime = curAppointment.Start.TimeOfDay,
                        TeeBookingId = curAppointment.TeeBookingId,
                        HoleGroup = curAppointment.HoleGroup,
                        TeeDate = curAppointment.AppointmentDate.ToString("yyyy-MM-dd"),
                        TeeBookingData = curTeeBooking
                    });
                }
            }

            return allTeeBookingList;

        }

        /// <summary>
        /// Pastes the held club booking into the selected slot of the given schedule view. The
        /// first held clone decides the path: the same course as the current selection uses
        /// PasteTeeBooking with the target slot's times, date and hole group, while another course
        /// goes through TeeBookingPasteSpecialforOtherCourse with a numeric group code. Nothing
        /// happens without an Interval or held clones.
        /// </summary>
        private void TeeBooking_For_Club_PasteClick(object sender, MouseButtonEventArgs e, string holeGroup)
        {
            if (sender is RadScheduleView)
            {
                RadScheduleView currentObject = sender as RadScheduleView;
                // The paste target model comes from the schedule view's DataContext, while the
                // other-course path also calls the viewModel field.
                var model = ((FrameworkElement)currentObject).DataContext as ReserveTeeViewModel;
                if (model.Interval == null)
                {
                    return;
                }

                Slot slot = ((ScheduleViewBase)currentObject).SelectedSlot;

                if (slot != null)
                {
                    var courseId = ApplicationData.Instance.SelectedCourse.ID;
                    var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                    TeeBookingClone previousObj = ApplicationData.Instance.CopiedTeeBookingForClub?.FirstOrDefault();
                    if (previousObj == null)
                    {
                        return;
                    }
                    if (courseId == previousObj.CourseId)
                    {
                        var curTeeBooking = new TeeBookingClone
                        {
                            EndTime = slot.End.TimeOfDay,
                            StartTime = slot.Start.TimeOfDay,
                            TeeDate = slot.Start.Date.ToString("yyyy-MM-dd"),
                            HoleGroup = holeGroup
                                           
                        };

                        model.PasteTeeBooking(curTeeBooking);
                    }
                    else
                    {
                        // Defaults to 1 for an unrecognised hole group, whereas
                        // GetHoleGroupBasedOnString defaults to 3.
                        int groupBy = 1;

                        if (holeGroup == "front")
                        {
                            groupBy = 1;
                        }
                        else if (holeGroup == "back")
                        {
                            groupBy = 2;
                        }
                        else if (holeGroup == "middle")
                        {
                            groupBy = 3;
                        }
                        viewModel.TeeBookingPasteSpecialforOtherCourse(currentObject, model, groupBy, slot);
                    }
                }
                else
                {
                    // The alert is queued on the dispatcher, so it shows after this handler
                    // returns.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { Telerik.Windows.Controls.RadWindow.Alert(new TextBlock() { Text = "Slot not found", TextWrapping = TextWrapping.Wrap, Width = 250 }); }));
                }

                // e is null when called from the paste menu, so marking it handled only applies to
                // mouse-driven calls.
                if (e != null)
                {
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Sets the player list's ScrollIndex to the page holding the row just loaded: ceil((index
        /// + 1) / PageSize). For example, with PageSize 20, indexes 0 to 19 give page 1 and index
        /// 25 gives ceil(26 / 20) = 2. Because this runs per row, the value ends as the page of the
        /// last row loaded.
        /// </summary>
        private void radgridview_RowLoaded_1(object sender, RowLoadedEventArgs e)
        {
            RadGridView radgridview = (RadGridView)sender;
            int index = radgridview.Items.IndexOf(((RadRowItem)e.Row).Item);
            PlayerDetail playerDetailsModel = (PlayerDetail)radgridview.DataContext;
            playerDetailsModel.ScrollIndex = Convert.ToInt16(Math.Ceiling(Convert.ToDecimal(index +1) / Convert.ToDecimal(playerDetailsModel.PageSize)));
            if (radgridview.ItemsSource != null)
            {
                // IndexOf returns -1 for an item not in the list, which gives ceil(0) = 0. When
                // customer items exist, that 0 is raised to page 1.
                if (playerDetailsModel.ScrollIndex == 0 && playerDetailsModel.CustomerItems.Count > 0)
                {
                    playerDetailsModel.ScrollIndex = 1;
                }
            }
        }
    }

}
