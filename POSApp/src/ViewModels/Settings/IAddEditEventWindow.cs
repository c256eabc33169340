/*
 * Declares what an event add/edit window exposes to its view model: the CourseEvent being edited,
 * the window mode, a way to close it and a nullable dialog result.
 */
using POSApp.Data;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.EventManager;
using POSApp.ViewModels.Members;
using POSApp.Views.Members;
using POSApp.Views.Settings;
using Xceed.Wpf.Toolkit;
using System.ServiceModel.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls.GridView;
using System.Printing;

namespace POSApp.ViewModels.Settings
{
    public interface IAddEditEventWindow
    {
        CourseEvent Event { get; set; }
        WindowMode Mode { get; set; }
        void Close();
        /// <summary>
        /// This has the same type as WPF Window.DialogResult, so a WPF window can implement it
        /// directly.
        /// </summary>
        bool? DialogResult { get; set; }
    }
}
