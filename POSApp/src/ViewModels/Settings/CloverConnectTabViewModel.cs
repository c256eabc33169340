/*
 * Holds two Clover Connect account objects side by side, one for the club and one for this
 * terminal, plus the IsTerminalSpecific flag. It moves all of them to and from the server as a
 * single setting record. Loading waits for ViewLoadedCommand rather than running in the
 * constructor. The constructor only puts empty accounts in place, so the bound fields have objects
 * before the load returns. Saving sends both accounts, the terminal id and the flag together,
 * whatever the flag's value.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Backs the Clover Connect settings tab: the club account and, when the integration is
    /// terminal specific, the account of this terminal. Both are loaded and saved through the
    /// Clover Connect setting calls.
    /// </summary>
    [Export(typeof(CloverConnectTabViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CloverConnectTabViewModel : ViewModelBase
    {
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveCommand { get; set; }

        public bool IsBusy
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        public bool IsTerminalSpecific
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// The club-level account; SaveSetting stamps the current club id on it before sending.
        /// </summary>
        public CloverConnectAccount cloverConnect
        {
            get { return GetPropertyValue<CloverConnectAccount>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// The account of this terminal, which the server tells apart by the TerminalId from
        /// ApplicationData sent with each call.
        /// </summary>
        public CloverConnectAccount cloverConnectTerminal
        {
            get { return GetPropertyValue<CloverConnectAccount>(); }
            set { SetPropertyValue(value); }
        }

        public CloverConnectTabViewModel()
        {
            cloverConnect = new CloverConnectAccount();
            cloverConnectTerminal = new CloverConnectAccount();
            ViewLoadedCommand = new DelegateCommand(LoadSetting);
            SaveCommand = new DelegateCommand(SaveSetting);
        }

        /// <summary>
        /// Queries by club and terminal. A response without a record keeps the current accounts. A
        /// missing setting or settingTerminal is replaced by an empty account, so neither property
        /// is set to null here.
        /// </summary>
        public void LoadSetting()
        {
            IsBusy = true;
            POSDataAccess.CloverConnectSetting(ApplicationData.Instance.SelectedCourse.Club.ClubId, ApplicationData.Instance.TerminalId, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<CloverConnectResponse>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (response?.record == null)
                    {
                        return;
                    }
                    cloverConnect = response.record.setting ?? new CloverConnectAccount();
                    cloverConnectTerminal = response.record.settingTerminal ?? new CloverConnectAccount();
                    IsTerminalSpecific = response.record.IsTerminalSpecific;
                }));
            });
        }

        public void SaveSetting()
        {
            IsBusy = true;
            // Only the club account gets the club id; the terminal account is sent as loaded or
            // edited.
            cloverConnect.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            // Uses the same setting, settingTerminal and IsTerminalSpecific names as the record
            // that LoadSetting reads, with the terminal id added.
            var body = new { setting = cloverConnect, settingTerminal = cloverConnectTerminal, TerminalId = ApplicationData.Instance.TerminalId, IsTerminalSpecific = IsTerminalSpecific };
            POSDataAccess.SaveCloverConnectSetting(body, xx =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode != HttpStatusCode.OK)
                {
                    return;
                }
                var response = JsonConvert.DeserializeObject<CloverConnectResponse>(xx.Content);
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The server message is shown whatever status it carries, and nothing is
                    // reloaded after a save.
                    AlertManager.ShowAlert(response.Message, null, 2000);
                }));
            });
        }
    }
}
