using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Models;
using POSApp.Notations;
using POSApp.Views;
using POSApp.Events;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels
{
    public partial class AddMultiPlayerTeeBookingPopupViewModel
    {
        private async Task LoadAddBookingWindow(int holeGroup, DateTime startTime, DateTime endTime)
        {
            Telerik.Windows.Controls.RadWindow window;
            await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var winList = RadWindow.GetAllWindows();

                // If a window named radWindow_Invoice is already open, nothing is opened. The new
                // view takes that name, so only one new-booking window can be open at a time.
                foreach (var wind in winList)
                {
                    //Check for the open window's name
                    if (wind.Name == "radWindow_Invoice")
                    {
                        return;
                    }
                }
                IsBusy = false;

                var view = new AddEditBookingPopup(reserveTeeViewModelObj, EventAggregator);

                view.Name = "radWindow_Invoice";
                view.MaxWidth = 1000;
                view.MaxHeight = 750;
                view.MinWidth = 1000;
                view.MinHeight = 750;
                view.AllowDrop = false;
                view.AllowUpdateTransform = false;
                view.Template = Application.Current.Resources["AddNewBooking"] as ControlTemplate;

                view.BookingRadWindow = view;

                // The id and the edit flag are reset to mark this as a new booking. They are set
                // again further down, after the window has been built.
                reserveTeeViewModelObj.TeebookingId = 0;
                reserveTeeViewModelObj.IsEdit = false;

                reserveTeeViewModelObj.WindowHeight = 750;
                reserveTeeViewModelObj.WindowWidth = 1000;

                reserveTeeViewModelObj.WindowMinHeight = 750;
                reserveTeeViewModelObj.WindowMinWidth = 1000;

                reserveTeeViewModelObj.WindowMaxHeight = 750;
                reserveTeeViewModelObj.WindowMaxWidth = 1000;

                Grid grid = new Grid();
                grid.Children.Add(view);
                window = new Telerik.Windows.Controls.RadWindow
                {
                    Content = grid,
                    Header = "New Booking",
                    SizeToContent = System.Windows.SizeToContent.Manual,
                    CanClose = false,
                    CanMove = true,
                    MinHeight = 475,
                    Padding = new Thickness(0),
                    IsResizable = true,
                    
                };

                // Hours are passed as 24-hour integers and minutes as two-digit strings, taken
                // from the slot's start and end.
                reserveTeeViewModelObj.SelectedHoleGroup.ID = holeGroup;
                var startHour = Convert.ToInt32(startTime.ToString("HH"));
                reserveTeeViewModelObj.SelectedStartHour = startHour;
                var endHour = Convert.ToInt32(endTime.ToString("HH"));
                reserveTeeViewModelObj.SelectedEndHour = endHour;
                reserveTeeViewModelObj.StartMin = startTime.ToString("mm");
                reserveTeeViewModelObj.EndMin = endTime.ToString("mm");

                view.Height = reserveTeeViewModelObj.WindowHeight;
                view.Width = reserveTeeViewModelObj.WindowWidth;

                view.MinWidth = reserveTeeViewModelObj.WindowMinWidth;
                view.MinHeight = reserveTeeViewModelObj.WindowMinHeight;


                int top = 0, left = 0;

                // The Window style turns on transparency and applies the same AddNewBooking
                // template that the view uses.
                Style WindowStyle = new Style { TargetType = typeof(Window) };
                WindowStyle.Setters.Add(new Setter { Property = Window.AllowsTransparencyProperty, Value = true });
                WindowStyle.Setters.Add(new Setter { Property = Window.TemplateProperty, Value = Application.Current.Resources["AddNewBooking"] as ControlTemplate });
                window.Style = WindowStyle;

                reserveTeeViewModelObj.TeebookingId = 0;
                // All ten customer name fields are cleared so that no names carry over from an
                // earlier booking.
                reserveTeeViewModelObj.CustomerName = "";
                reserveTeeViewModelObj.CustomerName2 = "";
                reserveTeeViewModelObj.CustomerName3 = "";
                reserveTeeViewModelObj.CustomerName4 = "";
                reserveTeeViewModelObj.CustomerName5 = "";
                reserveTeeViewModelObj.CustomerName6 = "";
                reserveTeeViewModelObj.CustomerName7 = "";
                reserveTeeViewModelObj.CustomerName8 = "";
                reserveTeeViewModelObj.CustomerName9 = "";
                reserveTeeViewModelObj.CustomerName10 = "";

                reserveTeeViewModelObj.IsEdit = false;

                // Fixed, min and max sizes are all 1000×750, so the window cannot be resized in
                // practice even though it is marked as resizable.
                window.Width = reserveTeeViewModelObj.WindowWidth;
                window.Height = reserveTeeViewModelObj.WindowHeight;
                window.MinWidth = reserveTeeViewModelObj.WindowMinWidth;
                window.MinHeight = reserveTeeViewModelObj.WindowMinHeight;

                window.MaxWidth = reserveTeeViewModelObj.WindowMaxWidth;
                window.MaxHeight = reserveTeeViewModelObj.WindowMaxHeight;


                // The centre coordinates are computed from the window's width and height; the
                // tuple holds left first and top second.
                var wh = POSApp.ViewModels.NewTeesheetViewModel.GetCenterCoordinates((int)window.Width, (int)window.Height);
                top = wh.Item2;
                left = wh.Item1;
                //Start Position
                window.Top = top;
                window.Left = left;
                // ShowDialog blocks this dispatcher call until the window closes.
                window.ShowDialog();
            }));
        }
    }
}
