/*
 * Builds the tee sheet's heat-map grids and handles the tee sheet's context-menu actions. LoadData
 * picks a column layout from viewModel.TeesheetResources and rebuilds the columns of both
 * HeatMapDataGridView and HeatMapDataGridView2. Each layout has a time column plus one player
 * column per golfer for each section, with cell colours bound through NameToColor. The view
 * model's add...Data method runs last, and UpdateData then refills both grids with the same
 * HeatMapTeebookingSlots. The block-slot handlers set the dialog height, window title and
 * blockType on the view model and then call InitiateBlockSlots. The send and raincheck handlers
 * pass the clicked appointment to the view model.
 */
using MenuItem = System.Windows.Controls.MenuItem;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using POSApp.Models;
using POSApp.ViewModels;

namespace POSApp.Views
{
    public partial class ReserveTeeView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Prices a group booking using the pricing option whose GroupId is 4, and runs the request
        /// only after the PIN check. The clicked menu item's Tag carries the TeeBlockSlot, whose Id
        /// is matched against the group booking slots already loaded in ApplicationData for the
        /// current date.
        /// </summary>
        private void QuickPayPrice4GroupBooking_MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // `as` yields null if the Tag holds something other than a TeeBlockSlot.
            var slot = ((MenuItem)sender).Tag as TeeBlockSlot;


            // FirstOrDefault returns the first group booking slot whose ID equals the clicked
            // slot's Id, or null when none matches.
            var groupSlot = ApplicationData.Instance.TeeBookingsOnDateResponse.Record.TeeGroupBookingSlots
                                .FirstOrDefault(x => x.ID == slot.Id);

            // Only the option with GroupId 4 is used here, even though viewModel.Group2PricePlan
            // is what gets passed on below.
            var groupPrice = groupSlot.TeeGroupBookingPricingOptions
                                .FirstOrDefault(x => x.GroupId == 4);

            // With no option for GroupId 4 the user only sees a message, and no PIN prompt or
            // pricing call follows.
            if (groupPrice == null)
            {
                MessageBox.Show("Group Price not available");
                return;
            }

