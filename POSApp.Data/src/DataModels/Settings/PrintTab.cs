/*
 * Models a response that carries a collection of print tabs. Each PrintTab is a Bindable row with
 * ids, a title, a tag, a serial number, a MAC address and an optional buzz-on-printing flag. The
 * flag also has a Yes/No display form.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class PrintTabResponse : BaseResponseBody
    {
        public PrintTabInfo Record { get; set; }
    }
    public class PrintTabInfo
    {
        public ObservableCollection<PrintTab> printerTab { get; set; }
    }
    public class PrintTab : Bindable
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public string Title { get; set; }
        public string Tag { get; set; }
        public string SerialNumber { get; set; }
        public string MacAddress { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }
        public bool? BuzzOnPrinting { get; set; }
        /// <summary>
        /// Returns "Yes" only when BuzzOnPrinting is true; false and null both give "No". The value
        /// is computed and not serialized, and no change notice is raised for it, because
        /// BuzzOnPrinting is a plain auto-property.
        /// </summary>
        [JsonIgnore]
        public string BuzzOnPrintingDisplay
        { 
            get
            {
                if (BuzzOnPrinting == true)
                    return "Yes";
                else
                    return "No";
            }
        }
        /// <summary>
        /// View-only state that JSON does not serialize; DefaultValueAttribute here is metadata
        /// only.
        /// </summary>
        [JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow { get => GetPropertyValue<bool>("IsReadOnlyModeRow"); set => SetPropertyValue(value, "IsReadOnlyModeRow"); }

        PrintTab _backup;
    }
}
