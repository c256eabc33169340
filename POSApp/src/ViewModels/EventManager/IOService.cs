/*
 * Declares a file service: one member picks a path starting from a default path, and the other
 * opens a path as a stream.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.Views.EventManager;
using System.IO;
using System.Windows;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.EventManager
{
    public interface IOService
    {
        string OpenFileDialog(string defaultPath);
        Stream OpenFile(string path);
    }
}
