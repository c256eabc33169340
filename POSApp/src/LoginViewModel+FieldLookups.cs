/*
 * Loads the login screen's lookup data from the service and spreads it into view-model properties,
 * the shared ApplicationData instance and application resources. Some loaders depend on earlier
 * ones. Terminal details flatten the locations stored by GetTerminalLocations. Terminal print
 * groups filter the groups loaded by GetPrintGroups, and GetPrinters then attaches connections to
 * those groups. Course details, course info and signage images load through ContinueWith; the rest
 * wait on the service. Several loaders return early on a null result and keep their earlier state,
 * while others raise an alert.
 */
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Printing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;
using static System.Windows.Application;

namespace POSApp
{
    public partial class LoginViewModel
    {
        private void GetTerminalLocationDetails()
        {
            // Flattens the terminals of every location in TerminalLocations, so it reflects
            // whatever GetTerminalLocations last stored; locations without terminals were already
            // dropped there.
            Terminals = TerminalLocations.SelectMany(o => o.Terminals).ToObservableCollectionExt();
        }
        private bool UpdateSetting(Setting sett)
        {
            var result = ApplicationData.Instance.Settings.Update(sett);
            // The setting is sent through UpdateDbGlobal only after the local settings store
            // accepts it; a rejected update returns false and sends nothing.
            if (result) { TriggerSignalRUpdate(sett); return true; }
            else return false;
        }
        private bool UpdateSettingWorker(Setting sett)
        {
            var result = ApplicationData.Instance.Settings.Update(sett);
            if (result) { TriggerSignalRUpdateWorker(sett); return true; }
            else return false;
        }
        private void GetCourseDetails()
        {
            // Proceeds only when the terminal has a CourseId and FixedCourse is true or unset,
            // because a null FixedCourse counts as fixed through the ?? true. For example,
            // FixedCourse false skips the fetch even when a CourseId is present.
            if (!((ApplicationData.Instance.Terminal.FixedCourse ?? true) && ApplicationData.Instance.Terminal.CourseId != null)) return;
            Service.GetCourseAsync(ApplicationData.Instance.Terminal.CourseId.ToInt()).ContinueWith(
                data =>
                {
                    // The continuation may run off the UI thread, so the alert goes through the
                    // dispatcher. On failure, ApplicationData.Instance.Course keeps its previous
                    // value.
                    if (data.Result == null) { Application.Current.Dispatcher.Invoke(() => RadWindow.Alert("Failed to fetch Course Details. Try again later.")); return; }
                    ApplicationData.Instance.Course = data.Result;
                });
        }
        private void GetTerminalLocations()
        {
            var locations = Service.GetTerminalLocations(); if (locations == null) return;

            // TerminalLocations keeps only locations with at least one terminal, while
            // _allLocations keeps every location the service returned.
            TerminalLocations = locations.Where(t => t.Terminals.Any()).ToList();
            _allLocations = locations.ToList();
        }
        private void GetCourseUsers()
        {
            var users = Service.GetCourseUsers(); if (users == null) return;

            // Only users with a PIN and an Active value of exactly "Yes" are kept; they are then
            // split by the Caddie flag into cashiers and caddies.
            users = users.Where(u => u.Pin != null && u.Active == "Yes").ToObservableCollectionExt();
            Cashiers = users.Where(u => u.Caddie == false).ToObservableCollectionExt();
            Caddies = users.Where(u => u.Caddie == true).ToObservableCollectionExt();
        }
        private void GetPrintGroups()
        {
            // A null service result becomes an empty collection, so GetTerminalPrintGroups can
            // filter PrintGroups without a null check.
            ApplicationData.Instance.PrintGroups = Service.GetPrintGroups()?.OrderBy(p => p.SortOrder).ToObservableCollectionExt() ?? new ObservableCollectionExt<PrintGroup>();
        }
        private void GetTerminalPrintGroups()
        {
            // Keeps the groups whose GroupName is "Terminal". GetPrinters attaches printer
            // connections to exactly these groups, so this must run before it.
            lstTerminalPrintGroups = ApplicationData.Instance.PrintGroups.Where(o => o.GroupName == "Terminal").ToObservableCollectionExt();

        }
        private void GetSettings()
        {
            var settings = Service.GetSettings();
            // A null result leaves settingsList and EditSettings as they were. Below, a setting
            // survives only when it is active, its first value is active, and its module and
            // module group are each absent or active.
            if (settings == null) return;

            // Sort the settings based on the SortOrder property
            var sortedSettings = SortListAlphabetically(
                settings
                .Where(s => s.SettingValues != null && s.Active == 1)
                .Where(s => s.SettingValues.Length > 0 && s.SettingValues.First().Active == 1)
                .Where(s => s.Module == null || s.Module.Active == 1)
                .Where(s => s.ModuleGroup == null || s.ModuleGroup.Active == 1)
                .ToList(),
                s => s.SortOrder);

            // Populate the ObservableCollection in the sorted order
            settingsList = new ObservableCollectionExt<Setting>(sortedSettings);
            if (!settingsList.Any()) return;
            // EditSettings gets its own collection over the same Setting objects. Edits to an item
            // show in both lists, but adding or removing items in one list leaves the other
            // unchanged. An empty filtered list returned above, so EditSettings keeps its old
            // contents in that case.
            EditSettings = new ObservableCollectionExt<Setting>(settingsList.ToList());

            // Every "Active_Theme" setting gets a handler that reapplies the Telerik theme
            // whenever any of its properties changes.
            settingsList.Where(st => st.VariableName == "Active_Theme").ToList().ForEach(st =>
            {
                st.PropertyChanged += (o, e) =>
                    {
                        if (st.SettingValues == null) return;
                        // The theme name comes from the first "Active_Theme" setting and its first
                        // active value. If no value is active, active_theme is null.
                        var active_theme = settingsList.Where(se => se.VariableName == "Active_Theme").FirstOrDefault()?.SettingValues.Where(sv => sv.Active == 1).FirstOrDefault()?.SettingValueName;
                        StyleManager.ChangeTheme(Current.Resources, active_theme);
                    };
            });
        }
        /// <summary>
        /// Orders by the numeric key, not by name. Settings with a key come first in ascending
        /// order, and those with a null key follow in their original order. For keys 3, null, 1 the
        /// result is 1, 3, null. OrderBy is stable, so equal keys keep their input order.
        /// </summary>
        private static List<Setting> SortListAlphabetically(List<Setting> list, Func<Setting, int?> keySelector)
        {
            // Separate nullables from non-nullables
            var nonNullableSettings = list.Where(s => keySelector(s).HasValue).ToList();
            var nullableSettings = list.Where(s => !keySelector(s).HasValue).ToList();

            // Sort non-nullables by the sort order
            var sortedNonNullables = nonNullableSettings.OrderBy(keySelector).ToList();

            // Combine non-nullables and nullables
            var sortedList = sortedNonNullables.Concat(nullableSettings).ToList();

            return sortedList;
        }
        private void GetSignageImages()
        {
            Service.GetImagesForTerminalAsync(ApplicationData.Instance.Terminal.TerminalId).ContinueWith((data) =>
            {
                var recs = data.Result;
                if (recs == null || !recs.Any()) return;

                recs.ToList().ForEach(i =>
                {
                    var assets_dir = Current.Resources["dir_Assets"].ToString();
                    var img_path = Path.Combine(assets_dir, i.Name);
                    // An image whose name would resolve outside the dir_Assets folder, for example
                    // through "..", is skipped without being written or added as a brush.
                    if (!IsInsideFolder(assets_dir, img_path)) return;
                    File.WriteAllBytes(img_path, i.Image);

                    if (Current.Resources[i.Name] == null)
                    {
                        Current.Resources.Add(i.Name, img_path.ToImageBrush());
                    }
                    else
                    {
                        Current.Resources[i.Name] = img_path.ToImageBrush();
                    }
                });
            });
        }
        private static bool IsInsideFolder(string baseDir, string path)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            // The trailing separator stops a sibling folder from matching. With root
            // "C:\app\Assets\", the check accepts "C:\app\Assets\logo.png" but rejects
            // "C:\app\Assets2\logo.png" and "C:\app\logo.png". An empty base directory stands for
            // the current directory, and the comparison ignores case.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        private void GetPrinters()
        {
            var printers = Service.GetPrinters();
            // A null result raises an alert and leaves ApplicationData.Instance.Printers
            // unchanged.
            if (printers == null) { RadWindow.Alert("Failed to fetch Printer Details. Try again later."); return; }

            printers = printers.Where(p => p.Active == 1);

            var _printers = new ObservableCollectionExt<Printer>();

            foreach (var printer in printers)
            {
                // Keeps the first active printer of each name and drops later duplicates. For
                // printers A, B, A only the first A and B remain.
                if (_printers.Any(i => i.PrinterName == printer.PrinterName && i.Active == 1)) continue;
                _printers.Add(printer);
            }

            ApplicationData.Instance.Printers = _printers;

            try
            {
                // Each terminal print group receives at most one connection: the first one the
                // service returns for it. Any exception in this section is caught and ends the
                // method, and groups processed before it keep their connections.
                if (lstTerminalPrintGroups != null)
                {
                    if (lstTerminalPrintGroups.Count == 0) return;
                    foreach (var printgroup1 in lstTerminalPrintGroups)
                    {
                        if (printgroup1 == null) continue;

                        var connection = Service.GetPrinterConnections(printgroup1.PrintGroupName_Id);

                        if (connection != null)
                        {
                            if (connection.Count > 0)
                            {
                                var connectionItem = connection[0];


                                ListOfPrinters lst = new ListOfPrinters { PrinterName = connectionItem.PrinterName };


                                // PrintHostWindows is overwritten for every group that has a
                                // connection, even when that printer is rejected below, so the
                                // last such group wins.
                                ApplicationData.Instance.Terminal.PrintHostWindows = connectionItem.Host;

                                if (connectionItem != null)
                                {
                                    if (connectionItem.PrinterName != null)
                                    {
                                        string allPrinters = string.Join(";", ApplicationData.Instance.Printers.Select(p => p.PrinterName).ToArray());

                                        if (lst.PrinterName != null)
                                        {
                                            if (lst.PrinterName.Length > 0)
                                            {
                                                lst.PrinterConnId_Id = connectionItem.Printerconnection_Id;
                                                lst.PrinterConID = connectionItem.PrinterConnection1;

                                                // The name is matched as a substring of all printer
                                                // names joined by semicolons. With printers
                                                // "Kitchen;Bar", a connection naming "Bar" is
                                                // accepted, and so is one naming "Kit".
                                                if (allPrinters.IndexOf(lst.PrinterName) != -1)
                                                {
                                                    printgroup1.printers.Add(new PrinterConnection
                                                    {
                                                        PrinterConnection1Id = connectionItem.Printerconnection_Id,
                                                        PrinterName = lst.PrinterName,
                                                        PrinterConnection1 = lst.PrinterConID,
                                                        AutoPrint = connectionItem.AutoPrint,
                                                        OrientationOverride = connectionItem.OrientationOverride,
                                                        PrintersBins = connectionItem.PrintersBins,
                                                        HostId = connectionItem.HostId,
                                                        Host = connectionItem.Host,
                                                        OpenCashDrawer = connectionItem.OpenCashDrawer,
                                                        PrintGroup = connectionItem.PrintGroup

                                                    });
                                                }


                                            }

                                        }


                                    }
                                }
                            }
                        }

                    }


                }

                return;


            }
            catch (Exception)
            {

                return;
            }
        }
        private void GetCourseInfo()
        {
            Service.GetCourseVariablesAsync(ApplicationData.Instance.Terminal.CourseId).ContinueWith(
                data =>
                {
                    var variables = data.Result;
                    if (variables == null) { Application.Current.Dispatcher.Invoke(() => RadWindow.Alert("Failed to fetch Course Info. Try again later.")); return; }

                    ApplicationData.Instance.CourseVariable = variables;

                    Current.Resources["_course_name"] = ApplicationData.Instance.CourseVariable?.CourseName ?? "";

                    Current.Resources["_course_directions"] = !variables.UseCourseDirections ? "" : ApplicationData.Instance.CourseVariable?.CourseDirections ?? "";

                    Current.Resources["_course_address_1"] = ApplicationData.Instance.CourseVariable?.Address1 ?? "";

                    Current.Resources["_course_address_2"] = ApplicationData.Instance.CourseVariable?.Address2 ?? "";

                    Current.Resources["_course_address_city"] = ApplicationData.Instance.CourseVariable?.City ?? "";

                    Current.Resources["_course_address_state"] = ApplicationData.Instance.CourseVariable?.State ?? "";

                    Current.Resources["_course_address_zip"] = ApplicationData.Instance.CourseVariable?.Zip ?? "";

                    Current.Resources["_course_phone"] = ApplicationData.Instance.CourseVariable?.Phone ?? "";

                    // The course number comes from ApplicationData.Instance.Course, which
                    // GetCourseDetails fills asynchronously. It is blank while Course is null, for
                    // example before that fetch completes.
                    Current.Resources["_course_course_no"] = ApplicationData.Instance.Course?.CourseNumber ?? "";

                });
        }
        private void GetPrintMessages()
        {
            var messages = Service.GetPrintMessages();
            if (messages == null) return;

            // Each resource holds the message's GroupName followed by its MessageValue; a null
            // part is replaced by a "does not exist" notice in the text. The Any check means the
            // resource is only set when the message exists.
            if (messages.Any(pm => pm.Message.Equals("SIGN UP CONFIRMATION ADDRESS"))) AddResourceItem(Application.Current.Resources, "SIGN-UP-CONFIRMATION-ADDRESS", (messages.FirstOrDefault(pm => pm.Message.Equals("SIGN UP CONFIRMATION ADDRESS")) ?.GroupName ?? string.Format("PrintGroup \"Sign Up Confirmation Address\" does not exist\n")) + (messages.FirstOrDefault(pm => pm.Message.Equals("SIGN UP CONFIRMATION ADDRESS")) ?.MessageValue ?? string.Format("Message \"Sign Up COnfirmation Address\" does not exist\n")));

            if (messages.Any(pm => pm.Message.Equals("BALL RACK CHARGE"))) AddResourceItem(Application.Current.Resources, "BALL-RACK-CHARGE", (messages.FirstOrDefault(pm => pm.Message.Equals("BALL RACK CHARGE")) ?.GroupName ?? "PrintGroup \"Ball Rack Charge\" doesnot exist\n") + (messages.FirstOrDefault(pm => pm.Message.Equals("BALL RACK CHARGE")) ?.MessageValue ?? "Message \"Ball Rack Charge\" does not exist\n"));

            // The reservation label format is not set here. It is written only when a "RESERVATION
            // LABEL" print group raises PropertyChanged, and it uses the messages captured by this
            // call.
            ApplicationData.Instance.PrintGroups.Where(pp => pp.PrintGroupName.Equals("RESERVATION LABEL")).ToList().ForEach(pg => pg.PropertyChanged += (o, e) =>
                {
                    if (messages.Any(pm => pm.Message.Equals("RESERVATION LABEL FORMAT"))) AddResourceItem(Application.Current.Resources, "RESERVATION-LABEL-FORMAT", (messages.FirstOrDefault(pm => pm.Message.Equals("RESERVATION LABEL FORMAT")) ?.GroupName ?? "PrintGroup \"Reservation Label Format\" does not exist\n") + (messages.FirstOrDefault(pm => pm.Message.Equals("RESERVATION LABEL FORMAT")) ?.MessageValue ?? "Message \"Reservation Label Format\" does not exist\n"));

                }
                );

        }
        public void GetCourses()
        {
            var courses = Service.GetCourses();
            // The course list only gates the offline-order refresh; on null an alert shows and the
            // offline order is left as is.
            if (courses == null) { RadWindow.Alert("Failed to fetch Course Details. Try again later."); return; }

            // Builds a new offline order for the terminal, saves it and reads it back from
            // storage, so the copy in memory is the one just loaded.
            ApplicationData.Instance.OfflineOrder.LoadNewOffline(Terminal);

            ApplicationData.Instance.SaveOfflineOrderToStorage();

            ApplicationData.Instance.LoadOfflineOrderFromStorage();
        }
        private void GetExtendedPricing()
        {

            var stdPricing = Service.GetExtPricingForTermNo(Terminal.DefaultTermId.ToInt());

            stdPricing.ToList().ForEach(pri =>
            {
                var pricing_vm = new TermExtPricingViewModel(pri);

                // The list is created on first use and after that only appended to, so repeated
                // calls accumulate entries.
                if (StdPricingAvailable == null) StdPricingAvailable = new List<TermExtPricingViewModel>();

                StdPricingAvailable.Add(pricing_vm);
            });
        }
    }
}
