/*
 * Declares, inside the partial ReserveTeeViewModel, a nested delegate type for handlers of a
 * global view load.
 */
using System.ComponentModel.Composition;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using RestSharp;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels
{
    public partial class ReserveTeeViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Delegates
        /// <summary>
        /// A matching handler takes the club, course, terminal location and terminal together in
        /// one call.
        /// </summary>
        public delegate void GlobalViewLoadEventHandler(Club club, Course course, TerminalLocation terminalLocation, Terminal terminal);
        #endregion

    }
}
