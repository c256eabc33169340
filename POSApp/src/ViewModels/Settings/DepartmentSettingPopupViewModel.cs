/*
 * Edits department settings in one of two modes chosen at construction. In department mode it
 * lists each tag from DepartmentSettingState.DepartmentTags as a checkbox, checked when the
 * incoming list holds a matching "Tag" entry. In sub-department mode it shows a single printer row
 * and the available printer names. SettingInfo then rebuilds DepartmentSettingInfo records from
 * whatever the user left checked or selected.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.ComponentModel.Composition;
using POSApp.Data.DataModels.Settings;
using POSApp.Models;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// With the NonShared policy, MEF creates a separate instance for each import, so edits in one
    /// popup are not seen by another.
    /// </summary>
    [Export(typeof(DepartmentSettingPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DepartmentSettingPopupViewModel : ViewModelBase
    {
        private ObservableCollection<DepartmentSetting> _departmentSettings;
        private ObservableCollection<SubDepartmentSetting> _subDepartmentSettings;
        private ObservableCollection<string> _printers;
        private string _title = "DEPARTMENT SETTING";
        /// <summary>
        /// The printer picker starts hidden, and only the sub-department branch of the constructor
        /// makes it visible.
        /// </summary>
        private Visibility _printerSettingVisibility = Visibility.Collapsed;

        public string Title
        {
            get => _title;
            set {
                _title = value;
                this.RaisePropertyChanged("Title");
                }
        }

        public ObservableCollection<DepartmentSetting> DepartmentSettings
        {
            get => _departmentSettings;
            set {
                _departmentSettings = value;
                    this.RaisePropertyChanged("DepartmentSettings");
                }
        }

        public ObservableCollection<SubDepartmentSetting> SubDepartmentSettings
        {
            get => _subDepartmentSettings;
            set {
                _subDepartmentSettings = value;
                    this.RaisePropertyChanged("SubDepartmentSettings");
                }
        }

        public ObservableCollection<string> Printers
        {
            get => _printers;
            set {
                _printers = value;
                    this.RaisePropertyChanged("Printers");
                }
        }

        public Visibility PrinterSettingVisibility
        {
            get => _printerSettingVisibility;
            set {
                _printerSettingVisibility = value;
                    this.RaisePropertyChanged("PrinterSettingVisibility");
                }
        }


        /// <summary>
        /// Rebuilt on every read. Checked departments become Key "Tag" with the tag as Value.
        /// Sub-department rows with a printer become Key set to the row's Tag and Value set to the
        /// printer. Unchecked or blank rows are left out, and a null Id becomes 0; for example, a
        /// newly checked tag "A" yields {0, "Tag", "A"}.
        /// </summary>
        public List<DepartmentSettingInfo> SettingInfo
        {
            get
            {
                List<DepartmentSettingInfo> result = new List<DepartmentSettingInfo>();
                if (DepartmentSettings != null)
                {
                    foreach (var departmentSetting in DepartmentSettings)
                    {
                        if (departmentSetting.IsChecked)
                        {
                            result.Add(new DepartmentSettingInfo
                            {
                                Id = departmentSetting.Id.GetValueOrDefault(),
                                Key = "Tag",
                                Value = departmentSetting.Tag
                            });
                        }
                    }
                }

                // SubDepartmentSettings stays null in department mode, so this check keeps the
                // loop from throwing there.
                if (SubDepartmentSettings != null)
                {
                    foreach (var subDepartmentSetting in SubDepartmentSettings)
                    {
                        // A null, empty or whitespace printer means nothing was chosen, so the row
                        // produces no record.
                        if (!string.IsNullOrWhiteSpace(subDepartmentSetting.Printer))
                        {
                            result.Add(new DepartmentSettingInfo
                            {
                                Id = subDepartmentSetting.Id.GetValueOrDefault(),
                                Key = subDepartmentSetting.Tag,
                                Value = subDepartmentSetting.Printer
                            });
                        }
                    }
                }

                return result;
            }
        }
        /// <summary>
        /// departmentSetting must not be null, since SingleOrDefault is called on it. It also
        /// throws InvalidOperationException if two entries match the same tag, or if there are two
        /// "Printer" entries.
        /// </summary>
        public  DepartmentSettingPopupViewModel(List<DepartmentSettingInfo> departmentSetting, bool isSubDepartment = false)
        {
            // Always created, even in sub-department mode, so SettingInfo sees an empty list there
            // rather than null.
            DepartmentSettings = new ObservableCollection<DepartmentSetting>();
            if (!isSubDepartment)
            {
                foreach (var tag in DepartmentSettingState.DepartmentTags)
                {
                    // For example, given input {5, "Tag", "Bar"}, tag "Bar" gets Id 5 and is
                    // checked, while a tag with no match gets a null Id and is unchecked.
                    var departmentSettingInfo = departmentSetting.SingleOrDefault(d => d.Key == "Tag" && d.Value == tag);
                    DepartmentSettings.Add(new DepartmentSetting
                    {
                        Id = departmentSettingInfo?.Id,
                        Tag = tag,
                        IsChecked = departmentSettingInfo != null
                    });
                }
            }
            else
            {
                Title = "SUB DEPARTMENT SETTING";
                PrinterSettingVisibility = Visibility.Visible;
                // When no "Printer" entry exists, the row still appears, with a null Id and a null
                // Printer.
                var subDepartmentSettingInfo = departmentSetting.SingleOrDefault(s => s.Key == "Printer");
                SubDepartmentSettings = new ObservableCollection<SubDepartmentSetting>
                {
                    new SubDepartmentSetting
                    {
                        Id = subDepartmentSettingInfo?.Id,
                        Tag = "Printer",
                        Printer = subDepartmentSettingInfo?.Value
                    }
                };
                // The printer names are placed in a new ObservableCollection, so items added to or
                // removed from it do not change the DepartmentSettingState.Printers collection.
                Printers = new ObservableCollection<string> (DepartmentSettingState.Printers);
            }
        }
    }
}
