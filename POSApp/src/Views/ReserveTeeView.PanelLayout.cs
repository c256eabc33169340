using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Telerik.Windows.Controls;
using Telerik.Windows;
using Microsoft.Practices.Prism;
using Microsoft.Practices.ServiceLocation;
using POSApp.ViewModels;
using POSApp.Data.DataModels.Settings;
using System.Windows.Controls.Primitives;
using POSApp.DialogWindows;
using POSApp.Data.DataModels;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.Views
{
    /// <summary>
    /// Tee sheet
    /// </summary>
    [Export]
    public partial class ReserveTeeView : UserControl, IPartImportsSatisfiedNotification
    {

        public ReserveTeeViewModel viewModel { get; set; }
        public IEventAggregator EventAggregator { get; set; }

        #region Methods

        #region GridSplitter

        /// <summary>
        /// Works to create a GridSplitter effect, while only being one row in width so that its capable of expanding and contracting
        /// off of the schedule changes visibility being swapped when a checkbox is clicked
        /// </summary>
        public void GridSplitterVisibility()
        {
            // Get current visibilities
            Visibility frontAppt = viewModel.FrontAppointmentVisibility;
            Visibility middleAppt = viewModel.MiddleAppointmentVisibility;
            Visibility backAppt = viewModel.BackAppointmentVisibility;

            bool frontVisible = frontAppt == Visibility.Visible;
            bool middleVisible = middleAppt == Visibility.Visible;
            bool backVisible = backAppt == Visibility.Visible;

            // Visible and Collapsed are tested separately because Hidden is neither. Any Hidden
            // schedule therefore falls through to the fallback, which zeroes both splitters.
            bool frontCollapsed = frontAppt == Visibility.Collapsed;
            bool middleCollapsed = middleAppt == Visibility.Collapsed;
            bool backCollapsed = backAppt == Visibility.Collapsed;

            // Case 1: All visible → small gap between columns
            if (frontVisible && middleVisible && backVisible)
            {
                GridSpliter1.Width = new GridLength(20, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(20, GridUnitType.Pixel);
                return;
            }

            // Case 2: Front collapsed only → middle/back visible
            if (frontCollapsed && middleVisible && backVisible)
            {
                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(20, GridUnitType.Pixel);
                return;
            }

            // Case 3: Middle collapsed only → front/back visible
            if (frontVisible && middleCollapsed && backVisible)
            {
                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(20, GridUnitType.Pixel);
                return;
            }

            // Case 4: Back collapsed only → front/middle visible
            if (frontVisible && middleVisible && backCollapsed)
            {
                GridSpliter1.Width = new GridLength(20, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(0, GridUnitType.Pixel);
                return;
            }

            // fallback
            GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
            GridSpliter2.Width = new GridLength(0, GridUnitType.Pixel);
        }


        /// <summary>
        /// Sets the width of each schedule viewer based off of which implementation is currently being used
        /// and uses the Grid.SetColumnSpan to make it fluid and ensure that when its being set to being visible
        /// that its not cutting across the other schedule viewer because of its width being to wide
        /// </summary>
        private void SetScheduleViewColSpanOnStart()
        {
            // Settings may not be loaded yet when this runs from IsVisibleChanged. The layout is
            // then left as declared in XAML.
            if (ApplicationData.Instance.Settings == null)
            {
                return;
            }

            // Only these three exact strings are recognised. Any other setting value leaves the
            // columns as they are.
            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(0, GridUnitType.Pixel);

                // Children[0], [2] and [4] are taken to be the Front, Middle and Back schedules in
                // markup order. Reordering the grid children in XAML breaks every span set in this
                // file. A span of 6 lets Front fill the whole row, including the zero-width
                // columns.
                Grid.SetColumnSpan(myGrid.Children[0], 6);
                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(0, GridUnitType.Pixel);
            }
           
            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front and Back")
            {
                VisibilityForFrontBack();
            }
            
            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
            {
                VisibilityForFrontMiddleBack();
            }
        }

        #endregion

        /// <summary>
        /// This function loads courses into the courses grid based off of current selected club
        /// </summary>
        private void LoadCourses()
        {
            int i = 0;
            // The club is found by the selected course's ClubId, and all of that club's courses
            // are listed.
            var clubs = ApplicationData.Instance.ManagementCompany.Clubs.Where(x => x.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId).FirstOrDefault();
            List<Course> items = clubs.Courses.ToList();
            // The old buttons are removed first so that reloading after a course change does not
            // duplicate them.
            CoursesGrid.Children.Clear();
            foreach (var item in items.ToList())
            {

                RadRadioButton btnObj = new RadRadioButton();
                btnObj.Content = item.COURSE_NAME;
                btnObj.HorizontalAlignment = HorizontalAlignment.Stretch; // Stretch the button along the column
                btnObj.Foreground = new SolidColorBrush(Colors.Black); // Button foreground 
                btnObj.Margin = new Thickness(0, 5, 0, 5);
                btnObj.Click += BtnObj_Click;
                btnObj.Background = null;
                btnObj.CommandParameter = item;

                // Set the selected radio button to course
                if (Convert.ToInt32(item.ID) == ApplicationData.Instance.SelectedCourse.ID)
                {
                    btnObj.IsChecked = true;
                }

                // Rotate the button
                RotateTransform rotateTransform = new RotateTransform
                {
                    Angle = 90, // 90-degree rotation
                    CenterX = 25, // Center of rotation in the X direction
                    CenterY = 25 // Center of rotation in the Y direction
                };
                // LayoutTransform, rather than RenderTransform, makes the grid measure the rotated
                // size. The auto-height rows then fit the vertical text.
                btnObj.LayoutTransform = rotateTransform;

                // Add the button to the Grid
                RowDefinition gridRow = new RowDefinition();
                gridRow.Height = GridLength.Auto;  // Rows sized by content
                CoursesGrid.RowDefinitions.Add(gridRow);
                // Each button gets the next row index, in course list order, starting at 0.
                Grid.SetRow(btnObj, i);
                i++;

                CoursesGrid.Children.Add(btnObj);

            }
        }

        /// <summary>
        /// Re-applies the schedule viewer column layout when the visibility of a schedule viewer changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void scheduleView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SetScheduleViewColSpanOnStart();
        }

        /// <summary>
        /// Responsible for setting the width of columns based off of which schedule viewers are currently visible
        /// </summary>
        public void VisibilityForFrontBack()
        {
            if (viewModel.FrontAppointmentVisibility == Visibility.Visible && viewModel.BackAppointmentVisibility == Visibility.Visible)
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(1, GridUnitType.Star);
                Back.Width = new GridLength(1, GridUnitType.Star);

                Grid.SetColumnSpan(myGrid.Children[0], 3);
                // Back's span of 2 includes the column after it. Front's span of 3 covers Middle's
                // zero-width column as well.
                Grid.SetColumnSpan(myGrid.Children[4], 2);
                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                // Only one gap is used in this mode. It is placed between Front and Back through
                // the second splitter.
                GridSpliter2.Width = new GridLength(20, GridUnitType.Pixel);
            }
            else if (viewModel.FrontAppointmentVisibility == Visibility.Collapsed && viewModel.BackAppointmentVisibility == Visibility.Collapsed)
            {
                Front.Width = new GridLength(0, GridUnitType.Pixel);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(0, GridUnitType.Pixel);
            }
            else if (viewModel.FrontAppointmentVisibility == Visibility.Visible && viewModel.BackAppointmentVisibility == Visibility.Collapsed)
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(0, GridUnitType.Pixel);

                Grid.SetColumnSpan(myGrid.Children[0], 6);
                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(0, GridUnitType.Pixel);
            }
            else if (viewModel.FrontAppointmentVisibility == Visibility.Collapsed && viewModel.BackAppointmentVisibility == Visibility.Visible)
            {
                Front.Width = new GridLength(0, GridUnitType.Pixel);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(1, GridUnitType.Star);

                Grid.SetColumnSpan(myGrid.Children[4], 2);
                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(0, GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Responsible for setting the width of grid columns based off of which schedule viewers are currently visible
        /// </summary>
        public void VisibilityForFrontMiddleBack()
        {
            if (viewModel.FrontAppointmentVisibility == Visibility.Visible && viewModel.MiddleAppointmentVisibility == Visibility.Collapsed && viewModel.BackAppointmentVisibility == Visibility.Collapsed)
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(0, GridUnitType.Pixel);

                Grid.SetColumnSpan(myGrid.Children[0], 6);
            }
            else if (viewModel.FrontAppointmentVisibility == Visibility.Collapsed && viewModel.MiddleAppointmentVisibility == Visibility.Visible && viewModel.BackAppointmentVisibility == Visibility.Collapsed)
            {
                Front.Width = new GridLength(0, GridUnitType.Pixel);
                Middle.Width = new GridLength(1, GridUnitType.Star);
                Back.Width = new GridLength(0, GridUnitType.Pixel);
            }
            else if (viewModel.FrontAppointmentVisibility == Visibility.Collapsed && viewModel.MiddleAppointmentVisibility == Visibility.Collapsed && viewModel.BackAppointmentVisibility == Visibility.Visible)
            {
                Front.Width = new GridLength(0, GridUnitType.Pixel);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(1, GridUnitType.Star);
            }
            else if (viewModel.FrontAppointmentVisibility == Visibility.Collapsed && viewModel.MiddleAppointmentVisibility == Visibility.Collapsed && viewModel.BackAppointmentVisibility == Visibility.Collapsed)
            {
                Front.Width = new GridLength(0, GridUnitType.Pixel);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                // All three columns end up at zero width either way. A zero Star is zero width,
                // just like zero pixels.
                Back.Width = new GridLength(0, GridUnitType.Star);
            }
            else if (viewModel.FrontAppointmentVisibility == Visibility.Visible && viewModel.MiddleAppointmentVisibility == Visibility.Visible && viewModel.BackAppointmentVisibility == Visibility.Visible)
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(1, GridUnitType.Star);
                Back.Width = new GridLength(1, GridUnitType.Star);

                // With all three visible, each schedule returns to its own column, so a wide span
                // set earlier cannot overlap a neighbour.
                Grid.SetColumnSpan(myGrid.Children[0], 1);
                Grid.SetColumnSpan(myGrid.Children[2], 1);
                Grid.SetColumnSpan(myGrid.Children[4], 2);
            }
            else if (viewModel.FrontAppointmentVisibility == Visibility.Collapsed && viewModel.MiddleAppointmentVisibility == Visibility.Visible && viewModel.BackAppointmentVisibility == Visibility.Visible)
            {
                Front.Width = new GridLength(0, GridUnitType.Pixel);
                Middle.Width = new GridLength(1, GridUnitType.Star);
                Back.Width = new GridLength(1, GridUnitType.Star);

                Grid.SetColumnSpan(myGrid.Children[2], 1);
                Grid.SetColumnSpan(myGrid.Children[4], 2);
            }
            else if (viewModel.FrontAppointmentVisibility == Visibility.Visible && viewModel.MiddleAppointmentVisibility == Visibility.Collapsed && viewModel.BackAppointmentVisibility == Visibility.Visible)
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(1, GridUnitType.Star);

                Grid.SetColumnSpan(myGrid.Children[0], 1);
                Grid.SetColumnSpan(myGrid.Children[4], 2);
            }
            else if (viewModel.FrontAppointmentVisibility == Visibility.Visible && viewModel.MiddleAppointmentVisibility == Visibility.Visible && viewModel.BackAppointmentVisibility == Visibility.Collapsed)
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(1, GridUnitType.Star);
                Back.Width = new GridLength(0, GridUnitType.Pixel);

                Grid.SetColumnSpan(myGrid.Children[0], 1);
                Grid.SetColumnSpan(myGrid.Children[2], 1);
            }

            //  Grid splitters width updated after column widths are updated above
            GridSplitterVisibility();
        }

        private void HeatMapDataGridView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid.SelectedIndex >= 0)
            {
                HeatMapTeeBookingData data = (HeatMapTeeBookingData)dataGrid.SelectedItem;

                if (dataGrid.CurrentCell.Column != null)
                {
                    // The clicked column is matched by a substring of its SortMemberPath. Front is
                    // tested before Middle and Back, so a path containing more than one of these
                    // words scrolls the Front schedule. Front scrolls scheduleView, Middle scrolls
                    // ScheduleView2 and Back scrolls ScheduleView1.
                    string columnname = dataGrid.CurrentCell.Column.SortMemberPath;
                    if (columnname.Contains("Front") || columnname.Contains("front"))
                    {
                        // Only the time of day is used, so the schedule scrolls to that time on
                        // whatever date it is showing. Convert.ToDateTime throws if the slot time
                        // text cannot be parsed.
                        var slotTime = Convert.ToDateTime(data.FrontSlotDetails.TimeFront).TimeOfDay;
                        scheduleView.ScrollTimeRuler(slotTime, true);
                    }
                    else if (columnname.Contains("Middle") || columnname.Contains("middle"))
                    {
                        var slotTime = Convert.ToDateTime(data.MiddleSlotDetails.TimeMiddle).TimeOfDay;
                        ScheduleView2.ScrollTimeRuler(slotTime, true);
                    }
                    else if (columnname.Contains("Back") || columnname.Contains("back"))
                    {
                        var slotTime = Convert.ToDateTime(data.BackSlotDetails.TimeBack).TimeOfDay;
                        ScheduleView1.ScrollTimeRuler(slotTime, true);
                    }
                }
            }
        }

        private void RateMapDataGridView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid.SelectedIndex >= 0)
            {
                HeatMapTeeBookingData data = (HeatMapTeeBookingData)dataGrid.SelectedItem;

                if (dataGrid.CurrentCell.Column != null)
                {
                    // Same column-to-schedule mapping as the heat map handler: Front to
                    // scheduleView, Middle to ScheduleView2, Back to ScheduleView1.
                    string columnname = dataGrid.CurrentCell.Column.SortMemberPath;
                    if (columnname.Contains("Front") || columnname.Contains("front"))
                    {
                        var slotTime = Convert.ToDateTime(data.FrontSlotDetails.TimeFront).TimeOfDay;
                        scheduleView.ScrollTimeRuler(slotTime, true);
                    }
                    else if (columnname.Contains("Middle") || columnname.Contains("middle"))
                    {
                        var slotTime = Convert.ToDateTime(data.MiddleSlotDetails.TimeMiddle).TimeOfDay;
                        ScheduleView2.ScrollTimeRuler(slotTime, true);
                    }
                    else if (columnname.Contains("Back") || columnname.Contains("back"))
                    {
                        var slotTime = Convert.ToDateTime(data.BackSlotDetails.TimeBack).TimeOfDay;
                        ScheduleView1.ScrollTimeRuler(slotTime, true);
                    }
                }
            }
        }

        private void AddMultiplayerBookingbtn_Click(object sender, RadRoutedEventArgs e)
        {
            var addMulti = (RadMenuItem)sender;

            // The header text and the Tag strings must match the menu item markup exactly; any
            // other value does nothing. The tag picks the schedule and hole group: "ScheduleView"
            // is 1, "ScheduleView1" is 2 and "ScheduleView2" is 3.
            if (addMulti.Header.ToString() == "Add Multiplayer Booking")
            {
                string vendorName = addMulti.Tag.ToString();

                if (vendorName == "ScheduleView")
                {
                    OpenAddMultiplayerTeeBookingWindow(scheduleView, 1);
                }
                else if (vendorName == "ScheduleView1")
                {
                    OpenAddMultiplayerTeeBookingWindow(ScheduleView1, 2);
                }
                else if (vendorName == "ScheduleView2")
                {
                    OpenAddMultiplayerTeeBookingWindow(ScheduleView2, 3);
                }
            }
        }

        public void OpenAddMultiplayerTeeBookingWindow_Internal(object sender, int holeGroup)
        {
            if(sender is  RadScheduleView)
            {
                RadScheduleView scheduleView = sender as RadScheduleView;
                var viewModel = scheduleView.DataContext as ReserveTeeViewModel;
                
                if (viewModel.Interval == null)
                {
                    return;
                }

                var selectedSlots = scheduleView.SelectedSlot;

                if (selectedSlots != null)
                {
                    // BeginInvoke queues the modal dialog behind the current event, so the context
                    // menu click finishes before ShowDialog blocks. The start and end are read
                    // from the selected slot now, not when the dialog opens.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Owner is the main window, so the dialog stays on top of it and blocks
                        // input to it until closed.
                        new AddMultiPlayerTeeBookingPopupView("ReserveTeeView", null, null, EventAggregator, holeGroup, selectedSlots.Start, selectedSlots.End, null, viewModel, null) { Owner = Application.Current.MainWindow }.ShowDialog();
                    }));
                }
            }
        }

        public void OpenAddMultiplayerTeeBookingWindow(object sender,int holeGroup)
        {
            // All multiplayer booking opens go through ExecuteWithPinIfRequired. Calling the
            // _Internal method directly bypasses that wrapper.
            ExecuteWithPinIfRequired(() => OpenAddMultiplayerTeeBookingWindow_Internal(sender,holeGroup));
        }

        /// <summary>
        /// Sets all the other expanders to false that are currently open before expanding the one that is currently selected
        /// So that only one of course / rate map are currently showing at a time
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">mouse event args</param>
        private void panel1_Expanded(object sender, RadRoutedEventArgs e)
        {
            var expander1 = sender as RadExpander;
            // Sibling expanders are those in the same parent Panel. Collapsing them keeps only one
            // map open at a time.
            var siblingRadExpanders = (((VisualTreeHelper.GetParent(expander1) as Panel)).Children.OfType<RadExpander>()).Where(x => x != expander1);
            foreach (var siblingRadExpander in siblingRadExpanders.ToList())
                siblingRadExpander.IsExpanded = false;

            var rateMap = ApplicationData.Instance.RateMap;
            // The rate map is fetched lazily the first time any expander opens and is reused after
            // that.
            if (rateMap == default)
            {
                viewModel.GetRateMap();
            }
        }

        private void golflers_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Empty text keeps the previous golfer count. Non-numeric text or values above
            // int.MaxValue throw in Convert.ToInt32. The message is then shown and the count is
            // not changed.
            if (!string.IsNullOrEmpty(tb.Text))
            {
                try
                {
                    viewModel.NumberOfGolflers = Convert.ToInt32(tb.Text);
                    viewModel.OnTextChanged();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Invokes the OnSelectedCourse2 method if check is different from the courses that is selected
        /// </summary>
        /// <param name="sender">sends out radio button</param>
        /// <param name="e">sends the current radio buttons arguments, which holds the course object inside of its commandparameters section</param>
        private void BtnObj_Click(object sender, RoutedEventArgs e)
        {
            Course item = (sender as RadioButton).CommandParameter as Course;
            // The comparison is done on the string form of the selected ID. Clicking the course
            // that is already selected triggers no reload.
            if (item.ID != ApplicationData.Instance.SelectedCourse.ID.ToString())
            {
                viewModel.onSelectedCourse2(item);
            }
        }

        /// <summary>
        /// Executes the FrontScheduleVisibility method as well as updating the col span of the grid to ensure that when its hidden that 
        /// its occupying the other columns that can then be hidden as well when clicking more than one checkbox
        /// </summary>
        /// <param name="sender">sender checkbox</param>
        /// <param name="e">arguments of the checkbox</param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Execute FrontScheduleVisibility first

            viewModel.FrontScheduleVisibility();

            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
            {
                if (viewModel.FrontAppointmentVisibility == Visibility.Visible)
                {
                    Front.Width = new GridLength(1, GridUnitType.Star);
                    Grid.SetColumnSpan(myGrid.Children[0], 6);
                    GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                    // In "Front" mode the final GridSplitterVisibility call decides the actual
                    // splitter widths and overrides these.
                    GridSpliter2.Width = new GridLength(20, GridUnitType.Pixel);
                }
                else
                {
                    Front.Width = new GridLength(0, GridUnitType.Pixel);
                }
            }
            else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front and Back")
            {
                VisibilityForFrontBack();
            }
            else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
            {
                VisibilityForFrontMiddleBack();
            }

            //Gridsplitter updated at end of function because of possible empty columns
            GridSplitterVisibility();
        }

        /// <summary>
        /// Executes the MiddleScheduleVisibility method as well as updating the col span of the grid to ensure that when its hidden that 
        /// its occupying the other columns that can then be hidden as well when clicking more than one checkbox
        /// </summary>
        /// <param name="sender">sender checkbox</param>
        /// <param name="e">arguments of the checkbox</param>
        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            // Execute MiddleScheduleVisibility first
            viewModel.MiddleScheduleVisibility();

            // The Middle schedule exists only in this mode, so nothing else needs relaying out
            // here.
            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
            {
                VisibilityForFrontMiddleBack();
            }

            //Gridsplitter updated at end of function because of possible empty columns
            GridSplitterVisibility();
        }

        /// <summary>
        /// Executes the BackScheduleVisibility method as well as updating the col span of the grid to ensure that when its hidden that 
        /// its occupying the other columns that can then be hidden as well when clicking more than one checkbox
        /// </summary>
        /// <param name="sender">sender checkbox</param>
        /// <param name="e">arguments of the checkbox</param>
        private void CheckBox_Click_2(object sender, RoutedEventArgs e)
        {
            // Execute BackScheduleVisibility first
            viewModel.BackScheduleVisibility();

            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front and Back")
            {
                VisibilityForFrontBack();
            }
            else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
            {
                VisibilityForFrontMiddleBack();
            }

            //Gridsplitter updated at end of function because of possible empty columns
            GridSplitterVisibility();
        }

        private void Dt_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Date changes raised while the view is still loading are ignored, so highlights are
            // only set once the buttons exist.
            if (!(this.IsLoaded)) return;
            if (dt.SelectedDate == null) return;

            ResetButtonHighlights();
            // Get the selected date from the DatePicker
            DateTime selectedDate = dt.SelectedDate.Value.Date;

            // Get the current date
            DateTime today = DateTime.Today;

            // Calculate days until next Saturday (0=Sunday, 6=Saturday)
            DateTime nextSaturday = today.AddDays(((int)DayOfWeek.Saturday - (int)today.DayOfWeek + 7) % 7);

            // Calculate days until next Sunday
            DateTime nextSunday = today.AddDays(((int)DayOfWeek.Sunday - (int)today.DayOfWeek + 7) % 7);

            // Today is checked before Saturday and Sunday. On a Saturday the Today button wins and
            // the Saturday button is never lit. On a Friday, Tomorrow wins over Saturday.
            if (selectedDate == DateTime.Today)
            {
                HighlightButton(ButtonCurrentDate);
            }
            else if (selectedDate == DateTime.Today.AddDays(1))
            {
                HighlightButton(ButtonTomorrow);
            }
            else if (selectedDate == nextSaturday)
            {
                HighlightButton(ButtonSaturday);
            }
            else if (selectedDate == nextSunday)
            {
                HighlightButton(ButtonSunday);
            }

            // Calculate the number of days between the selected date and the current date
            int daysOut = (selectedDate - today).Days;
            if (daysOut > 0)
            {
                if (daysOut == 1)
                {
                    TxtDaysOut.Text = daysOut.ToString() + " Day Out";
                }
                else
                {
                    TxtDaysOut.Text = daysOut.ToString() + " Days Out";
                }
                TxtDaysOut.Visibility = Visibility.Visible;
            }
            else
            {
                // Today and past dates hide the text. Hidden keeps its space, so the layout does
                // not shift.
                TxtDaysOut.Visibility = Visibility.Hidden;
            }
        }

        private void HighlightButton(Button button)
        {
            // The button style is expected to react to the "Selected" Tag. ResetButtonHighlights
            // clears it back to null.
            button.Tag = "Selected"; // Applies the selection style
        }

        private void ResetButtonHighlights()
        {
            // The null checks guard the buttons before the XAML has created them.
            if (ButtonCurrentDate != null)
                ButtonCurrentDate.Tag = null;
            if (ButtonTomorrow != null)
                ButtonTomorrow.Tag = null;
            if (ButtonSaturday != null)
                ButtonSaturday.Tag = null;
            if (ButtonSunday != null)
                ButtonSunday.Tag = null;
        }
        #endregion
    }
}
