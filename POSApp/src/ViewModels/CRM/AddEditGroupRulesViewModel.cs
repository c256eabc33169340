	/*
	 * Backs a screen that adds or edits a customer group's rule, which ties the group to a set of
	 * member classes. The constructor gets either an existing GroupRules (edit) or a
	 * GroupRulesListViewModel (add). It copies the group id, fills the rule types and asks the
	 * server for the group's classes in the selected course. The response callback splits those
	 * classes into available and assigned lists, and in edit mode adds the classes named in the
	 * stored rule JSON. AssignedClassHandler and RemovedClassHandler move classes between the
	 * lists locally. The save command turns the assigned member classes into one "Class" rule,
	 * posts it, raises AfterAddEditGroup when the server accepts it and reloads the lists.
	 */
	using Microsoft.Practices.Prism;
	using Microsoft.Practices.Prism.Commands;
	using Microsoft.Practices.Prism.Events;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using POSApp.Common;
	using POSApp.Data.DataModels;
	using POSApp.Data.DataModels.CRM;
	using POSApp.Data.Repository;
	using RestSharp;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Net;
	using System.Windows;
	using System.ComponentModel.Composition;
	using System.Windows.Input;
	using POSApp.ViewModels;

	namespace POSApp.ViewModels.CRM
	{
		[Export(typeof(AddEditGroupRulesViewModel))]
		public class AddEditGroupRulesViewModel : ViewModelBase
		{
			#region  Variables
			/// <summary>
			/// Taken from whichever object the constructor receives and sent with each class query
			/// and each save.
			/// </summary>
			long CustomerGroupId;
			/// <summary>
			/// Set only in edit mode, so in add mode it stays 0 when sent as RuleId on save.
			/// </summary>
			long Id;
			string screenTitile;
			string selectedRulesTypes;
			ObservableCollection<CourseCustomer> courseCustomerList;
			/// <summary>
			/// Must be true before an Accrual class can be assigned; AssignedClassHandler refuses
			/// such a class otherwise.
			/// </summary>
			public bool IsAccrualMethodRecurringBilling;
			public string BillingDay;
			#endregion Variables

			#region Commands
			public ICommand ViewLoadedCommand { get; set; }
			public ICommand RulesTypesChangedCommand { get; set; }
			public ICommand CancelRulesTypesCommand { get; set; }
			public ICommand SaveRulesTypesCommand { get; set; }
			public ICommand RemoveGroupRuleCommand { get; set; }
			#endregion Commands

			#region Import
			[Import]
			public IEventAggregator EventAggregator { get; set; }
			#endregion Import

			#region Event
			/// <summary>
			/// Raised after a save that the server answers with Status 1, with true as sender and
			/// null arguments.
			/// </summary>
			public event EventHandler AfterAddEditGroup;
			#endregion Events
			long classtypeid = 0;

			#region Properties
			/// <summary>
			/// The string passed to RaisePropertyChanged must match the property name, or bound
			/// views stop updating.
			/// </summary>
			public string ScreenTitile
			{
				get { return screenTitile; }
				set
				{
					screenTitile = value;
					RaisePropertyChanged("ScreenTitile");
				}
			}
			public ObservableCollection<string> RulesTypes { get; set; }
			public string SelectedRulesTypes
			{
				get
				{
					return selectedRulesTypes;
				}
				set
				{
					selectedRulesTypes = value;
					RaisePropertyChanged("SelectedRulesTypes");
				}
			}

			public ObservableCollection<CustomerClassTypeModel> AllAvailableMemberClasses
			{
				get { return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
				set { SetPropertyValue(value); }
			}
			public ObservableCollection<CustomerClassTypeModel> AvailableMemberClasses
			{
				get { return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
				set { SetPropertyValue(value); }
			}
			public ObservableCollection<CustomerClassTypeModel> AssignedMemberClasses
			{
				get { return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
				set { SetPropertyValue(value); }
			}
			public ObservableCollection<CustomerClassTypeModel> AvailableCustomerClasses
			{
				get { return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
				set { SetPropertyValue(value); }
			}
			public ObservableCollection<CustomerClassTypeModel> AssignedCustomerClasses
			{
				get { return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
				set { SetPropertyValue(value); }
			}
			/// <summary>
			/// AssignedClassHandler reads this first and falls back to SelectAssignedMemberClass
			/// only when it is null.
			/// </summary>
			public CustomerClassTypeModel SelectAssignedClass { get; set; }
			public ObservableCollection<CustomerClassTypeModel> SelectedCustomerClass
			{
				get { return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
				set { SetPropertyValue(value); }
			}
			public CustomerClassTypeModel SelectAssignedMemberClass { get; set; }
			public DateTime CurrentClubDate { get; set; }
			#endregion Properties

			#region Constructor

			/// <summary>
			/// Picks edit or add mode from the runtime type of obj; when obj is neither type, only
			/// the commands are created and the lists and rule types stay unset.
			/// </summary>
			[ImportingConstructor]
			public AddEditGroupRulesViewModel(object obj)
			{
				GroupRules data = obj as GroupRules;
				if (data != null)
				{
					CustomerGroupId = data.CustomerGroupId;
					Id = data.Id;
					this.ScreenTitile = "Edit Group Rules";
					SelectedCustomerClass = new ObservableCollection<CustomerClassTypeModel>();
					this.LoadPaymnetsType();
					LoadCustomerClasses(obj);
					// Nothing earlier sets the rule type, so it defaults to the first entry,
					// "Class".
					if (this.SelectedRulesTypes == null || SelectedRulesTypes == "")
					{
						this.SelectedRulesTypes = this.RulesTypes[0];
					}
					inticommand();
				}
				else
				{
					var data1 = obj as GroupRulesListViewModel;
					if (data1 != null)
					{
						CustomerGroupId = data1.CustomerGroupId;
						this.ScreenTitile = "Add Group Rules";
						SelectedCustomerClass = new ObservableCollection<CustomerClassTypeModel>();
						this.LoadPaymnetsType();
						this.LoadCustomerClasses(obj);
						if (this.SelectedRulesTypes == null || SelectedRulesTypes == "")
						{
							this.SelectedRulesTypes = this.RulesTypes[0];
						}
					}
					inticommand();
				}
				
			}
			#endregion Constructor

			#region Command Intilization
			void inticommand()
			{
				ViewLoadedCommand = new DelegateCommand(ViewLoaded);
				CancelRulesTypesCommand = new DelegateCommand<object>(OnCancelRulesTypes);
				SaveRulesTypesCommand = new DelegateCommand<object>(OnSaveRulesTypes);
				RemoveGroupRuleCommand = new DelegateCommand<object>(RemoveClassGeneral);
			}
			#endregion Command Intilization

			#region Private Methods

			private void ViewLoaded()
			{

			}
			/// <summary>
			/// Adds "Class" as the single rule type; the constructor reads RulesTypes[0] right
			/// after, so this must run first.
			/// </summary>
			public void LoadPaymnetsType()
			{
				RulesTypes = new ObservableCollection<string>();
				RulesTypes.Add("Class");
			}

			/// <summary>
			/// The lists are rebuilt inside the response callback, so they change only after the
			/// server replies; a non-OK status or a body Status other than 1 leaves them as they
			/// were.
			/// </summary>
			public void LoadCustomerClasses(object obj)
			{
				GroupRules selectedRules = obj as GroupRules;
				try
				{
					long CourseId = ApplicationData.Instance.SelectedCourse.ID;
					POSDataAccess.GetCustomerClasses2(CustomerGroupId, CourseId, null, false, (xx) =>
					{
						if (xx.StatusCode == HttpStatusCode.OK)
						{
							CustomerClassTypeResponse res = JsonConvert.DeserializeObject<CustomerClassTypeResponse>(xx.Content);
							if (res.Status == 1)
							{
								// Every member class sorted by name, whatever its archive or link
								// state.
								AllAvailableMemberClasses = new ObservableCollection<CustomerClassTypeModel>(res.Record.CustomerClassTypeModels.Where(m => m.IsMember == true).OrderBy(m => m.ClassTypeName));

								// Member classes that can still be picked: not archived, and
								// either not yet linked to the group (ID null), inactive, or
								// expired before the club date. Example: an active link that
								// expires tomorrow is left out, while one that expired yesterday
								// is listed again.
								AvailableMemberClasses = new ObservableCollection<CustomerClassTypeModel>(res.Record.CustomerClassTypeModels.Where(x => x.IsMember == true && x.IsArchived == false && (x.ID == null || x.IsActive == false || x.ExpiredDate < CurrentClubDate.Date)).OrderBy(x => x.ClassTypeName));

								// Member classes that already have a link record (ID set),
								// whatever their active or expiry state.
								AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>(res.Record.CustomerClassTypeModels.Where(x => x.IsMember == true && x.ID != null).OrderBy(x => x.ClassTypeName));

								AvailableCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(res.Record.CustomerClassTypeModels.Where(m => m.IsMember == false && m.IsArchived == false).OrderBy(m => m.ClassTypeName));
								#region Edit CusomterConsumption
								// Only a GroupRules carries stored rules; the save path passes the
								// view model, so this block is skipped after a save.
								if (selectedRules != null && selectedRules.RuleJson != null)
								{
									RuleJson r = JsonConvert.DeserializeObject<RuleJson>(JsonConvert.SerializeObject(JObject.Parse(selectedRules.RuleJson)));
									// Only the first rule's type is checked; when it is "Class",
									// the values from every rule are applied.
									if (r != null && r.Rules.Count > 0 && r.Rules.FirstOrDefault().RuleType == "Class")
									{
										// Only a null or empty list is replaced; a filled list
										// keeps the server-linked classes, and the stored ones are
										// appended to it.
										if (AssignedMemberClasses == null || AssignedMemberClasses.Count <= 0)
											AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>();
										foreach (Rule re in r.Rules)
										{
											foreach (RuleValue pt in re.RuleValues)
											{
												// Kept in a field so the filter below reads the
												// class id of the current rule value; each value
												// adds every member class with that id that the
												// list does not hold yet.
												classtypeid = pt.Class;
												AssignedMemberClasses.AddRange(res.Record.CustomerClassTypeModels.Where(m => (m.IsMember == true && m.ClassTypeId == classtypeid)).OrderBy(m => m.ClassTypeName).Except(AssignedMemberClasses));
											}

										}
									}
								}
								#endregion
							}

						}
					});
				}
				catch (Exception ex)
				{
					// Errors raised while starting the request are reported here.
					HandleExceptionErrorMessage(true, ex);
				}
			}

			/// <summary>
			/// Discards local changes by rebuilding every list from the server; the stored rule
			/// classes come back only when the parameter is a GroupRules.
			/// </summary>
			public void OnCancelRulesTypes(object obj)
			{
				LoadCustomerClasses(obj);

			}

			/// <summary>
			/// Expects the command parameter to be this view model: the checks read this instance,
			/// while the rule values and RuleId come from item.
			/// </summary>
			public void OnSaveRulesTypes(object obj)
			{
				AddEditGroupRulesViewModel item = obj as AddEditGroupRulesViewModel;
				if (SelectedRulesTypes == null)
				{
					MessageBox.Show("Please Select Class Type...!");
					return;
				}
				if (AssignedMemberClasses == null || AssignedMemberClasses.Count == 0)
				{
					MessageBox.Show("Please Select At Least One Class");
					return;
				}
				List<RuleValue> RuleValueList = new List<RuleValue>();

				// Adds one rule value per assigned member class, including inactive or expired
				// ones, with no de-duplication. Example: classes with ClassTypeId 3, 3 and 7 give
				// the values 3, 3 and 7 inside a single "Class" rule.
				foreach (CustomerClassTypeModel SelectClass in item.AssignedMemberClasses)
				{
					RuleValueList.Add(new RuleValue { Class = SelectClass.ClassTypeId });
				}

				List<Rule> Rules = new List<Rule>();
				Rules.Add(new Rule { RuleType = "Class", RuleValues = RuleValueList });

				string rulejson = JsonConvert.SerializeObject(new RuleJson { Rules = Rules });
				POSDataAccess.AddEditCustomerGroupRules(new { RuleId = item.Id, CustomerGroupId = CustomerGroupId, RuleJson = rulejson }, (xx) =>
				{
					// Unauthorized logs the user out. OK is handled on the UI thread because it
					// shows an alert and rebuilds bound lists. Any other status shows the generic
					// error.
					if (xx.StatusCode == HttpStatusCode.OK || xx.StatusCode == HttpStatusCode.Unauthorized)
					{
						if (xx.StatusCode == HttpStatusCode.Unauthorized)
						{
							LogoutonUnAuthorizedAccess();
						}
						else
							Application.Current.Dispatcher.BeginInvoke((Action)(() =>
							{
								if (xx.StatusCode == HttpStatusCode.OK)
								{
									var data = POSApp.DataAccessHelper.DataAccessUtility<BaseResponseBody>.DesearlizeResponse(xx);
									if (data.Status == 1)
									{
										if (AfterAddEditGroup != null)
											AfterAddEditGroup(true, null);
										AlertManager.ShowAlert(data.Message);
									}
									// Reloads on any OK reply, even when Status is not 1; obj is
									// the view model here, so the stored rule classes are not
									// applied again.
									LoadCustomerClasses(obj);
									return;
								}
								HandleUnprocessableResponseErrorMessage(true);
							}));
					}
					else
					{
						HandleUnprocessableResponseErrorMessage(true);
					}
				});
			}

			/// <summary>
			/// Adds the selected class to the assigned list for its kind; this changes only local
			/// lists, and nothing is sent until save.
			/// </summary>
			public void AssignedClassHandler()
			{
				CustomerClassTypeModel selectClass = this.SelectAssignedClass ?? this.SelectAssignedMemberClass;
				// A null selection passes this check and is then ignored below.
				if (selectClass?.AccountType == AccountType.Accrual && !IsAccrualMethodRecurringBilling)
				{
					System.Windows.MessageBox.Show("Please turn on the Monthly Billing Recurring toggle setting.");
					return;
				}
				if (selectClass != null)
				{
					if (selectClass.IsMember == true)
					{
						// Only an active, unexpired entry with the same ClassTypeId blocks the
						// add. A class whose earlier link is inactive or expired can therefore be
						// assigned again as a new entry.
						if (AssignedMemberClasses.ToList().Where(x => x.ClassTypeId == selectClass.ClassTypeId && x.IsActive == true && (x.ExpiredDate == null || x.ExpiredDate >= CurrentClubDate.Date)).Count() > 0)
						{
							MessageBox.Show("Current class is already selected. Please Choose other class.");
							return;
						}
						// A fresh copy with ID null marks a link that is not yet saved, so the
						// selected item itself is not changed.
						CustomerClassTypeModel model = new CustomerClassTypeModel
						{
							ID = null,
							ClassTypeId = selectClass.ClassTypeId,
							ClassTypeName = selectClass.ClassTypeName,
							Frequency = selectClass.Frequency,
							IsActive = true,
							IsMember = selectClass.IsMember,
							AccountType = selectClass.AccountType,
							Status = CommonConstants.StatusType.Active,
							ShouldGenerateLedger = true
						};
						AssignedMemberClasses.Add(model);
						// ObservableCollection cannot sort in place, so a sorted copy replaces the
						// list through its setter.
						AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>(AssignedMemberClasses.OrderBy(c => c.ClassTypeName));
					}
					else
					{
						// Set before the duplicate check, so the flag stays true on the selected
						// item even when the item is rejected.
						selectClass.IsActive = true;
						foreach (var item in AssignedCustomerClasses)
						{
							// Non-member duplicates are matched by name rather than ClassTypeId,
							// and the selected instance itself is added.
							if (item.ClassTypeName == selectClass.ClassTypeName)
							{
								MessageBox.Show("Current class is already selected. Please Choose other class.");
								return;
							}
						}
						AssignedCustomerClasses.Add(selectClass);
						AssignedCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(AssignedCustomerClasses.OrderBy(c => c.ClassTypeName));
					}
				}
			}
			private void OnRemoveGroupRule(object obj)
			{
				long Id = (obj as CustomerClassTypeModel).ClassTypeId;
			}

			/// <summary>
			/// A parameter that is not a CustomerClassTypeModel becomes null, and the handler then
			/// does nothing.
			/// </summary>
			private void RemoveClassGeneral(object obj)
			{
				this.RemovedClassHandler(obj as CustomerClassTypeModel);
			}
			/// <summary>
			/// Marks the item inactive and drops it from its assigned list; the removed item is not
			/// added back to any available list.
			/// </summary>
			private void RemovedClassHandler(CustomerClassTypeModel selectRemoveClass)
			{
				if (selectRemoveClass != null)
				{
					selectRemoveClass.IsActive = false;
					if (selectRemoveClass.IsMember == true)
					{
						AssignedMemberClasses.Remove(selectRemoveClass);
						// The first available member class with the same ClassTypeId is flagged
						// inactive with Delete status; if none matches, only the removal happens.
						var dAvailable = AvailableMemberClasses.FirstOrDefault(x => x.ClassTypeId == selectRemoveClass.ClassTypeId);
						if (dAvailable != null)
						{
							dAvailable.IsActive = false;
							dAvailable.Status = CommonConstants.StatusType.Delete;
						}
						// Re-sorting hands the view a new collection, which carries the changed
						// flags of the matched entry.
						AvailableMemberClasses = new ObservableCollection<CustomerClassTypeModel>(AvailableMemberClasses.OrderBy(c => c.ClassTypeName));
					}
					else
					{
						AssignedCustomerClasses.Remove(selectRemoveClass);
						AvailableCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(AvailableCustomerClasses.OrderBy(c => c.ClassTypeName));
					}
				}
			}
			#endregion Private Methods
		}
	}