            // The pricing call sits inside the lambda, so ExecuteWithPinIfRequired decides whether
            // it runs.
            ExecuteWithPinIfRequired(() =>
            {
                // StartTime and EndTime go through Convert.ToDateTime and are cut to TimeOfDay, so
                // only the clock time is passed. The date travels separately as
                // TeeGroupBooking.TeeDate. The option itself and its RackRateId are both handed
                // over.
                viewModel.GetGroupReservationPircePlans(viewModel.Group2PricePlan,
                            groupSlot.TeeGroupBooking.Holes,
                            Convert.ToDateTime(groupSlot.StartTime).TimeOfDay,
                            Convert.ToDateTime(groupSlot.EndTime).TimeOfDay,
                            groupSlot.TeeGroupBooking.TeeDate,
                            groupPrice,
                            groupPrice.RackRateId
                            );
            });
        }

        /// <summary>
        /// Opens the block dialog for an instructions block on the front section. The front
        /// handlers pass 1 to InitiateBlockSlots, the back handlers pass 2 and the middle handlers
        /// pass 3. blockDialog.Height is copied from this view's Height before the view model is
        /// set up.
        /// </summary>
        private void Front_Add_Instructions_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is sized to the view's current Height each time it is opened.
            blockDialog.Height = Height;
            viewModel.WindowTitile = "Add Instructions";
            // blockType is a plain string such as "InstructionsBlock", so it must match exactly
            // whatever the view model compares it against.
            viewModel.blockType = "InstructionsBlock";

            // InitiateBlockSlots runs last, after the title and blockType are already set.
            viewModel.InitiateBlockSlots(1);
        }
        /// <summary>
        /// Front section, "9HolesOnlyBlock" type. It takes no event arguments, so it cannot be
        /// wired directly as a routed event handler.
        /// </summary>
        private void Front_Special_9hole_Click()
        {
            blockDialog.Height = Height;
            viewModel.WindowTitile = "9 Holes Only Block";
            viewModel.blockType = "9HolesOnlyBlock";

            viewModel.InitiateBlockSlots(1);
        }
        /// <summary>
        /// Front section, "18HolesOnlyBlock" type, same sequence as the other front handlers.
        /// </summary>
        private void Front_Special_18hole_Click()
        {
            blockDialog.Height = Height;
            viewModel.WindowTitile = "18 Holes Only Block";
            viewModel.blockType = "18HolesOnlyBlock";

            viewModel.InitiateBlockSlots(1);
        }
        /// <summary>
        /// Front section, "NoOnlineBookings" type.
        /// </summary>
        private void Front_No_Online_Bookings()
        {
            blockDialog.Height = Height;
            viewModel.WindowTitile = "No Online Bookings";
            viewModel.blockType = "NoOnlineBookings";

            viewModel.InitiateBlockSlots(1);
        }

        /// <summary>
        /// Middle-section counterpart of the front instructions handler, passing 3 to
        /// InitiateBlockSlots.
        /// </summary>
        private void Middle_Add_Instructions_Click(object sender, RoutedEventArgs e)
        {
            blockDialog.Height = Height;
            viewModel.WindowTitile = "Add Instructions";
            viewModel.blockType = "InstructionsBlock";

            viewModel.InitiateBlockSlots(3);
        }
        /// <summary>
        /// Middle section, 9-hole-only block, argument 3.
        /// </summary>
        private void Middle_9hole_Only_Click()
        {
            blockDialog.Height = Height;
            viewModel.WindowTitile = "9 Holes Only Block";
            viewModel.blockType = "9HolesOnlyBlock";

            viewModel.InitiateBlockSlots(3);
        }
        /// <summary>
        /// Middle section, 18-hole-only block, argument 3.
        /// </summary>
        private void Middle_18hole_Only_Click()
        {
            blockDialog.Height = Height;
            viewModel.WindowTitile = "18 Holes Only Block";
            viewModel.blockType = "18HolesOnlyBlock";

            viewModel.InitiateBlockSlots(3);
        }
        /// <summary>
        /// Middle section, no-online-bookings block, argument 3.
        /// </summary>
        private void Middle_No_Online_Bookings()
        {
            blockDialog.Height = Height;
            viewModel.WindowTitile = "No Online Bookings";
            viewModel.blockType = "NoOnlineBookings";

            viewModel.InitiateBlockSlots(3);
        }

        /// <summary>
        /// Back-section counterpart of the instructions handler, passing 2 to InitiateBlockSlots.
        /// </summary>
        private void Back_Add_Instructions_Click(object sender, RoutedEventArgs e)
        {
            blockDialog.Height = Height;
            viewModel.WindowTitile = "Add Instructions";
            viewModel.blockType = "InstructionsBlock";

            viewModel.InitiateBlockSlots(2);
        }
        /// <summary>
        /// Back section, 9-hole-only block, argument 2.
        /// </summary>
        private void Back_9hole_Only_Click()
        {
            blockDialog.Height = Height;
            viewModel.WindowTitile = "9 Holes Only Block";
            viewModel.blockType = "9HolesOnlyBlock";

            viewModel.InitiateBlockSlots(2);
        }
        /// <summary>
        /// Back section, 18-hole-only block, argument 2.
        /// </summary>
        private void Back_18hole_Only_Click()
        {
            blockDialog.Height = Height;
            viewModel.WindowTitile = "18 Holes Only Block";
            viewModel.blockType = "18HolesOnlyBlock";

            viewModel.InitiateBlockSlots(2);
        }
        /// <summary>
        /// Back section, no-online-bookings block, argument 2.
        /// </summary>
        private void Back_No_Online_Bookings()
        {
            blockDialog.Height = Height;
            viewModel.WindowTitile = "No Online Bookings";
            viewModel.blockType = "NoOnlineBookings";
            viewModel.InitiateBlockSlots(2);
        }

        /// <summary>
        /// Has an empty body, so a double-click on the context menu has no effect here.
        /// </summary>
        private void ContextMenu_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Emails the booking details for the appointment stored in the clicked RadMenuItem's Tag.
        /// Both casts are direct, so a sender or Tag of another type, or a DataContext that is not
        /// a ReserveTeeViewModel, throws InvalidCastException.
        /// </summary>
        private void SendEmail_Click(object sender, RadRoutedEventArgs e)
        {
            var menu = (RadMenuItem)sender;
            customAppt appointment = (customAppt)menu.Tag;
            ((ReserveTeeViewModel)DataContext).SendTeeBookingEmail(appointment);
        }
        /// <summary>
        /// Same pattern as SendEmail_Click, but it calls SendTeeBookingText.
        /// </summary>
        private void SendText_Click(object sender, RadRoutedEventArgs e)
        {
            var menu = (RadMenuItem)sender;
            customAppt appointment = (customAppt)menu.Tag;
            ((ReserveTeeViewModel)DataContext).SendTeeBookingText(appointment);
        }
        /// <summary>
        /// Same pattern, calling SendTeeBookingTextAndEmail for one appointment.
        /// </summary>
        private void SendTextAndEmail_Click(object sender, RadRoutedEventArgs e)
        {
            var menu = (RadMenuItem)sender;
            customAppt appointment = (customAppt)menu.Tag;
            ((ReserveTeeViewModel)DataContext).SendTeeBookingTextAndEmail(appointment);
        }
        /// <summary>
        /// Opens the raincheck or refund order view for the appointment taken from the menu item's
        /// Tag, through the view model held in DataContext.
        /// </summary>
        private void RadMenuItem_Click(object sender, RadRoutedEventArgs e)
        {
            var menu = (RadMenuItem)sender;
            customAppt appointment = (customAppt)menu.Tag;
            // Newtonsoft.Json produces a JSON string of the appointment here, but only the
            // appointment object itself is passed to the view model.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(appointment);
            ((ReserveTeeViewModel)DataContext).ViewRaincheckRefundOrderForTeeBooking(appointment);
        }
        /// <summary>
        /// Chooses the heat-map column layout from TeesheetResources and rebuilds the grid columns
        /// for it.
        /// </summary>
        private void LoadData(object sender, LoadEventArgs e)
        {
            // Stays 0 when MaxGolfersPerSlot is 0. With 0 the layout loops add no player columns,
            // so only the time columns appear.
            int maxGolferPerSlot = 0;
            if (viewModel.TeesheetResources != null)
            {
                if (viewModel.MaxGolfersPerSlot != 0)
                {
                    maxGolferPerSlot = viewModel.MaxGolfersPerSlot;
                }

                // The comparisons are exact and case-sensitive. A value other than "Front", "Front
                // and Back" or "Front Middle and Back" rebuilds no columns and makes no add...Data
                // call.
                if (viewModel.TeesheetResources == "Front")
                {
                    loadHeatMapDataFront(maxGolferPerSlot);
                }
                else if (viewModel.TeesheetResources == "Front and Back")
                {
                    loadHeatMapDataFrontBack(maxGolferPerSlot);
                }
                else if (viewModel.TeesheetResources == "Front Middle and Back")
                {
                    loadHeatMapDataFrontMiddleBack(maxGolferPerSlot);
                }
            }
            else
            {
                // When no resource setting exists, the front-and-back layout is used with
                // MaxGolfersPerSlot passed unchanged.
                loadHeatMapDataFrontBack(viewModel.MaxGolfersPerSlot);
            }

        }

        /// <summary>
        /// Clears both heat-map grids and refills them from the same HeatMapTeebookingSlots
        /// collection, so the two grids always show the same rows.
        /// </summary>
        private void UpdateData(object sender, LoadEventArgs e)
        {
            HeatMapDataGridView.Items.Clear();
            HeatMapDataGridView.Items.AddRange(viewModel.HeatMapTeebookingSlots);

            HeatMapDataGridView2.Items.Clear();
            HeatMapDataGridView2.Items.AddRange(viewModel.HeatMapTeebookingSlots);
        }

        /// <summary>
        /// Delegates to loadRateMapData to build the rate-map grid.
        /// </summary>
        private void LoadRateData(object sender, LoadEventArgs e)
        {
            loadRateMapData();
        }

        /// <summary>
        /// Refills RateMapDataGridView from RateMapTeebookingSlots. When that collection is null
        /// the grid keeps its current items.
        /// </summary>
        private void UpdateRateData(object sender, LoadEventArgs e)
        {
            if(viewModel.RateMapTeebookingSlots != null)
            {
                RateMapDataGridView.Items.Clear();
                RateMapDataGridView.Items.AddRange(viewModel.RateMapTeebookingSlots);
            }
        }

        /// <summary>
        /// Builds the single-section layout: one fixed-width time column followed by P1…Pn, with
        /// identical columns added to both heat-map grids. Every column binds into the row's
        /// FrontSlotDetails object.
        /// </summary>
        private void loadHeatMapDataFront(int _maxGolfer)
        {
            // The Left setter on timeStyle is followed by a Center setter for the same property a
            // few lines down.
            Style timeStyle = new System.Windows.Style();

            timeStyle.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Left));

            Style playerColorStyle = new System.Windows.Style();

            // This setter is added to timeStyle as well, not to playerColorStyle.
            timeStyle.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Center));

            // The existing columns are removed first, so calling this again replaces the layout
            // rather than appending to it.
            HeatMapDataGridView.Columns.Clear();
            HeatMapDataGridView2.Columns.Clear();

            // With MinWidth and MaxWidth both at 65, the time column stays exactly 65 units wide.
            DataGridTextColumn timeColumn = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time",
                Binding = new System.Windows.Data.Binding("FrontSlotDetails.TimeFront")
            };
            timeColumn.CellStyle = timeStyle;
            HeatMapDataGridView.Columns.Add(timeColumn);
            // The second grid gets its own column instance with the same binding. Its header
            // carries a trailing space ("Time "), as do all of its player headers.
            DataGridTextColumn timeColumn2 = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time ",
                Binding = new System.Windows.Data.Binding("FrontSlotDetails.TimeFront")
            };
            timeColumn2.CellStyle = timeStyle;
            HeatMapDataGridView2.Columns.Add(timeColumn2);

            // Each pass adds player column n = i + 1. With _maxGolfer = 4, i = 0 gives header "P1"
            // bound to FrontSlotDetails.col1Front, up to "P4" bound to col4Front, for 5 columns
            // per grid. If a row object lacks one of these properties, the binding fails quietly
            // and the cell stays empty.
            for (int i = 0; i < _maxGolfer; i++)
            {
                DataGridTextColumn column = new DataGridTextColumn()
                {
                    Header = "P" + (i + 1).ToString(),
                    Binding = new System.Windows.Data.Binding("FrontSlotDetails.col" + (i + 1).ToString() + "Front")
                };

                DataGridTextColumn column1 = new DataGridTextColumn()
                {
                    Header = "P" + (i + 1).ToString() + " ",
                    Binding = new System.Windows.Data.Binding("FrontSlotDetails.col" + (i + 1).ToString() + "Front")
                };

                // A new style is made for each index and shared by the matching columns in both
                // grids.
                Style cellStyle = new System.Windows.Style();
                // The cell background binds to the same value the cell shows, passed through
                // NameToColor. The binding path itself is the converter parameter, so the
                // converter knows which section and player column the value came from.
                cellStyle.Setters.Add(new Setter(
                                          DataGridCell.BackgroundProperty,
                                          new System.Windows.Data.Binding("FrontSlotDetails.col" + (i + 1).ToString() + "Front")
                                          {
                                              Converter = new NameToColor(),
                                              ConverterParameter = "FrontSlotDetails.col" + (i + 1).ToString() + "Front"
                                          })
                                      );

                // The foreground uses the same path, converter type and parameter as the
                // background, so both colours come from NameToColor for one value.
                cellStyle.Setters.Add(new Setter(
                                          DataGridCell.ForegroundProperty,
                                          new System.Windows.Data.Binding("FrontSlotDetails.col" + (i + 1).ToString() + "Front")
                                          {
                                              Converter = new NameToColor(),
                                              ConverterParameter = "FrontSlotDetails.col" + (i + 1).ToString() + "Front"
                                          }));
                column.CellStyle = cellStyle;
                HeatMapDataGridView.Columns.Add(column);

                column1.CellStyle = cellStyle;
                HeatMapDataGridView2.Columns.Add(column1);
            }
            // Called after the columns exist. Note that this single-section layout uses
            // addFrontBackData, the same method as the two-section layout.
            viewModel.addFrontBackData();
        }

        /// <summary>
        /// Builds the two-section layout: front time plus P1…Pn, then back time plus P1…Pn, in both
        /// grids. With _maxGolfer = 4 each grid gets 10 columns: Time, P1–P4, Time, P1–P4.
        /// </summary>
        private void loadHeatMapDataFrontBack(int _maxGolfer)
        {
            HeatMapDataGridView.Columns.Clear();
            HeatMapDataGridView2.Columns.Clear();

            // timeStyle serves the front time columns and timeStyle1 the back ones. Both only
            // centre the text.
            Style timeStyle = new System.Windows.Style();

            timeStyle.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Center));

            Style timeStyle1 = new System.Windows.Style();

            timeStyle1.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Center));


            DataGridTextColumn timeColumn = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time",
                Binding = new System.Windows.Data.Binding("FrontSlotDetails.TimeFront")
            };
            timeColumn.CellStyle = timeStyle;
            HeatMapDataGridView.Columns.Add(timeColumn);
            DataGridTextColumn timeColumn2 = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time ",
                Binding = new System.Windows.Data.Binding("FrontSlotDetails.TimeFront")
            };
            timeColumn2.CellStyle = timeStyle;
            HeatMapDataGridView2.Columns.Add(timeColumn2);

            // The front player columns are built the same way as in loadHeatMapDataFront, bound to
            // FrontSlotDetails.col{n}Front.
            for (int i = 0; i < _maxGolfer; i++)
            {
                DataGridTextColumn column = new DataGridTextColumn()
                {
                    Header = "P" + (i + 1).ToString(),
                    Binding = new System.Windows.Data.Binding("FrontSlotDetails.col" + (i + 1).ToString() + "Front")
                };

                DataGridTextColumn column1 = new DataGridTextColumn()
                {
                    Header = "P" + (i + 1).ToString() + " ",
                    Binding = new System.Windows.Data.Binding("FrontSlotDetails.col" + (i + 1).ToString() + "Front")
                };

                Style cellStyle = new System.Windows.Style();
                cellStyle.Setters.Add(new Setter(
                                          DataGridCell.BackgroundProperty,
                                          new System.Windows.Data.Binding("FrontSlotDetails.col" + (i + 1).ToString() + "Front")
                                          {
                                              Converter = new NameToColor(),
                                              ConverterParameter = "FrontSlotDetails.col" + (i + 1).ToString() + "Front"
                                          })
                                      );

                cellStyle.Setters.Add(new Setter(
                                          DataGridCell.ForegroundProperty,
                                          new System.Windows.Data.Binding("FrontSlotDetails.col" + (i + 1).ToString() + "Front")
                                          {
                                              Converter = new NameToColor(),
                                              ConverterParameter = "FrontSlotDetails.col" + (i + 1).ToString() + "Front"
                                          }));

                column.CellStyle = cellStyle;
                HeatMapDataGridView.Columns.Add(column);

                column1.CellStyle = cellStyle;
                HeatMapDataGridView2.Columns.Add(column1);

            }

            // The back section starts with its own 65-wide time column, bound to
            // BackSlotDetails.TimeBack. This is what splits the front and back players in the
            // grid.
            DataGridTextColumn timeColumn3 = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time",
                Binding = new System.Windows.Data.Binding("BackSlotDetails.TimeBack")
            };
            timeColumn3.CellStyle = timeStyle1;
            HeatMapDataGridView.Columns.Add(timeColumn3);
            DataGridTextColumn timeColumn4 = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time ",
                Binding = new System.Windows.Data.Binding("BackSlotDetails.TimeBack")
            };
            timeColumn4.CellStyle = timeStyle1;
            HeatMapDataGridView2.Columns.Add(timeColumn4);

            // Back player columns mirror the front ones, with paths switched to
            // BackSlotDetails.col{n}Back. For n = 2 the header is "P2" and the path is
            // BackSlotDetails.col2Back.
            for (int i = 0; i < _maxGolfer; i++)
            {
                DataGridTextColumn column = new DataGridTextColumn()
                {
                    Header = "P" + (i + 1).ToString(),
                    Binding = new System.Windows.Data.Binding("BackSlotDetails.col" + (i + 1).ToString() + "Back")
                };

                DataGridTextColumn column1 = new DataGridTextColumn()
                {
                    Header = "P" + (i + 1).ToString() + " ",
                    Binding = new System.Windows.Data.Binding("BackSlotDetails.col" + (i + 1).ToString() + "Back")
                };

                // Each back index gets its own style, shared between the two grids' columns for
                // that index, with colours bound through NameToColor on the back path.
                Style cellStyle = new System.Windows.Style();
                cellStyle.Setters.Add(new Setter(
                                          DataGridCell.BackgroundProperty,
                                          new System.Windows.Data.Binding("BackSlotDetails.col" + (i + 1).ToString() + "Back")
                                          {
                                              Converter = new NameToColor(),
                                              ConverterParameter = "BackSlotDetails.col" + (i + 1).ToString() + "Back"
                                          })
                                      );

                cellStyle.Setters.Add(new Setter(
                                          DataGridCell.ForegroundProperty,
                                          new System.Windows.Data.Binding("BackSlotDetails.col" + (i + 1).ToString() + "Back")
                                          {
                                              Converter = new NameToColor(),
                                              ConverterParameter = "BackSlotDetails.col" + (i + 1).ToString() + "Back"
                                          }));

                column.CellStyle = cellStyle;
                HeatMapDataGridView.Columns.Add(column);

                column1.CellStyle = cellStyle;
                HeatMapDataGridView2.Columns.Add(column1);
            }
            // The view model's data call comes only after both sections' columns are in place.
            viewModel.addFrontBackData();
        }

        /// <summary>
        /// Builds the three-section layout: front, middle and back, each a time column followed by
        /// P1…Pn, in both grids. With _maxGolfer = 4 each grid ends with 15 columns. Unlike the
        /// other layouts, each loop also adds Tag setters to that section's time style.
        /// </summary>
        private void loadHeatMapDataFrontMiddleBack(int _maxGolfer)
        {
            HeatMapDataGridView.Columns.Clear();
            HeatMapDataGridView2.Columns.Clear();

            // There is one time style per section, and each gets a Center setter here before its
            // Tag setters are added in the loops below.
            Style timeStyle = new System.Windows.Style();
            Style timeStyle1 = new System.Windows.Style();
            Style timeStyle2 = new System.Windows.Style();

            timeStyle.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Center));

            timeStyle1.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Center));

            timeStyle2.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Center));

            DataGridTextColumn timeColumn = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time",
                Binding = new System.Windows.Data.Binding("FrontSlotDetails.TimeFront")
            };
            timeColumn.CellStyle = timeStyle;
            HeatMapDataGridView.Columns.Add(timeColumn);

            DataGridTextColumn timeColumn2 = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time ",
                Binding = new System.Windows.Data.Binding("FrontSlotDetails.TimeFront")
            };
            timeColumn2.CellStyle = timeStyle;
            HeatMapDataGridView2.Columns.Add(timeColumn2);

            // In this method the front player column for the second grid is created after the
            // first grid's column has been added, but it shares the same cellStyle.
            for (int i = 0; i < _maxGolfer; i++)
            {
                DataGridTextColumn column = new DataGridTextColumn()
                {
                    Header = "P" + (i + 1).ToString(),
                    Binding = new System.Windows.Data.Binding("FrontSlotDetails.col" + (i + 1).ToString() + "Front")
                };

                Style cellStyle = new System.Windows.Style();
                cellStyle.Setters.Add(new Setter(
                                          DataGridCell.BackgroundProperty,
                                          new System.Windows.Data.Binding("FrontSlotDetails.col" + (i + 1).ToString() + "Front")
                                          {
                                              Converter = new NameToColor(),
                                              ConverterParameter = "FrontSlotDetails.col" + (i + 1).ToString() + "Front"
                                          })
                                      );

                cellStyle.Setters.Add(new Setter(
                                          DataGridCell.ForegroundProperty,
                                          new System.Windows.Data.Binding("FrontSlotDetails.col" + (i + 1).ToString() + "Front")
                                          {
                                              Converter = new NameToColor(),
                                              ConverterParameter = "FrontSlotDetails.col" + (i + 1).ToString() + "Front"
                                          }));


                // Each front player index adds another setter to timeStyle that binds the cell's
                // Tag to FrontSlotDetails.tag{n}Front. With 4 golfers, timeStyle collects four Tag
                // setters.
                timeStyle.Setters.Add(new Setter(
                                          DataGridCell.TagProperty,
                                          new System.Windows.Data.Binding("FrontSlotDetails.tag" + (i + 1).ToString() + "Front")
                                          )
                                      );

                column.CellStyle = cellStyle;
                HeatMapDataGridView.Columns.Add(column);


                DataGridTextColumn column1 = new DataGridTextColumn()
                {
                    Header = "P" + (i + 1).ToString() + " ",
                    Binding = new System.Windows.Data.Binding("FrontSlotDetails.col" + (i + 1).ToString() + "Front")
                };
                column1.CellStyle = cellStyle;
                HeatMapDataGridView2.Columns.Add(column1);

            }

            // Middle-section time column, bound to MiddleSlotDetails.TimeMiddle and styled with
            // timeStyle1.
            DataGridTextColumn timeColumn3 = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time",
                Binding = new System.Windows.Data.Binding("MiddleSlotDetails.TimeMiddle")
            };
            timeColumn3.CellStyle = timeStyle1;
            HeatMapDataGridView.Columns.Add(timeColumn3);

            DataGridTextColumn timeColumn4 = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time ",
                Binding = new System.Windows.Data.Binding("MiddleSlotDetails.TimeMiddle")
            };
            timeColumn4.CellStyle = timeStyle1;
            HeatMapDataGridView2.Columns.Add(timeColumn4);

            // Middle player columns bind to MiddleSlotDetails.col{n}Middle. For n = 1 the header
            // is "P1" and the path is MiddleSlotDetails.col1Middle.
            for (int i = 0; i < _maxGolfer; i++)
            {
                DataGridTextColumn column = new DataGridTextColumn()
                {
                    Header = "P" + (i + 1).ToString(),
                    Binding = new System.Windows.Data.Binding("MiddleSlotDetails.col" + (i + 1).ToString() + "Middle")
                };

                Style cellStyle = new System.Windows.Style();
                cellStyle.Setters.Add(new Setter(
                                          DataGridCell.BackgroundProperty,
                                          new System.Windows.Data.Binding("MiddleSlotDetails.col" + (i + 1).ToString() + "Middle")
                                          {
                                              Converter = new NameToColor(),
                                              ConverterParameter = "MiddleSlotDetails.col" + (i + 1).ToString() + "Middle"
                                          })
                                      );

                cellStyle.Setters.Add(new Setter(
                                          DataGridCell.ForegroundProperty,
                                          new System.Windows.Data.Binding("MiddleSlotDetails.col" + (i + 1).ToString() + "Middle")
                                          {
                                              Converter = new NameToColor(),
                                              ConverterParameter = "MiddleSlotDetails.col" + (i + 1).ToString() + "Middle"
                                          }));


                // The middle time style's Tag setters bind to FrontSlotDetails.tag{n}Middle, under
                // FrontSlotDetails rather than MiddleSlotDetails.
                timeStyle1.Setters.Add(new Setter(
                                          DataGridCell.TagProperty,
                                          new System.Windows.Data.Binding("FrontSlotDetails.tag" + (i + 1).ToString() + "Middle")
                                          )
                                      );

                column.CellStyle = cellStyle;
                HeatMapDataGridView.Columns.Add(column);

                DataGridTextColumn column1 = new DataGridTextColumn()
                {
                    Header = "P" + (i + 1).ToString() + " ",
                    Binding = new System.Windows.Data.Binding("MiddleSlotDetails.col" + (i + 1).ToString() + "Middle")
                };
                column1.CellStyle = cellStyle;
                HeatMapDataGridView2.Columns.Add(column1);

            }

            // Back-section time column, bound to BackSlotDetails.TimeBack and styled with
            // timeStyle2.
            DataGridTextColumn timeColumn5 = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time",
                Binding = new System.Windows.Data.Binding("BackSlotDetails.TimeBack")
            };
            timeColumn5.CellStyle = timeStyle2;
            HeatMapDataGridView.Columns.Add(timeColumn5);

            DataGridTextColumn timeColumn6 = new DataGridTextColumn()
            {
                MinWidth = 65,
                MaxWidth = 65,
                Header = "Time ",
                Binding = new System.Windows.Data.Binding("BackSlotDetails.TimeBack")
            };
            timeColumn6.CellStyle = timeStyle2;
            HeatMapDataGridView2.Columns.Add(timeColumn6);

            // Back player columns bind to BackSlotDetails.col{n}Back, with colours from
            // NameToColor on that same path.
            for (int i = 0; i < _maxGolfer; i++)
            {
                DataGridTextColumn column = new DataGridTextColumn()
                {
                    Header = "P" + (i + 1).ToString(),
                    Binding = new System.Windows.Data.Binding("BackSlotDetails.col" + (i + 1).ToString() + "Back")
                };

                Style cellStyle = new System.Windows.Style();
                cellStyle.Setters.Add(new Setter(
                                          DataGridCell.BackgroundProperty,
                                          new System.Windows.Data.Binding("BackSlotDetails.col" + (i + 1).ToString() + "Back")
                                          {
                                              Converter = new NameToColor(),
                                              ConverterParameter = "BackSlotDetails.col" + (i + 1).ToString() + "Back"
                                          })
                                      );

                cellStyle.Setters.Add(new Setter(
                                          DataGridCell.ForegroundProperty,
                                          new System.Windows.Data.Binding("BackSlotDetails.col" + (i + 1).ToString() + "Back")
                                          {
                                              Converter = new NameToColor(),
                                              ConverterParameter = "BackSlotDetails.col" + (i + 1).ToString() + "Back"
                                          }));

                // The back time style's Tag setters bind to FrontSlotDetails.tag{n}Back.
                timeStyle2.Setters.Add(new Setter(
                                          DataGridCell.TagProperty,
                                          new System.Windows.Data.Binding("FrontSlotDetails.tag" + (i + 1).ToString() + "Back")
                                          )
                                      );

                column.CellStyle = cellStyle;
                HeatMapDataGridView.Columns.Add(column);

                DataGridTextColumn column1 = new DataGridTextColumn()
                {
                    Header = "P" + (i + 1).ToString() + " ",
                    Binding = new System.Windows.Data.Binding("BackSlotDetails.col" + (i + 1).ToString() + "Back")
                };
                column1.CellStyle = cellStyle;
                HeatMapDataGridView2.Columns.Add(column1);

            }
            // The three-section layout calls addFrontMiddleBackData instead of addFrontBackData,
            // and only after all 3 sections' columns exist.
            viewModel.addFrontMiddleBackData();
        }
    }
}
