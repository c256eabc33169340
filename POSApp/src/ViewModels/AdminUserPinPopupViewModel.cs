/*
 * Loads the current day's register notes for the selected club and course and exposes them for
 * binding. The constructor fills the club name and logo from local club data, but uses a fixed
 * image path and empty text when the environment reads "Local". ViewLoadedCommand runs GetForDate,
 * which raises IsBusy and sends a request for the current date. On an OK reply it rebuilds
 * NotesList and AddedNotesList on the UI dispatcher. An Unauthorized reply logs the user out, an
 * aborted request only clears IsBusy, and any other failure clears IsBusy and shows a message.
 */
using Microsoft.Practices.Prism.Commands;
using POSApp.Data;
using POSApp.Data.DataModels.Helpers;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Configuration;
using POSApp.Views;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;
using RestSharp;
using Newtonsoft.Json;
using System.Net;
using System.Linq;
using Microsoft.Win32;
using POSApp.Common;
using ResponseStatus = RestSharp.ResponseStatus;
using CommonFunctions = POSApp.Data.DataModels.Helpers.CommonFunctions;

namespace POSApp.ViewModels
{
    [Export(typeof(AdminUserPinPopupViewModel))]
    public class AdminUserPinPopupViewModel : ViewModelBase
    {
        AdminUserPinPopup adminUserPinPopup;
		public ICommand ViewLoadedCommand { get; set; }

        private string _addNote;
        public string AddNote
        {
            get { return _addNote; }
            set
            {
                _addNote = value;
                RaisePropertyChanged(nameof(AddNote));
            }
        }
        /// <summary>
        /// Holds the plain note texts from the last load that returned at least one note.
        /// </summary>
        private List<string> _notesList;    


        public List<string> NotesList
        {
            get { return _notesList; }
            set
            {
                _notesList = value;
                RaisePropertyChanged(nameof(NotesList));
            }
        }
        private bool _isBusy;
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }
		
		/// <summary>
		/// The same notes as NotesList, each wrapped in a NotesList object, replaced as a whole
		/// list so its setter raises one change notification.
		/// </summary>
		private List<NotesList> _addedNotesList ;       

        public List<NotesList> AddedNotesList
        {
            get { return _addedNotesList; }
            set
            {
                _addedNotesList = value;
                RaisePropertyChanged(nameof(AddedNotesList));
            }
        }
		private bool isDataLoaded;
		public bool IsDataLoaded
        {
            get
            {
                return isDataLoaded;
            }
            set
            {
                isDataLoaded = value;
                RaisePropertyChanged(nameof(IsDataLoaded));
            }
        }


		private string _selectedCourseText;

        public string SelectedCourseText
        {
            get { return _selectedCourseText; }
            set
            {
                _selectedCourseText = value;
                RaisePropertyChanged(nameof(SelectedCourseText));
            }
        }

        private string _clublogo;

        public string ClubLogo
        {
            get { return _clublogo; }
            set
            {
                _clublogo = value;
                RaisePropertyChanged(nameof(ClubLogo));
            }
        }
        public AdminUserPinPopupViewModel()
        {
            // The club may be null here; the club?. reads below then leave ClubLogo and
            // SelectedCourseText null.
            Data.DataModels.Club club = DataAccess.GetClub();
            if (club != null)
            {
                SelectedCourseText = club.ClubName;
            }
            // The environment check decides the final values, so the club name set just above is
            // overwritten in both branches.
            if (CommonFunctions.GetEnvironment() == "Local")
            {
                ClubLogo = "\\Images\\ellarex_logo1.jpg";
                SelectedCourseText = "";
            }
            else
            {
                ClubLogo = club?.ClubLogo;
                SelectedCourseText = club?.ClubName;
            }
           
			ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        }
		public void ViewLoaded()
        {
            GetForDate();    
        }
        public void GetForDate()
		{
			// These reads run before the try block, so an exception from them is not caught by the
			// handler below.
			var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
			var courseId = ApplicationData.Instance.SelectedCourse.ID;
            DateTime date = DateTime.Now;
			try
			{
                // Set before the request starts; the OK, aborted and other-failure branches of the
                // callback clear it.
                IsBusy = true;
                POSDataAccess.RegisterNoteGetForDate(clubId, courseId, date, response =>
					{
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (response.StatusCode == HttpStatusCode.OK)
						{
							// The body is deserialized before dispatching, so only property
							// updates run on the UI thread.
							var responseData = JsonConvert.DeserializeObject<RegisterNotesDateResponseBody>(response.Content);
							// Bound properties are changed through the dispatcher so WPF bindings
							// are updated from the UI thread.
							Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								if (responseData.Status)
								{
									// This collection is used only to test whether any notes came
									// back.
									var finalRegisterNote = new ObservableCollection<object>(responseData.Record.RegisterNotesList.ToList());
									if (finalRegisterNote.Count > 0)
									{                                        
									    // A new list on each load keeps notes from earlier calls
									    // from piling up; for example, a reply with notes "A" and
									    // "B" yields NotesList ["A","B"] and two AddedNotesList
									    // items.
									    NotesList = new List<string>();
										var notes = new List<NotesList>();
										foreach (var item in responseData.Record.RegisterNotesList)
										{
											NotesList.Add(item.Note);
										}
                                        foreach(var item in this.NotesList)
                                        {
                                            NotesList listitem = new NotesList();
                                            listitem.Note = item;
                                            notes.Add(listitem);
                                        }
                                        this.AddedNotesList = notes;
                                    }
                                    else
									{
										// An empty reply clears AddedNotesList but leaves
										// NotesList with whatever the previous load put there.
										this.AddedNotesList = null;
									}
								}
								// Runs whether or not the reply's Status is true, so a false
								// Status only skips the list update.
								IsBusy = false;
							}));
						}
						else if (response.ResponseStatus == ResponseStatus.Aborted)
						{
							// An aborted request ends quietly, with no message to the user.
							Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								IsBusy = false;
							}));
						}
						else
						{
							IsBusy = false;
							MessageBox.Show("Something went wrong");
							return;
						}
					}
				);
			}
			catch (Exception ex)
			{
				// Shows exceptions raised while setting up and sending the request, titled with
				// the AppDisplayName app setting.
				MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}
    }
}
