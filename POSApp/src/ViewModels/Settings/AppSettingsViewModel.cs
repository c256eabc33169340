/*
 * Loads and saves one club's app settings through a form. ViewLoaded reads the selected club's id
 * and, when it has changed, LoadAppSettings fetches the record and LoadInfo copies it into the
 * bound properties. UpdateSettings runs Validate, packs the properties with GetSettings, posts
 * them, and on success feeds the server's returned record back through LoadInfo. The clubId field
 * ties the two paths together: it decides when to refetch, and it becomes the CourseId of a save.
 * IsControlsEnabled is cleared while either request is outstanding and is set again by their OK
 * and error branches.
 */
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared gives every import its own instance, so the clubId cache below holds per view, not
    /// per application.
    /// </summary>
    [Export(typeof(AppSettingsViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class AppSettingsViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Starts true, so the form is enabled until the first request clears it.
        /// </summary>
        private bool isControlEnabled = true;
        /// <summary>
        /// The two order flags are the only bools. LoadInfo converts them from the server's string
        /// form and GetSettings converts them back.
        /// </summary>
        private bool enablePickupOrder;
        /// <summary>
        /// Every other setting stays text from end to end. Nothing here parses the numbers, and
        /// Validate only checks that each one is non-blank.
        /// </summary>
        private string teeBookingTermsandConditions;
        private string orderAutoCancelledTime;
        private string holeRadius;
        private string loginLockTime;
        private string gameAutoCancelledTime;
        private string fenvoriaPlatformFee;
        private bool enableDeliveryOrder;
        private string timeZone;
        private string courseTimeZone;
        private string orderLimit;
        /// <summary>
        /// Last club whose settings were loaded; starting at 0 means the first ViewLoaded always
        /// fetches, assuming no real club has id 0.
        /// </summary>
        private long clubId;


        /// <summary>
        /// MEF sets these imports after the constructor has run, so they are still null inside it.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public bool EnablePickupOrder
        {
            get => enablePickupOrder;
            set
            {
                enablePickupOrder = value;
                RaisePropertyChanged("EnablePickupOrder");
            }
        }

        public string TeeBookingTermsandConditions
        {
            get => teeBookingTermsandConditions;
            set
            {
                teeBookingTermsandConditions = value;
                RaisePropertyChanged("TeeBookingTermsandConditions");
            }
        }

        public string OrderAutoCancelledTime
        {
            get => orderAutoCancelledTime;
            set
            {
                orderAutoCancelledTime = value;
                RaisePropertyChanged("OrderAutoCancelledTime");
            }
        }

        public string HoleRadius
        {
            get => holeRadius;
            set
            {
                holeRadius = value;
                RaisePropertyChanged("HoleRadius");
            }
        }

        public string LoginLockTime
        {
            get => loginLockTime;
            set
            {
                loginLockTime = value;
                RaisePropertyChanged("LoginLockTime");
            }
        }

        public string GameAutoCancelledTime
        {
            get => gameAutoCancelledTime;
            set
            {
                gameAutoCancelledTime = value;
                RaisePropertyChanged("GameAutoCancelledTime");
            }
        }

        public string FenvoriaPlatformFee
        {
            get => fenvoriaPlatformFee;
            set
            {
                fenvoriaPlatformFee = value;
                RaisePropertyChanged("FenvoriaPlatformFee");
            }
        }

        public bool EnableDeliveryOrder
        {
            get => enableDeliveryOrder;
            set
            {
                enableDeliveryOrder = value;
                RaisePropertyChanged("EnableDeliveryOrder");
            }
        }

        public string TimeZone
        {
            get => timeZone;
            set
            {
                timeZone = value;
                RaisePropertyChanged("TimeZone");
            }
        }

        public string CourseTimeZone
        {
            get => courseTimeZone;
            set
            {
                courseTimeZone = value;
                RaisePropertyChanged("CourseTimeZone");
            }
        }

        public string OrderLimit
        {
            get => orderLimit;
            set
            {
                orderLimit = value;
                RaisePropertyChanged("OrderLimit");
            }
        }

        /// <summary>
        /// LoadAppSettings and UpdateSettings clear this before their requests. Each path's OK
        /// branch sets it back to true even when the response carries no record.
        /// </summary>
        public bool IsControlsEnabled
        {
            get => isControlEnabled;
            set
            {
                isControlEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");
            }
        }

        public ICommand UpdateSettingsCommand { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Only the two commands are built here. Every text setting stays null until LoadInfo runs,
        /// and Validate keeps GetSettings from trimming those nulls.
        /// </summary>
        [ImportingConstructor]
        public AppSettingsViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            UpdateSettingsCommand = new DelegateCommand(UpdateSettings);
        }

        /// <summary>
        /// Reloads only when the selected club has changed since the last load, so returning to the
        /// view keeps unsaved edits for the same club.
        /// </summary>
        private void ViewLoaded()
        {
            // The settings are keyed by the club id, not a course id. For example, moving from
            // club 3 to club 5 triggers a fetch, and opening the view again while club 5 is still
            // selected does not.
            var id = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            if (clubId != id )
            {
                // The id is stored before the request, so a second ViewLoaded for the same club
                // while the fetch is running does not start another one.
                clubId = id;
                LoadAppSettings();
            }
        }

        /// <summary>
        /// The server sends the two order flags as strings; anything other than a case-insensitive
        /// "true", including null, becomes false.
        /// </summary>
        private void LoadInfo(AppSettingsInfo setting)
        {
            // Each text field is overwritten exactly as received. A null from the server therefore
            // shows as empty, and Validate catches it before GetSettings can trim it.
            CourseTimeZone = setting.CourseTimeZone;
            // For example, "True" and "TRUE" give true, while "yes" or "1" give false.
            EnableDeliveryOrder = setting.EnableDeliveryOrder != null ? setting.EnableDeliveryOrder.ToLower() == "true" : false;
            EnablePickupOrder = setting.EnablePickupOrder != null ? setting.EnablePickupOrder.ToLower() == "true": false;
            FenvoriaPlatformFee = setting.FenvoriaPlatformFee;
            HoleRadius = setting.HoleRadius;
            LoginLockTime = setting.LoginLockTime;
            OrderAutoCancelledTime = setting.OrderAutoCancelledTime;
            OrderLimit = setting.OrderLimit;
            TeeBookingTermsandConditions = setting.TeeBookingTermsandConditions;
            TimeZone = setting.TimeZone;
            GameAutoCancelledTime = setting.GameAutoCancelledTime;
        }

        /// <summary>
        /// Validation runs first and leaves the controls enabled when it fails; after that, the
        /// controls are disabled until the response comes back.
        /// </summary>
        private void UpdateSettings()
        {
            // Validation runs before anything is disabled, so a rejected form stays editable.
            bool flag = Validate();
            if (!flag)
            {
                return;
            }
            // GetSettings also reads the logged-in user, whose id goes into the payload.
            var info = GetSettings();
            IsControlsEnabled = false;
            // The OK and error branches re-enable the controls; after an unauthorized response
            // they stay disabled.
            DataAccess.SaveAppSettings(info, async x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    // BeginInvoke returns a DispatcherOperation, which can be awaited, so the
                    // async callback resumes only after the UI update has run on the dispatcher
                    // thread.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Reloads the form from the server's echoed record so the screen shows the
                        // stored values, with flags normalised and text trimmed.
                        var response = x.FetchResponse<AppSettingsResponse>("Update App Settings");
                        // This is set before the record check, so the form is usable again even
                        // when the response or its Record is null. In that case no message appears
                        // and the typed values stay.
                        IsControlsEnabled = true;
                        if (response != null && response.Record != null)
                        {
                            LoadInfo(response.Record);
                            MessageBox.Show("App Settings Updated Successfully!","Fenvoria");
                        }
                    }));
                }
                else
                {
                    // Nothing is reloaded on this path, so the form keeps the user's edits for
                    // another try.
                    HandleUnprocessableResponseErrorMessage(true);
                    IsControlsEnabled = true;
                }
            });
        }

        /// <summary>
        /// Called only from ViewLoaded with clubId already set; the controls stay disabled until a
        /// successful response arrives.
        /// </summary>
        private void LoadAppSettings()
        {
            IsControlsEnabled = false;
            // The request uses the clubId field, which ViewLoaded sets just before calling this
            // method.
            DataAccess.GetAppSettings(clubId, async x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (x.StatusCode == HttpStatusCode.OK)
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = x.FetchResponse<AppSettingsResponse>("Get App Settings");
                        // As in UpdateSettings, the form comes back on any OK response, with or
                        // without a record to show.
                        IsControlsEnabled = true;
                        if (response != null && response.Record != null)
                        {
                            LoadInfo(response.Record);
                        }
                    }));
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true);
                    // Forgetting the club makes the next ViewLoaded fetch again, even for the same
                    // club. Until then the form stays disabled, because this branch does not
                    // re-enable it.
                    clubId = 0;
                }
            });
        }

        /// <summary>
        /// Every text field is trimmed, which depends on Validate having rejected null values. For
        /// example, " 15 " is sent as "15".
        /// </summary>
        private AppSettingsInfo GetSettings()
        {
            // Convert.ToInt32 throws OverflowException when clubId is outside the Int32 range.
            // With clubId 3, the payload carries CourseId 3.
            var userInfo = DataAccess.GetLoggedInUser();
            return new AppSettingsInfo()
            {
                CourseId = Convert.ToInt32(clubId),
                UserId = Convert.ToInt32(userInfo.Id),
                CourseTimeZone = CourseTimeZone.Trim(),
                EnableDeliveryOrder = EnableDeliveryOrder.ToString(),
                EnablePickupOrder = EnablePickupOrder.ToString(),
                FenvoriaPlatformFee = FenvoriaPlatformFee.Trim(),
                HoleRadius = HoleRadius.Trim(),
                LoginLockTime = LoginLockTime.Trim(),
                OrderAutoCancelledTime = OrderAutoCancelledTime.Trim(),
                OrderLimit = OrderLimit.Trim(),
                TeeBookingTermsandConditions = TeeBookingTermsandConditions.Trim(),
                TimeZone = TimeZone.Trim(),
                GameAutoCancelledTime = GameAutoCancelledTime.Trim()
            };
        }

        /// <summary>
        /// Checks every required field before giving up, so the alert lists all of them at once,
        /// one " - ..." line each. Whitespace-only text counts as empty.
        /// </summary>
        private bool Validate()
        {
            bool isValid = true;
            // Each failed check adds one NewLine plus a " - ..." line to msg, in the order the
            // checks are written.
            string msg = string.Empty;

            if (string.IsNullOrWhiteSpace(LoginLockTime))
            {
                msg += $"{Environment.NewLine}{" - Login Lock Time is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(TimeZone))
            {
                msg += $"{Environment.NewLine}{" - Time Zone is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(OrderAutoCancelledTime))
            {
                msg += $"{Environment.NewLine}{" - Order Auto Cancelled Time is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(GameAutoCancelledTime))
            {
                msg += $"{Environment.NewLine}{" - Game Auto Cancelled Time is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(OrderLimit))
            {
                msg += $"{Environment.NewLine}{" - Order Limit is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(FenvoriaPlatformFee))
            {
                msg += $"{Environment.NewLine}{" - Fenvoria Platform Fee is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(HoleRadius))
            {
                msg += $"{Environment.NewLine}{" - Hole Radius is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(CourseTimeZone))
            {
                msg += $"{Environment.NewLine}{" - Course Time Zone is Empty"}";
                isValid = false;
            }
            if (string.IsNullOrWhiteSpace(TeeBookingTermsandConditions))
            {
                msg += $"{Environment.NewLine}{" - Tee Booking Terms and Conditions are Empty"}";
                isValid = false;
            }
            // For example, with Time Zone and Hole Radius blank, the alert reads "Unable to Update
            // Settings :" followed by two lines, " - Time Zone is Empty" and " - Hole Radius is
            // Empty".
            if (!isValid)
            {
                RadWindow.Alert($"Unable to Update Settings :{msg}");
            }
            return isValid;
        }
        /// <summary>
        /// Required by IPartImportsSatisfiedNotification. MEF calls it once the imports are set,
        /// and it does nothing here.
        /// </summary>
        public void OnImportsSatisfied() { }
    }
}
