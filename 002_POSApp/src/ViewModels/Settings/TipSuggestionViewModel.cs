using System;
using System.Collections.ObjectModel;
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
    /// The tip suggestions of one terminal location: lists, adds, saves and deletes them.
    /// </summary>
    public class TipSuggestionViewModel : ViewModelBase
    {
        private readonly long? locationId;

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        private ObservableCollection<TipSuggestion> tipSuggestions = new ObservableCollection<TipSuggestion>();
        public ObservableCollection<TipSuggestion> TipSuggestions
        {
            get { return tipSuggestions; }
            set { tipSuggestions = value; RaisePropertyChanged("TipSuggestions"); }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        public TipSuggestionViewModel(long? locationId)
        {
            this.locationId = locationId;
            ViewLoadedCommand = new DelegateCommand(Load);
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
            POSDataAccess.GetTipSuggestionList(ApplicationData.Instance.SelectedCourse.Club.ClubId, locationId, x =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<TipSuggestionListResponse>("Get Tip Suggestions");
                if (response != null && response.Record != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        TipSuggestions = new ObservableCollection<TipSuggestion>(response.Record)));
                }
            });
        }

        private void Save(TipSuggestion tipSuggestion)
        {
            if (tipSuggestion == null)
                return;
            IsBusy = true;
            POSDataAccess.SaveTipSuggestion(tipSuggestion, x =>
            {
                IsBusy = false;
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<BaseResponseBody>("Save Tip Suggestion");
                if (response != null)
                {
                    AlertManager.ShowAlert(response.Message);
                    Application.Current.Dispatcher.BeginInvoke(new Action(Load));
                }
            });
        }

        private void Delete(TipSuggestion tipSuggestion)
        {
            if (tipSuggestion == null)
                return;
            if (tipSuggestion.Id == null)
            {
                TipSuggestions.Remove(tipSuggestion);
                return;
            }
            POSDataAccess.DeleteTipSuggestionById(tipSuggestion.Id, x =>
            {
                if (x.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                var response = x.FetchResponse<BaseResponseBody>("Delete Tip Suggestion");
                if (response != null)
                {
                    AlertManager.ShowAlert(response.Message);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => TipSuggestions.Remove(tipSuggestion)));
                }
            });
        }
    }
}
