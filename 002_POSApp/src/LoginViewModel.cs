using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Printing;
using POSApp.Services;
using POSApp.Services.Interfaces.Data;
using POSApp.Views;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Application = System.Windows.Application;

namespace POSApp
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(LoginViewModel))]
    public partial class LoginViewModel : ViewModelBase, IPartImportsSatisfiedNotification, INotifyDataErrorInfo
    {

        #region Properties
        private Views.Lockscreen _lockscreen;
        /// <summary>
        /// The setter only ever assigns once: after the first non-null window is stored, later
        /// assignments, including null, are ignored.
        /// </summary>
        Views.Lockscreen Lockscreen
        {
            get
            {
                return _lockscreen;
            }
            set
            {
                if (_lockscreen != value)
                {
                    if (_lockscreen == null)
                    {
                        _lockscreen = value;
                        OnPropertyChanged(() => Lockscreen);
                    }
                }
            }
        }

        private string _timeFormat;
        public string TimeFormat
        {
            get { return _timeFormat; }
            set
            {
                if (_timeFormat != value)
                {
                    _timeFormat = value;
                    OnPropertyChanged(() => TimeFormat);
                }
            }
        }

        private TimeSpan _time;
        public TimeSpan Time
        {
            get { return _time; }
            set
            {
                if (_time != value)
                {
                    _time = value;
                    OnPropertyChanged(() => Time);
                }
            }
        }

        public void UpdateTime()
        {
            Time = DateTime.Now.TimeOfDay;
        }
        #endregion


        #region Page_Load

        /// <summary>
        /// Builds and shows the lock screen window, reusing the stored instance when one exists,
        /// and binds its parts to this view model.
        /// </summary>
        private void Page_Load()
        {
            
            // Get courses from storage
            Courses = ApplicationData.Instance.GetCourses();

            if (Lockscreen == null)
            {
                Lockscreen = new Views.Lockscreen();               
            }

            // The grid and data row get their DataContext set explicitly as well as the window.
            Lockscreen.DataContext = this;
            Lockscreen.grdCtrl.DataContext = this;
            Lockscreen.DataRow.DataContext = this;
            Lockscreen.ShowActivated = true;
            Lockscreen.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            Lockscreen.WindowState = WindowState.Maximized;
            Lockscreen.Topmost = true;
            Lockscreen.Left = 0;
            Lockscreen.Top = 0;
            // Size is fixed at 1920 by 1080 regardless of the actual display.
            Lockscreen.Width = 1920;
            Lockscreen.Height = 1080;

            Lockscreen.Show();

            // The timer is started only after the window is shown.
            dispatcher = Dispatchertimer();

            System.Windows.Controls.Image titleBarLogo = Lockscreen.FindName("titleBarLogo") as System.Windows.Controls.Image;

            // FindName returns null if the template has no element of that name, and this line
            // would then throw.
            titleBarLogo.Source = ImageFromBuffer((Application.Current.FindResource("Logo_Large") as ImageSource));

            Lockscreen.tbCaddieNumber.Focus();



        }    
        #endregion

       
    }
}
