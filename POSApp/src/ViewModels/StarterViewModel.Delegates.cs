/*
 * Adds to StarterViewModel a delegate type for handlers that take a club, course, terminal
 * location and terminal in one call.
 */
using System.ComponentModel.Composition;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;

namespace POSApp.ViewModels
{
	public partial class StarterViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
        {
		public delegate void GlobalViewLoadEventHandler(Club club, Course course, TerminalLocation terminalLocation, Terminal terminal);
        }
}
