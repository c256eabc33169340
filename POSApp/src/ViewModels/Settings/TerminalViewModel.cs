/*
 * Keeps an observable list of the terminals of one club and terminal location, and sends add,
 * rename and delete requests to the server. The constructor copies the given list, using an empty
 * one for null, and stores the club and location ids that add and edit requests carry. Adds and
 * deletes change the local list only when the server's response reports Status 1, and they do so
 * on the UI dispatcher. An edit sends the Title already set on the passed terminal and changes
 * nothing locally. An unauthorized reply to any request goes to the base class's logout instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The terminals of one terminal location: adds, renames and deletes them.
    /// </summary>
    public class TerminalViewModel : ViewModelBase
    {
        /// <summary>
        /// Fixed at construction and sent with every add and edit request.
        /// </summary>
        private readonly int clubId;
        private readonly int terminalLocationId;

        public ICommand AddTerminalCommand { get; set; }
        public ICommand EditTerminalCommand { get; set; }
        public ICommand DeleteTerminalCommand { get; set; }

        private ObservableCollection<Terminal> terminals;
        public ObservableCollection<Terminal> Terminals
        {
            get { return terminals; }
            set { terminals = value; RaisePropertyChanged("Terminals"); }
        }

        private string locationTitle;
        public string LocationTitle
        {
            get { return locationTitle; }
            set { locationTitle = value; RaisePropertyChanged("LocationTitle"); }
        }

        private string newTerminalTitle;
        public string NewTerminalTitle
        {
            get { return newTerminalTitle; }
            set { newTerminalTitle = value; RaisePropertyChanged("NewTerminalTitle"); }
        }

        public TerminalViewModel(List<Terminal> terminals, int clubId, int terminalLocationId)
        {
            // Copying into a new ObservableCollection lets the view see adds and removes, and the
            // caller's list is not changed by them.
            Terminals = new ObservableCollection<Terminal>(terminals ?? new List<Terminal>());
            this.clubId = clubId;
            this.terminalLocationId = terminalLocationId;
            AddTerminalCommand = new DelegateCommand(AddTerminal);
            EditTerminalCommand = new DelegateCommand<Terminal>(EditTerminal);
            DeleteTerminalCommand = new DelegateCommand<Terminal>(DeleteTerminal);
        }

        private void AddTerminal()
        {
            // Blank or whitespace-only names are rejected before any request, and the name is
            // trimmed, so "  Bar 2 " is sent as "Bar 2".
            if (string.IsNullOrWhiteSpace(NewTerminalTitle))
            {
                AlertManager.ShowAlert("Please enter the terminal name");
                return;
            }
            POSDataAccess.AddTerminal(new { clubId, terminalLocationId, title = NewTerminalTitle.Trim() }, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<TerminalSaveResponse>("Add Terminal");
                if (response == null)
                    return;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    AlertManager.ShowAlert(response.Message);
                    // The record returned by the server is added, not a locally built one, so the
                    // new row carries the server's Id, which the edit and delete requests use
                    // later.
                    if (response.Status == 1 && response.Record != null)
                    {
                        Terminals.Add(response.Record);
                        // The input is cleared only on success, so a rejected name stays in the
                        // box for correction.
                        NewTerminalTitle = string.Empty;
                    }
                }));
            });
        }

        private void EditTerminal(Terminal terminal)
        {
            // A null terminal or a blank title sends nothing; the title is sent trimmed, but the
            // object itself keeps its untrimmed text.
            if (terminal == null || string.IsNullOrWhiteSpace(terminal.Title))
                return;
            POSDataAccess.EditTerminal(new { id = terminal.Id, clubId, terminalLocationId, title = terminal.Title.Trim() }, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<BaseResponseBody>("Edit Terminal");
                if (response != null)
                {
                    AlertManager.ShowAlert(response.Message);
                }
            });
        }

        private void DeleteTerminal(Terminal terminal)
        {
            if (terminal == null)
                return;
            // The dialog defaults to No, so only an explicit Yes goes on to the request.
            if (MessageBox.Show("Do you want to delete terminal '" + terminal.Title + "' ?", "Confirm Delete", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
                return;
            POSDataAccess.DeleteTerminal(Convert.ToInt32(terminal.Id), x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<BaseResponseBody>("Delete Terminal");
                if (response == null)
                    return;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    AlertManager.ShowAlert(response.Message);
                    if (response.Status == 1)
                    {
                        // Removes the same Terminal instance that was passed in, and only after
                        // the server reports Status 1.
                        Terminals.Remove(terminal);
                    }
                }));
            });
        }
    }
}
