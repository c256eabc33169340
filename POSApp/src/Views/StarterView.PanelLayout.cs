/*
 * Builds the course selector and sizes the front, middle and back tee-sheet panels of the starter
 * screen, and handles clicks, menu commands and scrolling on that screen. LoadCourses fills
 * CoursesGrid with one rotated radio button per course of the selected course's club, and a click
 * forwards a newly chosen course to viewModel. Each panel checkbox first toggles a visibility flag
 * on viewModel. The layout code then reads the TeeSheetResourceImplementation setting to set the
 * Front, Middle and Back column widths and the spans of myGrid children 0, 2 and 4, and
 * GridSplitterVisibility sets the two splitter widths. Other handlers scroll a schedule view to a
 * heat-map cell's time, pass check-in menu commands to the view model, toggle a player's waiver
 * button and page a player grid when it reaches the bottom.
 */
using MahApps.Metro.Controls;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.Http;
using System.Printing;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.Views
{
    public partial class StarterView : UserControl, IPartImportsSatisfiedNotification
    {
        private void LoadCourses()
        {
            // Index of the next grid row. Each course gets its own Auto-height row, so the buttons
            // stack top to bottom in the order the club lists its courses.
            int gridrow = 0;
            // The selected course's club must be present in ManagementCompany.Clubs. If no ClubId
            // matches, FirstOrDefault yields null and reading Courses throws a
            // NullReferenceException.
            List<Course> courses = ApplicationData.Instance.ManagementCompany.Clubs.Where(x => x.ClubId == ApplicationData.Instance.SelectedCourse.Club.ClubId).FirstOrDefault().Courses.ToList();
            CoursesGrid.Children.Clear();
            foreach (Course Objc in courses.ToList())
            {
                RadRadioButton BtnObj = new RadRadioButton();
                BtnObj.Content = Objc.COURSE_NAME;
                BtnObj.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                BtnObj.Foreground = new SolidColorBrush(Colors.Black);
                BtnObj.Margin = new Thickness(0, 5, 0, 5);
                BtnObj.Click += BtnObj_Click;
                BtnObj.Background = null;

                // The Course travels on the button as its CommandParameter, so BtnObj_Click can
                // read it back from the sender without a lookup.
                BtnObj.CommandParameter = Objc;
                // Course.ID is converted to int here to match SelectedCourse.ID, while
                // BtnObj_Click compares it as a string. A non-numeric ID makes Convert.ToInt32
                // throw a FormatException. Only the matching course starts checked.
                if (Convert.ToInt32(Objc.ID) == ApplicationData.Instance.SelectedCourse.ID)
                {
                    BtnObj.IsChecked = true;
                }
                else
                {
                    BtnObj.IsChecked = false;
                }
                // Applied as a LayoutTransform rather than a RenderTransform, so the grid measures
                // the rotated button and its row is sized to the turned, vertical label.
                RotateTransform rotateTransform = new RotateTransform() { Angle = 90, CenterX = 25, CenterY = 25 };
                BtnObj.LayoutTransform = rotateTransform;

                RowDefinition row = new RowDefinition();
                row.Height = GridLength.Auto;
                CoursesGrid.RowDefinitions.Add(row);
                Grid.SetRow(BtnObj, gridrow);
                gridrow = gridrow + 1;
                CoursesGrid.Children.Add(BtnObj);
            }
        }

        private void BtnObj_Click(object sender, RoutedEventArgs e)
        {
            // The comparison uses the string form of the selected course's ID. Clicking the course
            // that is already selected does nothing, so onSelectedCourse runs only when the
            // selection really changes.
            Course msg = ((RadioButton)sender).CommandParameter as Course;
            if (msg.ID != ApplicationData.Instance.SelectedCourse.ID.ToString())
            {
                viewModel.onSelectedCourse(msg);
            }
        }

        private void golflers_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // The value is committed only when the box loses focus. Empty text leaves
            // NumberOfGolflers unchanged.
            var txt = sender as TextBox;
            if (!string.IsNullOrEmpty(txt.Text))
            {
                try
                {
                    // Text such as "abc", or a number too large for an int such as "99999999999",
                    // makes Convert.ToInt32 throw. The exception is shown in a message box, and
                    // because the assignment comes first, OnTextChanged is then not called.
                    viewModel.NumberOfGolflers = Convert.ToInt32(txt.Text);
                    viewModel.OnTextChanged();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        #region Methods

        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The flag is toggled before the layout code runs, so the branches below read the new
            // state.
            viewModel.FrontScheduleVisibility();

            // The settings are compared as exact strings. A value that matches none of the three
            // leaves the columns as they are, but the splitters are still recomputed below.
            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
            {
                if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Visible)
                {
                    // In single-panel mode a visible front column takes all the star space, and
                    // child 0 spans six grid columns. The final splitter widths are those that
                    // GridSplitterVisibility sets at the end of this handler.
                    Front.Width = new GridLength(1, GridUnitType.Star);
                    Grid.SetColumnSpan(myGrid.Children[0], 6);
                    GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                    GridSpliter2.Width = new GridLength(20, GridUnitType.Pixel);
                }
                else
                {
                    // Only the width is zeroed. The span of child 0 is left as it was.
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

            GridSplitterVisibility();
        }

        private void CheckBox_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            viewModel.MiddleScheduleVisibility();

            // Only the three-panel mode lays out a middle column in response to this checkbox. In
            // the other modes only the splitters are recomputed.
            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
            {
                VisibilityForFrontMiddleBack();
            }

            GridSplitterVisibility();
        }

        private void CheckBox_Click_2(object sender, System.Windows.RoutedEventArgs e)
        {
            viewModel.BackScheduleVisibility();

            // Mirrors CheckBox_Click for the back panel. "Front" mode has no branch here, because
            // its layout does not involve the back column.
            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front and Back")
            {
                VisibilityForFrontBack();
            }
            else if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
            {
                VisibilityForFrontMiddleBack();
            }

            GridSplitterVisibility();
        }

        /// <summary>
        /// Splitter 1 gets 20 px exactly when front and middle are both Visible. Splitter 2 gets 20
        /// px exactly when back is Visible together with front or middle. For example, front
        /// Visible, middle Collapsed and back Visible gives 0 and 20. A single visible panel, none
        /// visible, or any Hidden value gives 0 and 0.
        /// </summary>
        public void GridSplitterVisibility()
        {
            var fntViz = viewModel.FrontAppointmentVisibility;
            var middleViz = viewModel.MiddleAppointmentVisibility;
            var backViz = viewModel.BackAppointmentVisibility;

            if (fntViz == System.Windows.Visibility.Visible && middleViz == System.Windows.Visibility.Visible && backViz == System.Windows.Visibility.Visible)
            {
                GridSpliter1.Width = new GridLength(20, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(20, GridUnitType.Pixel);
            }
            else if (fntViz == System.Windows.Visibility.Collapsed && middleViz == System.Windows.Visibility.Visible && backViz == System.Windows.Visibility.Visible)
            {
                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(20, GridUnitType.Pixel);
            }
            else if (fntViz == System.Windows.Visibility.Visible && middleViz == System.Windows.Visibility.Collapsed && backViz == System.Windows.Visibility.Visible)
            {
                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(20, GridUnitType.Pixel);
            }
            else if (fntViz == System.Windows.Visibility.Visible && middleViz == System.Windows.Visibility.Visible && backViz == System.Windows.Visibility.Collapsed)
            {
                GridSpliter1.Width = new GridLength(20, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(0, GridUnitType.Pixel);
            }
            else
            {
                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(0, GridUnitType.Pixel);
            }
        }

        private void SetScheduleViewColSpanOnStart()
        {
            // Without loaded settings the mode cannot be known, so the layout is left untouched.
            if (ApplicationData.Instance.Settings == null)
            {
                return;
            }

            // Unlike the checkbox path, the start-up layout for "Front" mode ignores the
            // visibility flags and always shows the front column at full width with no splitters.
            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front")
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(0, GridUnitType.Pixel);

                Grid.SetColumnSpan(myGrid.Children[0], 6);

                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(0, GridUnitType.Pixel);
            }

            // These are separate ifs, but the setting equals at most one string, so at most one
            // layout runs. This path does not call GridSplitterVisibility itself, so in two-panel
            // mode the splitter widths set inside VisibilityForFrontBack stay in place.
            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front and Back")
            {
                VisibilityForFrontBack();
            }

            if (ApplicationData.Instance.Settings.TeeSheetResourceImplementation == "Front Middle and Back")
            {
                VisibilityForFrontMiddleBack();
            }
        }

        private void scheduleView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs each time the schedule view is shown or hidden, so the start-up layout is
            // reapplied on both changes.
            SetScheduleViewColSpanOnStart();
        }

        /// <summary>
        /// Two-panel layout driven by the front and back flags. Only the four Visible/Collapsed
        /// combinations are handled, and a Hidden value matches none of them, leaving the layout
        /// unchanged. It sets the splitter widths itself and does not call GridSplitterVisibility.
        /// </summary>
        public void VisibilityForFrontBack()
        {
            if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Visible && viewModel.BackAppointmentVisibility == System.Windows.Visibility.Visible)
            {
                // All three columns get equal star weights, while child 0 spans three grid columns
                // and child 4 spans two.
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(1, GridUnitType.Star);
                Back.Width = new GridLength(1, GridUnitType.Star);

                Grid.SetColumnSpan(myGrid.Children[0], 3);
                Grid.SetColumnSpan(myGrid.Children[4], 2);

                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(20, GridUnitType.Pixel);
            }
            else if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Collapsed && viewModel.BackAppointmentVisibility == System.Windows.Visibility.Collapsed)
            {
                // With both panels collapsed, every column and both splitters drop to zero width.
                Front.Width = new GridLength(0, GridUnitType.Pixel);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(0, GridUnitType.Pixel);

                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(0, GridUnitType.Pixel);
            }
            else if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Visible && viewModel.BackAppointmentVisibility == System.Windows.Visibility.Collapsed)
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(0, GridUnitType.Pixel);

                Grid.SetColumnSpan(myGrid.Children[0], 6);

                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(0, GridUnitType.Pixel);
            }
            else if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Collapsed && viewModel.BackAppointmentVisibility == System.Windows.Visibility.Visible)
            {
                Front.Width = new GridLength(0, GridUnitType.Pixel);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(1, GridUnitType.Star);

                // Only child 4's span is set. Child 0 keeps whatever span an earlier layout gave
                // it.
                Grid.SetColumnSpan(myGrid.Children[4], 2);

                GridSpliter1.Width = new GridLength(0, GridUnitType.Pixel);
                GridSpliter2.Width = new GridLength(0, GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Three-panel layout that covers all eight Visible/Collapsed combinations of the front,
        /// middle and back flags. Each branch sets only the spans of the children that stay
        /// visible. The call to GridSplitterVisibility at the end always sets the splitter widths
        /// afterwards.
        /// </summary>
        public void VisibilityForFrontMiddleBack()
        {
            if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Visible && viewModel.MiddleAppointmentVisibility == System.Windows.Visibility.Collapsed && viewModel.BackAppointmentVisibility == System.Windows.Visibility.Collapsed)
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(0, GridUnitType.Pixel);

                Grid.SetColumnSpan(myGrid.Children[0], 6);
            }
            else if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Collapsed && viewModel.MiddleAppointmentVisibility == System.Windows.Visibility.Visible && viewModel.BackAppointmentVisibility == System.Windows.Visibility.Collapsed)
            {
                Front.Width = new GridLength(0, GridUnitType.Pixel);
                Middle.Width = new GridLength(1, GridUnitType.Star);
                Back.Width = new GridLength(0, GridUnitType.Pixel);
            }
            else if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Collapsed && viewModel.MiddleAppointmentVisibility == System.Windows.Visibility.Collapsed && viewModel.BackAppointmentVisibility == System.Windows.Visibility.Visible)
            {
                Front.Width = new GridLength(0, GridUnitType.Pixel);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(1, GridUnitType.Star);
            }
            else if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Collapsed && viewModel.MiddleAppointmentVisibility == System.Windows.Visibility.Collapsed && viewModel.BackAppointmentVisibility == System.Windows.Visibility.Collapsed)
            {
                Front.Width = new GridLength(0, GridUnitType.Pixel);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                // A zero star weight takes no share of the remaining space, so with the other two
                // columns at 0 px all three columns end up empty.
                Back.Width = new GridLength(0, GridUnitType.Star);
            }
            else if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Visible && viewModel.MiddleAppointmentVisibility == System.Windows.Visibility.Visible && viewModel.BackAppointmentVisibility == System.Windows.Visibility.Visible)
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(1, GridUnitType.Star);
                Back.Width = new GridLength(1, GridUnitType.Star);
                

                // Front and middle each span one grid column and back spans two, matching the
                // equal star weights above.
                Grid.SetColumnSpan(myGrid.Children[0], 1);
                Grid.SetColumnSpan(myGrid.Children[2], 1);
                Grid.SetColumnSpan(myGrid.Children[4], 2);
            }
            else if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Collapsed && viewModel.MiddleAppointmentVisibility == System.Windows.Visibility.Visible && viewModel.BackAppointmentVisibility == System.Windows.Visibility.Visible)
            {
                Front.Width = new GridLength(0, GridUnitType.Pixel);
                Middle.Width = new GridLength(1, GridUnitType.Star);
                Back.Width = new GridLength(1, GridUnitType.Star);

                Grid.SetColumnSpan(myGrid.Children[2], 1);
                Grid.SetColumnSpan(myGrid.Children[4], 2);
            }
            else if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Visible && viewModel.MiddleAppointmentVisibility == System.Windows.Visibility.Collapsed && viewModel.BackAppointmentVisibility == System.Windows.Visibility.Visible)
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(0, GridUnitType.Pixel);
                Back.Width = new GridLength(1, GridUnitType.Star);

                Grid.SetColumnSpan(myGrid.Children[0], 1);
                Grid.SetColumnSpan(myGrid.Children[4], 2);
            }
            else if (viewModel.FrontAppointmentVisibility == System.Windows.Visibility.Visible && viewModel.MiddleAppointmentVisibility == System.Windows.Visibility.Visible && viewModel.BackAppointmentVisibility == System.Windows.Visibility.Collapsed)
            {
                Front.Width = new GridLength(1, GridUnitType.Star);
                Middle.Width = new GridLength(1, GridUnitType.Star);
                Back.Width = new GridLength(0, GridUnitType.Pixel);

                Grid.SetColumnSpan(myGrid.Children[0], 1);
                Grid.SetColumnSpan(myGrid.Children[2], 1);
            }

            GridSplitterVisibility();
        }

        #endregion Methods

        private void HeatMapDataGridView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The heat map acts only when a row is selected; a SelectedIndex of -1 does nothing.
            var dataGrid = sender as DataGrid;

            if (dataGrid.SelectedIndex >= 0)
            {
                //Get row
                StarterHeatMapTeeBookingData starterHeatMapRowItem = (StarterHeatMapTeeBookingData)dataGrid.SelectedItem;

                //Get column
                if (dataGrid.CurrentCell.Column != null)
                {
                    // The column's SortMemberPath picks the tee. The checks run in the order
                    // front, middle, back, so a path containing both "Front" and "Back" goes to
                    // the front schedule.
                    var columnPath = dataGrid.CurrentCell.Column.SortMemberPath;

                    if (columnPath.Contains("Front") || columnPath.Contains("front"))
                    {
                        // Only the time of day is kept. For example, a slot time of "07:30" parses
                        // to today's date at 07:30 and gives a TimeOfDay of 07:30:00, and the
                        // front schedule view (scheduleView) scrolls its time ruler there.
                        TimeSpan timeRuler = Convert.ToDateTime(starterHeatMapRowItem.FrontSlotDetails.TimeFront).TimeOfDay;
                        this.scheduleView.ScrollTimeRuler(timeRuler, true);
                    }
                    else if (columnPath.Contains("Middle") || columnPath.Contains("middle"))
                    {
                        TimeSpan timeRuler = Convert.ToDateTime(starterHeatMapRowItem.MiddleSlotDetails.TimeMiddle).TimeOfDay;
                        // Middle slots scroll ScheduleView2, and back slots scroll ScheduleView1.
                        this.ScheduleView2.ScrollTimeRuler(timeRuler, true);
                    }
                    else if (columnPath.Contains("Back") || columnPath.Contains("back"))
                    {
                        TimeSpan timeRuler = Convert.ToDateTime(starterHeatMapRowItem.BackSlotDetails.TimeBack).TimeOfDay;
                        this.ScheduleView1.ScrollTimeRuler(timeRuler, true);
                    }
                }
            }
        }

        private void StarterCheckin_Click(object sender, RadRoutedEventArgs e)
        {
            // The appointment is carried on the menu item's Tag. A null Tag skips the call, but a
            // Tag of another type makes the cast throw.
            starterCustomAppt customAppt = (starterCustomAppt)((RadMenuItem)sender).Tag;

            if (customAppt != null)
            {
                viewModel.InitiateStarterCheckinStartTime(customAppt);
            }
        }

        private void StarterCheckinTurnStartTime_Click(object sender, RadRoutedEventArgs e)
        {
            // Same Tag pattern as StarterCheckin_Click, but it starts the turn check-in time for
            // the appointment.
            starterCustomAppt customAppt = (starterCustomAppt)((RadMenuItem)sender).Tag;

            if (customAppt != null)
            {
                viewModel.InitiateStarterCheckinTurnStartTime(customAppt);
            }
        }

        private void StarterCheckinTurnEndTime_Click(object sender, RadRoutedEventArgs e)
        {
            // Same Tag pattern, but it records the end check-in time.
            starterCustomAppt customAppt = (starterCustomAppt)((RadMenuItem)sender).Tag;

            if (customAppt != null)
            {
                viewModel.InitiateStarterCheckinEndTime(customAppt);
            }
        }

        private async void TextChanged_CartNumber(object sender, TextChangedEventArgs e)
        {
            var txtbx = sender as TextBox;
            // The row's StarterPlayerDetail comes from the text box's DataContext. The handler
            // runs on every text change and awaits a waiver check for each one.
            StarterPlayerDetail playerDetail = txtbx.DataContext as StarterPlayerDetail;
            var cartNoCheck = await starterEditAppointmentDialogVm.CheckWaiver(playerDetail.Id, playerDetail.CustomerId);
            // The waiver button is enabled when CheckWaiver returns true or the player's
            // CartNumber is not blank. Otherwise it is disabled.
            if (cartNoCheck)
            {
                playerDetail.IsWaiverButtonEnable = true;
            }
            else if (!string.IsNullOrWhiteSpace(playerDetail.CartNumber))
            {
                playerDetail.IsWaiverButtonEnable = true;
            }
            else
            {
                playerDetail.IsWaiverButtonEnable = false;
            }
        }

        private void radgridview_RowLoaded_1(object sender, RowLoadedEventArgs e)
        {
            var gridView = (RadGridView)sender;
            var indexOfRow = gridView.Items.IndexOf(e.Row.Item);
            StarterPlayerDetail playerDetail = (StarterPlayerDetail)gridView.DataContext;
            // ScrollIndex is the page that holds the loaded row, computed as ceil((index + 1) /
            // PageSize). For example, index 24 with PageSize 10 gives ceil(2.5) = 3. An item
            // missing from Items gives index -1 and so 0. A PageSize of 0 makes the decimal
            // division throw a DivideByZeroException.
            playerDetail.ScrollIndex = Convert.ToInt16(Math.Ceiling(Convert.ToDecimal(indexOfRow + 1) / Convert.ToDecimal(playerDetail.PageSize)));
            if (gridView.ItemsSource != null)
            {
                // A page index of 0 is raised to 1 when the grid has a source and the player has
                // customer items, so a filled list never reports page 0.
                if (playerDetail.ScrollIndex == 0 && playerDetail.CustomerItems.Count > 0)
                {
                    playerDetail.ScrollIndex = 1;
                }
            }
        }

        private void radgridview_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            var gridView = (RadGridView)sender;
            // The vertical offsets come from the GridViewScrollViewer inside the RadGridView. This
            // event also fires for horizontal scrolling and size changes, and the bottom test runs
            // on those too.
            var scrollViewer = gridView.ChildrenOfType<GridViewScrollViewer>().FirstOrDefault();
            var verticalScroll = scrollViewer.VerticalOffset;
            double verticalMaxScrollHeight = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight; // Maximum vertical scroll
            
            // The next page loads at the bottom. An offset a fraction short of the maximum, as
            // with fractional display scaling, still counts as the bottom.
            if (Math.Abs(verticalMaxScrollHeight - verticalScroll) < 1)
            {
                // The paging state lives on the grid's StarterPlayerDetail DataContext, not on the
                // grid itself.
                StarterPlayerDetail playerDetail = (StarterPlayerDetail)gridView.DataContext;
                var currentPage = playerDetail.CurrentPage;
                var totalPage = playerDetail.TotalPages;
                // The next page loads only while pages remain. For example, page 2 of 5 loads page
                // 3, while page 5 of 5 does nothing. SetNextPageToLoad must run before
                // LoadNextPage so that the load fetches the new page.
                if (currentPage < totalPage && currentPage!=null && totalPage!=null)
                {
                    playerDetail.SetNextPageToLoad();
                    playerDetail.LoadNextPage();
                }
            }
        }
    }
}
