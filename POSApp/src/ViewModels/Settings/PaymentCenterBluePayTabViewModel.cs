/*
 * Edits the BluePay account settings of the selected course and sends them to the server. Loading
 * the view copies the course's stored account into bound properties, but only when the club has
 * changed since the last load. The update command disables the controls, sends the values built by
 * GetSettings through DataAccess, and handles the reply in a callback that does its UI work
 * through the dispatcher. On success the returned record replaces the course's stored account and
 * the fields are reloaded from it; failures show an alert and re-enable the controls.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(PaymentCenterBluePayTabViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PaymentCenterBluePayTabViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private string accountId;
        private string secreteKey;
        private bool testMode;
        /// <summary>
        /// Club whose account is shown; it starts at 0, only ViewLoaded changes it, and GetSettings
        /// sends it as the course id.
        /// </summary>
        private long clubId;

        /// <summary>
        /// Bound to the editing controls; false while an update request is pending.
        /// </summary>
        private bool isControlEnabled = true;

        public bool IsControlsEnabled
        {
            get { return isControlEnabled; }
            set
            {
                isControlEnabled = value;
                RaisePropertyChanged("IsControlsEnabled");
            }
        }

        public ICommand UpdateSettingsCommand
        {
            get;
            set;
        }

        #region IoC

        [Import]
        public IRegionManager RegionManager
        {
            get;
            set;
        }

        [Import]
        public IServiceLocator ServiceLocator
        {
            get;
            set;
        }

        [Import]
        public IEventAggregator EventAggregator
        {
            get;
            set;
        }
        #endregion

        public ICommand ViewLoadedCommand
        {
            get;
            set;
        }

        public string AccountId
        {
            get { return accountId; }
            set
            {
                accountId = value;
                RaisePropertyChanged("AccountId");
            }
        }

        public string SecreteKey
        {
            get { return secreteKey; }
            set
            {
                secreteKey = value;
                RaisePropertyChanged("SecreteKey");
            }
        }

        public bool TestMode
        {
            get { return testMode; }
            set
            {
                testMode = value;
                RaisePropertyChanged("TestMode");
            }
        }

        [ImportingConstructor]
        public PaymentCenterBluePayTabViewModel()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            UpdateSettingsCommand = new DelegateCommand(UpdateSettings);
        }

        /// <summary>
        /// Reloads only when the selected club differs from the cached one, so loading the tab
        /// again for the same club keeps edits not yet saved. For example, with clubId 0 and
        /// selected club 42 the fields load and clubId becomes 42; a later load with club 42 leaves
        /// them as they are.
        /// </summary>
        private void ViewLoaded()
        {
            long selectedClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            if (this.clubId != selectedClubId)
            {
                this.clubId = selectedClubId;
                this.LoadInfo();
            }
        }
        private void LoadInfo()
        {
            // With no stored account the fields are cleared.
            BluePayAccount bluePay = ApplicationData.Instance.SelectedCourse.BluePayAccount;
            if (bluePay != null)
            {
                this.AccountId = bluePay.AccountId;
                this.SecreteKey = bluePay.SecreteKey;
                // A missing test-mode value counts as false.
                this.TestMode = bluePay.TestMode.GetValueOrDefault();
            }
            else
            {
                this.AccountId = null;
                this.SecreteKey = null;
                this.TestMode = false;
            }
        }

        private void UpdateSettings()
        {
            // Blocks further edits and repeat submits while the request is in flight.
            IsControlsEnabled = false;
            DataAccess.UpdateBluePaySettings(GetSettings(), async (x) =>
            {
                // A rejected login logs the user out and skips the rest of the handling.
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                BluePayAccountUpdateResponse response = null;

                if (x.StatusCode == HttpStatusCode.NotFound)
                {
                    response = null;
                }

                // Only a 200 reply is parsed; any other status goes through the shared error
                // handler and leaves response null, which leads to the failure alert below.
                if (x.StatusCode == HttpStatusCode.OK)
                {
                    response = JsonConvert.DeserializeObject<BluePayAccountUpdateResponse>(x.Content);
                }
                else
                {
                    HandleUnprocessableResponseErrorMessage(true, null);
                }

                if (response == null)
                {
                    // Bound properties and dialogs are touched through the dispatcher so they
                    // change on the UI thread.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Failed to Update BluePay Settings. Try again later.");
                        IsControlsEnabled = true;
                    }));

                    return;
                }

                // A reply with Status 0 fails unless its Message is exactly "success"; any other
                // Status counts as success.
                if (response.Status == 0 && response.Message != "success")
                {
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RadWindow.Alert("Error: " + response.Message);
                        IsControlsEnabled = true;
                    }));
                    return;
                }

                await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    IsControlsEnabled = true;

                    // Storing the returned record first lets LoadInfo show what the server saved
                    // rather than what was typed.
                    ApplicationData.Instance.SelectedCourse.BluePayAccount = response.Record;
                    this.LoadInfo();
                    MessageBox.Show("Settings Updated Successfully!", "Fenvoria");

                }));
            });
        }

        /// <summary>
        /// Convert.ToInt32 throws OverflowException if clubId is outside the int range.
        /// </summary>
        private BluePayAccount GetSettings()
        {
            return new BluePayAccount()
            {
                CourseId = Convert.ToInt32(clubId),
                AccountId = AccountId,
                SecreteKey = SecreteKey,
                TestMode = TestMode
            };
        }

        #region IPartImportsSatisfiedNotification implementation

        public void OnImportsSatisfied()
        {
        }

        #endregion
    }
}
