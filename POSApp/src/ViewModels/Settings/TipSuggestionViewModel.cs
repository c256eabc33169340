/*
 * Lists, adds, saves and deletes tip suggestions for one location of the selected course's club,
 * built on SettingsRowsViewModelBase, which supplies the commands and IsBusy set here. Load
 * replaces TipSuggestions with the server's list. A save that gets a response runs Load again
 * through ShowAndDispatch, while a delete removes only that row. New rows exist only in the
 * collection until they are saved.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The tip suggestions of one terminal location: lists, adds, saves and deletes them.
    /// </summary>
    public class TipSuggestionViewModel : SettingsRowsViewModelBase
    {
        /// <summary>
        /// Nullable, and passed as given both to new rows and to the list request.
        /// </summary>
        private readonly long? locationId;

        private ObservableCollection<TipSuggestion> tipSuggestions = new ObservableCollection<TipSuggestion>();
        public ObservableCollection<TipSuggestion> TipSuggestions
        {
            get { return tipSuggestions; }
            set { tipSuggestions = value; RaisePropertyChanged("TipSuggestions"); }
        }

        public TipSuggestionViewModel(long? locationId)
        {
            this.locationId = locationId;
            ViewLoadedCommand = new DelegateCommand(Load);
            // New rows get the current club and this location but no Id, which is how Delete tells
            // unsaved rows apart.
            AddCommand = new DelegateCommand(() => TipSuggestions.Add(new TipSuggestion
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                LocationId = locationId
            }));
            SaveCommand = new DelegateCommand<TipSuggestion>(Save);
            DeleteCommand = new DelegateCommand<TipSuggestion>(Delete);
        }

        private void Load()
        {
            IsBusy = true;
            POSDataAccess.GetTipSuggestionList(ApplicationData.Instance.SelectedCourse.Club.ClubId, locationId, OnReply<TipSuggestionListResponse>("Get Tip Suggestions", response =>
            {
                if (response.Record != null)
                {
                    // The collection is replaced rather than filled, so rows added but not yet
                    // saved are dropped on each load.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        TipSuggestions = new ObservableCollection<TipSuggestion>(response.Record)));
                }
            }));
        }

        private void Save(TipSuggestion tipSuggestion)
        {
            if (tipSuggestion == null)
                return;
            IsBusy = true;
            POSDataAccess.SaveTipSuggestion(tipSuggestion, OnReply<BaseResponseBody>("Save Tip Suggestion", response => ShowAndDispatch(response, Load)));
        }

        private void Delete(TipSuggestion tipSuggestion)
        {
            if (tipSuggestion == null)
                return;
            // A row without an Id was never saved, so it is only taken out of the list and no
            // request is sent.
            if (tipSuggestion.Id == null)
            {
                TipSuggestions.Remove(tipSuggestion);
                return;
            }
            POSDataAccess.DeleteTipSuggestionById(tipSuggestion.Id, OnReply<BaseResponseBody>("Delete Tip Suggestion", response => ShowAndDispatch(response, () => TipSuggestions.Remove(tipSuggestion)), false));
        }
    }
}
