/*
 * Modifier category for a food item that groups its MenuOption list with minimum and maximum
 * selection limits and upcharge settings. IsShow and IsReadOnlyModeRow are stored through the
 * Bindable base by string key and are kept out of JSON. The other properties are plain
 * auto-properties with no change notification.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Data.DataModels
{
    public class MenuOptionCategory : Bindable
    {
        /// <summary>
        /// Raised only through RaisePropertyChanged below, which is a no-op with no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public long ClubID { get; set; }
        public long Id { get; set; }
        public long? CourseFoodItemDetailId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Both limits are nullable, so a category may set neither bound, one, or both.
        /// </summary>
        public int? MaxSelectableOptionsLimit { get; set; }
        public int? MinSelectableOptionsLimit { get; set; }
        public bool AvailableForOnDemand { get; set; }
        public int DisplaySequence { get; set; }
        public decimal? UpchargeAmount { get; set; }
        /// <summary>
        /// Nullable alongside UpchargeAmount, so either can be absent independently.
        /// </summary>
        public int? UpchargeAfterSelections { get; set; }

        public string ItemName { get; set; }

        public string ModifierCategory { get; set; }

        public string Department { get; set; }
        public string SubDepartment { get; set; }
        public string CategoryName { get; set; }

        public List<MenuOption> MenuOption { get; set; }

        [JsonIgnore]
        public MenuOptionCategory Clone { get; set; }

        [JsonIgnore]
        public bool IsShow
        {
            // The key string must match between getter and setter, or reads will not see written
            // values.
            get { return GetPropertyValue<bool>("IsShow"); }
            set { SetPropertyValue(value, "IsShow"); }
        }

        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            // Uses the same keyed storage as IsShow, under its own name.
            get { return GetPropertyValue<bool>("IsReadOnlyModeRow"); }
            set { SetPropertyValue(value, "IsReadOnlyModeRow"); }
        }
    }
}
