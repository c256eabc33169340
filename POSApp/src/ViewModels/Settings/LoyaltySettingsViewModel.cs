/*
 * Backs the loyalty settings screen. On load it copies the cached application settings into
 * bindable properties, turns the stored strategy and methodology codes into spaced display text,
 * and fills the two fixed choice lists. Each of four commands posts one setting, with the club and
 * user ids, through POSDataAccess.SaveTeetimeWebsiteSetting. On an OK reply the JSON body is
 * handled on the UI dispatcher and its message is shown. When Status is 1, the returned value is
 * written back to both the property and ApplicationData.Instance.Settings, so later loads start
 * from the saved state; an Unauthorized reply calls LogoutonUnAuthorizedAccess instead.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.DataModels.Settings;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Exported to MEF under its own type; RegionManager and ServiceLocator are filled by property
    /// import after the constructor has run, so the constructor cannot use them.
    /// </summary>
    [Export(typeof(LoyaltySettingsViewModel))]

    public class LoyaltySettingsViewModel : ViewModelBase
    {


        #region Variables
        /// <summary>
        /// Backing fields for the bindable properties; each setter below raises PropertyChanged on
        /// every assignment, even when the value is unchanged.
        /// </summary>
        private bool _LoyaltyApplicable;
        private decimal _LoyaltyPointConversion;
        private System.Collections.ObjectModel.ObservableCollection<string> loyaltyPointsEarningStrategyList;
        private string selectLoyaltyPointsEarningStrategy;
        private System.Collections.ObjectModel.ObservableCollection<string> loyaltyProgramCustomerInclusionMethodologyList;
        private string selectLoyaltyProgramCustomerInclusionMethodology;
        /// <summary>
        /// Club id and user id are captured once at construction; the save calls send userId from
        /// here.
        /// </summary>
        private long courseId;
        private long userId;
        private bool isBusy;
        private bool isSaveEnabled;
        #endregion

        #region Properties
        /// <summary>
        /// For Navigation of the view
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// for getting current object 
        /// </summary>
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Command For Load View
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        /// <summary>
        /// For Set Settings
        /// </summary>
        public AppSettingsInfo Settings { get; set; }
        /// <summary>
        /// Set Checked On Or Off Status Of Checkbox
        /// </summary>
        public bool LoyaltyApplicable { get { return _LoyaltyApplicable; } set { _LoyaltyApplicable = value; RaisePropertyChanged(nameof(LoyaltyApplicable)); } }
        /// <summary>
        /// Set LoyaltyPoint Conversion
        /// </summary>
        public decimal LoyaltyPointConversion { get { return _LoyaltyPointConversion; } set { _LoyaltyPointConversion = value; RaisePropertyChanged(nameof(LoyaltyPointConversion)); } }
        /// <summary>
        /// LoyaltyPointsEarningStrategy List Item
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> LoyaltyPointsEarningStrategyList { get { return loyaltyPointsEarningStrategyList; } set { loyaltyPointsEarningStrategyList = value; RaisePropertyChanged(nameof(LoyaltyPointsEarningStrategyList)); } }
        /// <summary>
        /// Holds the display text of the chosen strategy, not the stored code; the save path strips
        /// spaces to get the code back.
        /// </summary>
        public string SelectLoyaltyPointsEarningStrategy { get { return selectLoyaltyPointsEarningStrategy; } set { selectLoyaltyPointsEarningStrategy = value; RaisePropertyChanged(nameof(SelectLoyaltyPointsEarningStrategy)); } }
        /// <summary>
        /// LoyaltyProgramCustomerInclusionMethodology List Item
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> LoyaltyProgramCustomerInclusionMethodologyList { get { return loyaltyProgramCustomerInclusionMethodologyList; } set { loyaltyProgramCustomerInclusionMethodologyList = value; RaisePropertyChanged(nameof(LoyaltyProgramCustomerInclusionMethodologyList)); } }
        /// <summary>
        /// Holds display text in the same way, for the customer inclusion methodology.
        /// </summary>
        public string SelectLoyaltyProgramCustomerInclusionMethodology { get { return selectLoyaltyProgramCustomerInclusionMethodology; } set { selectLoyaltyProgramCustomerInclusionMethodology = value; RaisePropertyChanged(nameof(SelectLoyaltyProgramCustomerInclusionMethodology)); } }
        /// <summary>
        /// Command For To Change Status
        /// </summary>
        public ICommand LoyaltyApplicableCommand { get; set; }
        /// <summary>
        /// Command For To Change LoyaltyPointsConversion status
        /// </summary>
        public ICommand SaveLoyaltyPointConversionCommand { get; set; }
        /// <summary>
        /// Command For To Change LoyaltyPointsEarning Strategy
        /// </summary>
        public ICommand LoyaltyPointsEarningStrategyCommand { get; set; }
        /// <summary>
        /// Command For To Change LoyaltyProgramCustomerInclusion Methodology
        /// </summary>
        public ICommand LoyaltyProgramCustomerInclusionMethodologyCommand { get; set; }
        public bool IsBusy { set { isBusy = value; RaisePropertyChanged(nameof(IsBusy)); } get { return isBusy; } }
        public bool IsSaveEnabled { get { return isSaveEnabled; } set { isSaveEnabled = value; RaisePropertyChanged(nameof(IsSaveEnabled)); } }


        #endregion


        #region Constructor
        /// <summary>
        /// Loyalty Settings ViewModel 
        /// </summary>
        public LoyaltySettingsViewModel()
        {
            // Settings are read in OnViewLoaded rather than here, so each load reflects the cache
            // at that moment.
            ViewLoadedCommand = new DelegateCommand(OnViewLoaded);
            // ApplicationData.Instance must already hold a selected course with a club and a
            // current user when this object is built, or these reads fail; a null user Id converts
            // to 0.
            courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            userId = Convert.ToInt64(ApplicationData.Instance.CurrentUser.Id);

            // None of these commands takes a parameter, so each save reads the current property
            // value at the moment it runs.
            LoyaltyApplicableCommand = new DelegateCommand(LoyaltyApplicableSetting);
            SaveLoyaltyPointConversionCommand = new DelegateCommand(SaveLoyaltyPointConversionSetting);
            LoyaltyPointsEarningStrategyCommand = new DelegateCommand(SaveLoyaltyPointsEarningStrategy);
            LoyaltyProgramCustomerInclusionMethodologyCommand = new DelegateCommand(SaveLoyaltyProgramCustomerInclusionMethodology);


        }
        #endregion


        #region Methods
        /// <summary>
        /// To Load Initial Data As Per Settings Value
        /// </summary>
        private void OnViewLoaded()
        {
            IsSaveEnabled = true;
            Settings = ApplicationData.Instance.Settings;
            // If a stored value is null, Convert gives false here and 0 on the next line.
            LoyaltyApplicable = Convert.ToBoolean(Settings.LoyaltyApplicable);
            LoyaltyPointConversion = Convert.ToDecimal(Settings.LoyaltyPointConversion);
            // Stored codes become display text, e.g. "InventorySpecificStrategy" becomes
            // "Inventory Specific Strategy", which matches an entry of the list filled just below.
            SelectLoyaltyPointsEarningStrategy = MapLoyaltyPointsEarningStrategyDbValueToUi(Settings.LoyaltyPointsEarningStrategy);
            SelectLoyaltyProgramCustomerInclusionMethodology = MapLoyaltyProgramCustomerInclusionMethodologyDbValueToUi(Settings.LoyaltyProgramCustomerInclusionMethodology);
            // The choice lists are rebuilt as new collections on every load, after the selections
            // have been set.
            LoyaltyPointsEarningStrategyResources();
            LoyaltyProgramCustomerInclusionMethodologyResources();
        }
        /// <summary>
        /// For Call LoyaltyApplicable API
        /// </summary>
        private void LoyaltyApplicableSetting()
        {
            // Sends only CourseId, UserId and LoyaltyApplicable; the course id is read from
            // ApplicationData at call time, not from the courseId field. The lambda runs when the
            // reply arrives.
            POSApp.Data.Repository.POSDataAccess.SaveTeetimeWebsiteSetting(new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, UserId = userId, LoyaltyApplicable = LoyaltyApplicable }, xx =>
            {
                // A status other than Unauthorized or OK passes both checks, so no alert is shown
                // and nothing changes.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // BeginInvoke queues the parsing and updates on the UI dispatcher, so the
                    // alert and the bound properties are touched on the UI thread.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var apiResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                        // The server message is shown whatever Status is; only Status 1 leads to
                        // the returned record being applied.
                        Common.AlertManager.ShowAlert((apiResponse.Message), null, 2000);
                        IsBusy = false;
                        if (apiResponse.Status == 1)
                        {
                            // The view and the shared settings cache take the server's returned
                            // value, not the value that was sent, so both agree with what was
                            // stored.
                            LoyaltyApplicable = Convert.ToBoolean(apiResponse.Record.LoyaltyApplicable);
                            ApplicationData.Instance.Settings.LoyaltyApplicable = apiResponse.Record.LoyaltyApplicable;
                        }
                    }));
                }
            });
        }
        /// <summary>
        /// For Call LoyaltyPointConversionSetting API
        /// </summary>
        private void SaveLoyaltyPointConversionSetting()
        {
            // Same flow as LoyaltyApplicableSetting, carrying LoyaltyPointConversion as a decimal.
            POSApp.Data.Repository.POSDataAccess.SaveTeetimeWebsiteSetting(new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, UserId = userId, LoyaltyPointConversion = LoyaltyPointConversion }, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var apiResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                        Common.AlertManager.ShowAlert((apiResponse.Message), null, 2000);
                        IsBusy = false;
                        if (apiResponse.Status == 1)
                        {
                            // The returned conversion value replaces the edited one, so the box
                            // shows exactly what the server kept.
                            LoyaltyPointConversion = Convert.ToDecimal(apiResponse.Record.LoyaltyPointConversion);
                            ApplicationData.Instance.Settings.LoyaltyPointConversion = apiResponse.Record.LoyaltyPointConversion;
                        }
                    }));
                }
            });
        }
        /// <summary>
        /// For Call LoyaltyPointsEarningStrategy API
        /// </summary>
        private void SaveLoyaltyPointsEarningStrategy()
        {
            // Removing spaces turns the display text back into the stored code, e.g. "Club Wide
            // Points Per Price Strategy" becomes "ClubWidePointsPerPriceStrategy", the exact
            // string MapLoyaltyPointsEarningStrategyDbValueToUi translates back.
            POSApp.Data.Repository.POSDataAccess.SaveTeetimeWebsiteSetting(new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, UserId = userId, LoyaltyPointsEarningStrategy = SelectLoyaltyPointsEarningStrategy.ToString().Replace(" ", "") }, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var apiResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                        Common.AlertManager.ShowAlert((apiResponse.Message), null, 2000);
                        IsBusy = false;
                        if (apiResponse.Status == 1)
                        {
                            SelectLoyaltyPointsEarningStrategy = MapLoyaltyPointsEarningStrategyDbValueToUi(apiResponse.Record.LoyaltyPointsEarningStrategy);
                            // The cache stores the server value, as settings are loaded
                            // elsewhere; the combo box shows the mapped display text.
                            ApplicationData.Instance.Settings.LoyaltyPointsEarningStrategy = apiResponse.Record.LoyaltyPointsEarningStrategy;
                        }
                    }));
                }
            });
        }
        /// <summary>
        /// For Call LoyaltyProgramCustomerInclusionMethodology API
        /// </summary>
        private void SaveLoyaltyProgramCustomerInclusionMethodology()
        {
            // Same space stripping, e.g. "Customers With Specific Classes Methodology" is sent as
            // "CustomersWithSpecificClassesMethodology".
            POSApp.Data.Repository.POSDataAccess.SaveTeetimeWebsiteSetting(new { CourseId = ApplicationData.Instance.SelectedCourse.Club.ClubId, UserId = userId, LoyaltyProgramCustomerInclusionMethodology = SelectLoyaltyProgramCustomerInclusionMethodology.ToString().Replace(" ", "") }, xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var apiResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<AppSettingsResponse>(xx.Content);
                        Common.AlertManager.ShowAlert((apiResponse.Message), null, 2000);
                        IsBusy = false;
                        if (apiResponse.Status == 1)
                        {
                            SelectLoyaltyProgramCustomerInclusionMethodology = MapLoyaltyProgramCustomerInclusionMethodologyDbValueToUi(apiResponse.Record.LoyaltyProgramCustomerInclusionMethodology);
                            // The cache stores the server value, as settings are loaded
                            // elsewhere; the combo box shows the mapped display text.
                            ApplicationData.Instance.Settings.LoyaltyProgramCustomerInclusionMethodology = apiResponse.Record.LoyaltyProgramCustomerInclusionMethodology;
                        }
                    }));
                }
            });
        }
        /// <summary>
        /// For Get LoyaltyPointsEarningStrategy Lookup Setting
        /// </summary>
        private void LoyaltyPointsEarningStrategyResources()
        {
            // Entries must be the spaced forms of the stored codes, because saving only removes
            // spaces; a new entry needs a matching branch in
            // MapLoyaltyPointsEarningStrategyDbValueToUi.
            LoyaltyPointsEarningStrategyList = new System.Collections.ObjectModel.ObservableCollection<string> { "Club Wide Points Per Price Strategy", "Inventory Specific Strategy" };
        }
        /// <summary>
        /// For Get LoyaltyProgramCustomerInclusionMethodology Lookup Setting
        /// </summary>
        private void LoyaltyProgramCustomerInclusionMethodologyResources()
        {
            // The same rule applies here: each entry with its spaces removed must equal a code
            // handled by MapLoyaltyProgramCustomerInclusionMethodologyDbValueToUi.
            LoyaltyProgramCustomerInclusionMethodologyList = new System.Collections.ObjectModel.ObservableCollection<string> { "Club Wide Customers Methodology", "Customers With Specific Classes Methodology" };
        }

        /// <summary>
        /// Only the two known codes are translated. Any other string, including null, is returned
        /// as is, so an unknown stored code shows as raw text that matches no list entry.
        /// </summary>
        private string MapLoyaltyPointsEarningStrategyDbValueToUi(string dbValue)
        {
            if (dbValue == "ClubWidePointsPerPriceStrategy")
            {
                return "Club Wide Points Per Price Strategy";
            }
            if (dbValue == "InventorySpecificStrategy")
            {
                return "Inventory Specific Strategy";
            }
            return dbValue;
        }

        /// <summary>
        /// Same rule as the strategy mapper, for the two customer inclusion codes; anything else
        /// passes through unchanged.
        /// </summary>
        private string MapLoyaltyProgramCustomerInclusionMethodologyDbValueToUi(string dbValue)
        {
            if (dbValue == "ClubWideCustomersMethodology")
            {
                return "Club Wide Customers Methodology";
            }
            if (dbValue == "CustomersWithSpecificClassesMethodology")
            {
                return "Customers With Specific Classes Methodology";
            }
            return dbValue;
        }
        #endregion
    }
}
