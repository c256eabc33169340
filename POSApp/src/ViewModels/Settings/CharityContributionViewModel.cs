/*
 * Keeps an editable grid of charity contributions for the selected club, each optionally credited
 * to a chart-of-accounts entry. The constructor requests the account list, and OnLoad fetches the
 * charities, drops deleted rows, mirrors them into ApplicationData.Instance.CharityContribution
 * and matches each row to an account by CreditChartOfAccountId. Rows switch between read-only and
 * edit mode through Add, Edit, Cancel and Save. Save and Remove call the server and then reload
 * through OnLoad. A non-OK HTTP status is ignored without an alert, while a failing status field
 * in the body shows the server's Message.
 */
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
	/// <summary>
	/// NonShared makes MEF create a fresh instance for every import, so each view gets its own
	/// lists and commands.
	/// </summary>
	[Export(typeof(CharityContributionViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
	public class CharityContributionViewModel : ViewModelBase, IPartImportsSatisfiedNotification
	{
		private System.Collections.ObjectModel.ObservableCollection<CharityContribution> charityContributionList;

		private System.Collections.ObjectModel.ObservableCollection<CharityContributionChartOfAccounts> chartOfAccountsList;

		public System.Collections.ObjectModel.ObservableCollection<CharityContribution> CharityContributionList
		{
			get
			{
				return charityContributionList;
			}
			set
			{
				charityContributionList = value;
				RaisePropertyChanged("CharityContributionList");
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<CharityContributionChartOfAccounts> ChartOfAccountsList
		{
			get
			{
				return chartOfAccountsList;
			}
			set
			{
				chartOfAccountsList = value;
				RaisePropertyChanged("ChartOfAccountsList");
			}
		}

		public bool IsBusy
		{
			get
			{
				return this.GetPropertyValue<bool>("IsBusy");
			}
			set
			{
				this.SetPropertyValue(value, "IsBusy");
			}
		}

		public ICommand AddCommand { get; set; }

		public ICommand OnLoadCommand { get; set; }

		public ICommand SaveCommand { get; set; }

		public ICommand EditCommand { get; set; }

		public ICommand CancelCommand { get; set; }

		public ICommand RemoveCommand { get; set; }

		public CharityContributionViewModel()
		{
			// The request is asynchronous, so ChartOfAccountsList can still be null when OnLoad's
			// response arrives; rows then get a null SelectedChartOfAccount.
			LoadChartOfAccounts();
			OnLoadCommand = new DelegateCommand(OnLoad);
			AddCommand = new DelegateCommand(Add);
			SaveCommand = new DelegateCommand<CharityContribution>(Save);
			EditCommand = new DelegateCommand<CharityContribution>(Edit);
			CancelCommand = new DelegateCommand<CharityContribution>(Cancel);
			RemoveCommand = new DelegateCommand<CharityContribution>(Remove);
		}

		private void LoadChartOfAccounts()
		{
			try
			{
				POSDataAccess.GetChartOfAccounts(ApplicationData.Instance.SelectedCourse.Club.ClubId, async delegate (IRestResponse x)
				{
					// Results are applied on the UI dispatcher because ChartOfAccountsList is
					// bound to the view.
					await Application.Current.Dispatcher.BeginInvoke((Action)delegate
					{
						if (x.StatusCode != HttpStatusCode.OK)
							return;
						CharityContributionChartOfAccountsBody charityContributionChartOfAccountsBody = JsonConvert.DeserializeObject<CharityContributionChartOfAccountsBody>(x.Content);
						// Only Status 1 replaces the list; a null account array becomes an empty
						// collection, so the binding never sees a null source after a successful
						// load.
						if (charityContributionChartOfAccountsBody.Status == 1)
						{
							if (charityContributionChartOfAccountsBody.Record.ChartOfAccounts != null)
							{
								ChartOfAccountsList = new System.Collections.ObjectModel.ObservableCollection<CharityContributionChartOfAccounts>(charityContributionChartOfAccountsBody.Record.ChartOfAccounts);
							}
							else
							{
								ChartOfAccountsList = new System.Collections.ObjectModel.ObservableCollection<CharityContributionChartOfAccounts>();
							}
						}
						else
						{
							AlertManager.ShowAlert(charityContributionChartOfAccountsBody.Message);
						}
					});
				});
			}
			catch (Exception ex)
			{
				AlertManager.ShowAlert(ex.Message);
			}
		}

		private void Add()
		{
			if (CharityContributionList == null)
			{
				CharityContributionList = new System.Collections.ObjectModel.ObservableCollection<CharityContribution>();
			}
			// Inserting at index 0 puts the new row at the top. Its Id keeps its default, which
			// Cancel's Id > 0 test treats as unsaved, and IsReadOnlyModeRow false opens it for
			// editing.
			CharityContributionList.Insert(0, new CharityContribution
			{
				ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
				IsDeleted = false,
				IsReadOnlyModeRow = false
			});
		}

		private void Cancel(CharityContribution item)
		{
			// A saved row (Id > 0) is rolled back through Reset to the values Edit stored with
			// Backup; an unsaved new row is simply dropped.
			if (item.Id > 0)
			{
				item.Reset();
				item.IsReadOnlyModeRow = true;
			}
			else
			{
				CharityContributionList.Remove(item);
			}
		}

		private void Remove(CharityContribution item)
		{
			// Any answer other than Yes leaves the row and the server untouched.
			if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the Charity? ", "Delete Confirmation", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
			{
				IsBusy = true;
				POSDataAccess.DeleteCharity(item.Id, item.ClubId, delegate (IRestResponse xx)
				{
					// The busy flag is cleared before the status is checked, so every response
					// ends the busy state.
					IsBusy = false;
					if (xx.StatusCode == HttpStatusCode.OK)
					{
						ObjectResponseBody objectResponseBody = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
						if (objectResponseBody.Status == 0)
						{
							AlertManager.ShowAlert(objectResponseBody.Message);
						}
						else
						{
							// The removal is posted to the UI thread and runs later. OnLoad then
							// refetches the whole list, which replaces the collection anyway.
							RunOnMainThread(delegate
							{
								CharityContributionList.Remove(item);
							});
							OnLoad();
							AlertManager.ShowAlert(objectResponseBody.Message);
						}
					}
				});
			}
		}

		public void OnLoad()
		{
			IsBusy = true;
			POSDataAccess.GetCharity(ApplicationData.Instance.SelectedCourse.Club.ClubId, delegate (IRestResponse xx)
			{
				IsBusy = false;
				if (xx.StatusCode == HttpStatusCode.OK)
				{
					CharityContributionResponse charityContributionResponse = JsonConvert.DeserializeObject<CharityContributionResponse>(xx.Content);
					if (charityContributionResponse.Status == 0)
					{
						AlertManager.ShowAlert(charityContributionResponse.Message);
					}
					else if (charityContributionResponse.Record.charityContribution != null)
					{
						if (ApplicationData.Instance.CharityContribution != null && ApplicationData.Instance.CharityContribution.Count > 0)
						{
							ApplicationData.Instance.CharityContribution = null;
						}
						ApplicationData.Instance.CharityContribution = charityContributionResponse.Record.charityContribution.Where((CharityContribution x) => !x.IsDeleted).ToList();
						// The filter runs a second time so the grid and ApplicationData hold
						// separate List instances that share the same row objects.
						List<CharityContribution> list = charityContributionResponse.Record.charityContribution.Where((CharityContribution x) => !x.IsDeleted).ToList();
						CharityContributionList = new System.Collections.ObjectModel.ObservableCollection<CharityContribution>(list);
						foreach (CharityContribution temp in CharityContributionList)
						{
							// Needs ChartOfAccountsList to be loaded already; if it is still null
							// the selection stays null. A row whose account Id has no match gets a null
							// selection.
							temp.SelectedChartOfAccount = ChartOfAccountsList == null ? null : ChartOfAccountsList.Where((CharityContributionChartOfAccounts x) => x.Id == temp.CreditChartOfAccountId).FirstOrDefault();
						}
						// The accounts arrive after the selections above were set, so this refresh
						// does not change them.
						LoadChartOfAccounts();
					}
				}
			});
		}

		public void Save(CharityContribution charityContribution)
		{
			// Only a null name is rejected; an empty string passes this check.
			if (charityContribution.Name == null)
			{
				AlertManager.ShowAlert("Charity cannot be empty");
			}
			else if (CharityContributionList.Where((CharityContribution x) => x.Name == charityContribution.Name && x.Id != charityContribution.Id).FirstOrDefault() != null)
			{
				AlertManager.ShowAlert("Charity already exists");
			}
			else
			{
				// The combo box selection is copied into the id sent to the server; with no
				// selection, null is sent.
				if (charityContribution.SelectedChartOfAccount != null)
				{
					charityContribution.CreditChartOfAccountId = charityContribution.SelectedChartOfAccount.Id;
				}
				else
				{
					charityContribution.CreditChartOfAccountId = null;
				}
				POSDataAccess.AddUpdateCharity(charityContribution, delegate (IRestResponse xx)
				{
					IsBusy = false;
					if (xx.StatusCode == HttpStatusCode.OK)
					{
						CharityContributionResponse charityContributionResponse = JsonConvert.DeserializeObject<CharityContributionResponse>(xx.Content);
						if (charityContributionResponse.Status == 0)
						{
							AlertManager.ShowAlert(charityContributionResponse.Message);
						}
						else
						{
							// On success the row is locked again and the list is reloaded, which
							// replaces this row object with the server's copy.
							charityContribution.SelectedChartOfAccount = ChartOfAccountsList == null ? null : ChartOfAccountsList.Where((CharityContributionChartOfAccounts x) => x.Id == charityContribution.CreditChartOfAccountId).FirstOrDefault();
							charityContribution.IsReadOnlyModeRow = true;
							OnLoad();
							AlertManager.ShowAlert(charityContributionResponse.Message);
						}
					}
				});
			}
		}

		private void Edit(CharityContribution item)
		{
			// Backup stores the current values so that Cancel can restore them with Reset.
			item.Backup();
			item.IsReadOnlyModeRow = false;
		}

		private void RunOnMainThread(Action action)
		{
			// BeginInvoke only queues the action, so the caller continues before it runs.
			Application.Current.Dispatcher.BeginInvoke(action);
		}

		public void OnImportsSatisfied()
		{
		}
	}
}
