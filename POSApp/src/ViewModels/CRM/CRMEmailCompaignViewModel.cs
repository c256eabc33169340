/*
 * Runs a step-by-step e-mail campaign editor: create a campaign, pick recipients, choose and edit
 * a template, then send it. Each step appears as a pair of Enable and Selected flags bound to the
 * view. Every server call goes through POSDataAccess with a callback that checks for HTTP 200 and
 * then deserializes the body, and several callbacks queue their UI work through the application
 * dispatcher. CampaignId is the shared state that gates the steps: the step setters send the user
 * back or forward depending on whether it is set. Recipient picks collect in TempRecipients,
 * survive paging and searching through the check/uncheck helpers, and become Recipients only when
 * the user confirms them.
 */
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using Customer = POSApp.Data.DataModels.CRM.Customer;
using POSApp.Data.Repository;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using POSApp.DialogWindows.CRM;
using Telerik.Windows.Controls.Map;
using System.Printing;
#region About Html To Xaml
using RichTextEditor.Converters;
#endregion

namespace POSApp.ViewModels.CRM
{
	/// <summary>
	/// Registered with MEF under its own type. NonShared makes the container build a new instance
	/// for every import, so each opened view gets its own campaign state instead of sharing one.
	/// </summary>
	[Export(typeof(CRMEmailCompaignViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class CRMEmailCompaignViewModel : ViewModelBase
	{
		#region Properties And Variables

		/// <summary>
		/// Scratch buffer for OnImportHtml: it holds the HTML while the px and pt units are
		/// stripped, and is reset to empty once TemplateHtml has been set.
		/// </summary>
		public string fullxaml;
		/// <summary>
		/// Pieces produced by the Regex.Split calls in OnImportHtml before they are joined back
		/// together.
		/// </summary>
		public string[] resultAboutHtmlToXaml;

		/// <summary>
		/// MEF fills both imports by property injection after construction, so they are still null
		/// inside the constructor.
		/// </summary>
		[Import]
		public IRegionManager RegionManager { get; set; }

		[Import]
		public IServiceLocator ServiceLocator { get; set; }

		public ICommand ViewLoadedCommand { get; set; }
		public ICommand ViewGroupsCommand { get; set; }
		public ICommand CloseViewGroupPopupCommand { get; set; }
		public ICommand StartEditingCommand { get; set; }
		public ICommand ChooseAudienceCommand { get; set; }
		public ICommand NextCustomerCommand { get; set; }
		public ICommand PrevCustomerCommand { get; set; }
		public ICommand SearchCustomerCommand { get; set; }
		public ICommand ClearSearchCommand { get; set; }
		public ICommand ImportHtmlCommand { get; set; }
		public ICommand ViewTemplateCommad { get; set; }
		public ICommand UseTemplateCommad { get; set; }
		public ICommand SendCampaignCommand { get; set; }
		public ICommand AddCustomerToCampaignCommand { get; set; }
		public ICommand SaveTemplateCommand { get; set; }
		public ICommand SenderDetailsCommand { get; set; }
		public ICommand CancelCampaignCommand { get; set; }
		public ICommand CancelCommand { get; set; }

		/// <summary>
		/// One-based page number sent to the customers endpoint. LoadNextCustomers and
		/// LoadPrevCustomers change it before their request, and turning on IsAllCustomer resets it
		/// to 1.
		/// </summary>
		private long _currentPage = 1;
		public long CurrentPage
		{
			get { return _currentPage; }
			set
			{
				_currentPage = value;
				RaisePropertyChanged("currentPage");
			}
		}

		/// <summary>
		/// Number of customers requested per page in every GetCustomers call.
		/// </summary>
		private long pageSize = 35;
		/// <summary>
		/// Total page count reported by the server with each page of customers. LoadNextCustomers
		/// compares CurrentPage to it to hide the Next button on the last page.
		/// </summary>
		private long totalPages;
		public long TotalPages
		{
			get { return totalPages; }
			set
			{
				totalPages = value;
				RaisePropertyChanged("TotalPages");
			}
		}

		/// <summary>
		/// HTML of the campaign body. OnImportHtml fills it, OnSaveTemplate uploads it, and
		/// ClearCampaignData and OnCancelCampaign empty it.
		/// </summary>
		private string templateHtml;
		public string TemplateHtml
		{
			get { return templateHtml; }
			set
			{
				templateHtml = value;
				RaisePropertyChanged("TemplateHtml");
			}
		}

		/// <summary>
		/// Name typed for OnSearchCustomer. OnClearSearch and turning on IsAllCustomer empty it.
		/// </summary>
		private string searchText;
		public string SearchText
		{
			get { return searchText; }
			set
			{
				searchText = value;
				RaisePropertyChanged("SearchText");
			}
		}

		/// <summary>
		/// Unit tokens that OnImportHtml removes after digits. Each array holds one entry, and only
		/// that first element is used.
		/// </summary>
		public string[] stringSeparators = new string[] { "px" };
		public string[] stringSeparators1 = new string[] { "pt" };

		// Choose Audience
		private bool isAllCustomer;
		/// <summary>
		/// Turning this on restarts the customer list: the search text is cleared, paging returns
		/// to page 1, and LoadCustomers fetches that page. Turning it off changes only the flag.
		/// </summary>
		public bool IsAllCustomer
		{
			get { return isAllCustomer; }
			set
			{
				isAllCustomer = value;

				if (IsAllCustomer)
				{
					SearchText = string.Empty;
					CurrentPage = 1;
					LoadCustomers();
				}

				RaisePropertyChanged("IsAllCustomer");
			}
		}

		private bool isSelectGroup;
		/// <summary>
		/// Turning this on calls LoadGroupMembers, which fetches the club's customer groups into
		/// Groups. Turning it off leaves Groups as it is.
		/// </summary>
		public bool IsSelectGroup
		{
			get { return isSelectGroup; }
			set
			{
				isSelectGroup = value;

				if (IsSelectGroup)
				{
					LoadGroupMembers();
				}

				RaisePropertyChanged("IsSelectGroup");
			}
		}

		private bool isChildWindowOpen;
		public bool IsChildWindowOpen
		{
			get { return isChildWindowOpen; }
			set
			{
				isChildWindowOpen = value;
				RaisePropertyChanged("IsChildWindowOpen");
			}
		}

		private string msg;
		public string Msg
		{
			get { return msg; }
			set
			{
				msg = value;
				RaisePropertyChanged("Msg");
			}
		}

		//Campaign Name
		private string campaignName;
		public string CampaignName
		{
			get { return campaignName; }
			set
			{
				campaignName = value;
				RaisePropertyChanged("CampaignName");
			}
		}

		//Campaign Id
		private string campaignId;
		public string CampaignId
		{
			get { return campaignId; }
			set
			{
				campaignId = value;
				RaisePropertyChanged("CampaignId");
			}
		}

		private string campaignType;
		public string CampaignType
		{
			get { return campaignType; }
			set
			{
				campaignType = value;
				RaisePropertyChanged("CampaignType");
			}
		}

		/// <summary>
		/// Raised before each server call and lowered inside the success branch of its callback, so
		/// a non-200 response leaves it set.
		/// </summary>
		private bool isBusy;
		public bool IsBusy
		{
			get { return isBusy; }
			set
			{
				isBusy = value;
				RaisePropertyChanged("IsBusy");
			}
		}

		private bool isCustomerSelected;
		public bool IsCustomerSelected
		{
			get { return isCustomerSelected; }
			set
			{
				isCustomerSelected = value;
				RaisePropertyChanged("IsCustomerSelected");
			}
		}

		/// <summary>
		/// The setter raises no PropertyChanged. Bindings therefore see changes made to the
		/// existing collection, such as the Add calls in OnLoaded, but not a replaced instance.
		/// </summary>
		private ObservableCollection<Model> groupColl;
		public ObservableCollection<Model> GroupColl
		{
			get { return groupColl; }
			set
			{
				groupColl = value;
			}
		}

		/// <summary>
		/// Customer groups for the club, replaced on each LoadGroupMembers call. GroupCheckUnCheck
		/// then re-marks the groups that are already picked.
		/// </summary>
		private ObservableCollection<CustomersGroup> groups;
		public ObservableCollection<CustomersGroup> Groups
		{
			get { return groups; }
			set
			{
				groups = value;
				RaisePropertyChanged("Groups");
			}
		}

		private CustomersGroup selectedGroup;
		public CustomersGroup SelectedGroup
		{
			get { return selectedGroup; }
			set
			{
				selectedGroup = value;
				RaisePropertyChanged("SelectedGroup");
			}
		}

		private ObservableCollection<CustomersGroupMember> groupMembers;
		public ObservableCollection<CustomersGroupMember> GroupMembers
		{
			get { return groupMembers; }
			set
			{
				groupMembers = value;
				RaisePropertyChanged("GroupMembers");
			}
		}

		/// <summary>
		/// Current page of customers. Each load or search replaces it with new objects, which is
		/// why CustomerCheckUnCheck has to restore IsSelected from TempRecipients afterwards.
		/// </summary>
		private ObservableCollection<Customer> customers;
		public ObservableCollection<Customer> Customers
		{
			get { return customers; }
			set
			{
				customers = value;
				RaisePropertyChanged("Customers");
			}
		}

		/// <summary>
		/// Recipients confirmed by OnAddCustomersToCampaign, each holding either an e-mail for a
		/// member or a group Id. OnUseTemplate and OnViewUseTemplate send this collection together
		/// with the template choice.
		/// </summary>
		private ObservableCollection<Recipient> _recipients;
		public ObservableCollection<Recipient> Recipients
		{
			get { return _recipients; }
			set
			{
				_recipients = value;
				RaisePropertyChanged("Recipients");
			}
		}

		/// <summary>
		/// Pending picks from the audience step, holding Customer and CustomersGroup objects in one
		/// list typed as object. Later code matches them by CustomerId or Id rather than by
		/// reference.
		/// </summary>
		private ObservableCollection<object> _tempRecipients;
		public ObservableCollection<object> TempRecipients
		{
			get { return _tempRecipients; }
			set
			{
				_tempRecipients = value;
				RaisePropertyChanged("TempRecipients");
			}
		}

		/// <summary>
		/// Like GroupColl, its setter raises no change notification.
		/// </summary>
		private ObservableCollection<ModelTemp> viewGroupColl;
		public ObservableCollection<ModelTemp> ViewGroupColl
		{
			get { return viewGroupColl; }
			set
			{
				viewGroupColl = value;
			}
		}

		/// <summary>
		/// OnViewGroups opens it after the members load, and OnCloseViewGroupPopup closes it. The
		/// constructor starts it closed.
		/// </summary>
		private bool isViewGroupPopUp;
		public bool IsViewGroupPopUp
		{
			get { return isViewGroupPopUp; }
			set
			{
				isViewGroupPopUp = value;
				RaisePropertyChanged("IsViewGroupPopUp");
			}
		}


		//Email Campaign
		private bool isSendCampaignPopup;
		public bool IsSendCampaignPopup
		{
			get { return isSendCampaignPopup; }
			set
			{
				isSendCampaignPopup = value;
				RaisePropertyChanged("IsSendCampaignPopup");
			}
		}

		/// <summary>
		/// Filled by LoadTemp during construction.
		/// </summary>
		private ObservableCollection<TempCustomer> tempCustomerCollection;
		public ObservableCollection<TempCustomer> TempCustomerCollection
		{
			get { return tempCustomerCollection; }
			set
			{
				tempCustomerCollection = value;
				RaisePropertyChanged("TempCustomerCollection");
			}
		}


		/// <summary>
		/// Enable flags for the workflow steps. Only this first step starts enabled; the step
		/// setters, OnStartEditing and the two reset routines switch the others on and off.
		/// </summary>
		private bool isCampaignEnable = true;
		public bool IsCampaignEnable
		{
			get { return isCampaignEnable; }
			set
			{
				isCampaignEnable = value;
				RaisePropertyChanged("IsCampaignEnable");
			}
		}

		private bool isChooseAudienceEnable;
		public bool IsChooseAudienceEnable
		{
			get { return isChooseAudienceEnable; }
			set
			{
				isChooseAudienceEnable = value;
				RaisePropertyChanged("IsChooseAudienceEnable");
			}
		}

		private bool isSelectTemplateEnable;
		public bool IsSelectTemplateEnable
		{
			get { return isSelectTemplateEnable; }
			set
			{
				isSelectTemplateEnable = value;
				RaisePropertyChanged("IsSelectTemplateEnable");
			}
		}

		private bool isEditTemplateEnable;
		public bool IsEditTemplateEnable
		{
			get { return isEditTemplateEnable; }
			set
			{
				isEditTemplateEnable = value;
				RaisePropertyChanged("IsEditTemplateEnable");
			}
		}

		private bool isSendCampaignEnable;
		public bool IsSendCampaignEnable
		{
			get { return isSendCampaignEnable; }
			set
			{
				isSendCampaignEnable = value;
				RaisePropertyChanged("IsSendCampaignEnable");
			}
		}

		private bool isTrackResultsEnable;
		public bool IsTrackResultsEnable
		{
			get { return isTrackResultsEnable; }
			set
			{
				isTrackResultsEnable = value;
				LoadTrackResults();
				RaisePropertyChanged("IsTrackResultsEnable");
			}
		}

		// Steps Selection
		private bool isCampaignSelected;
		/// <summary>
		/// Selecting the first step when a campaign already exists shows a message and moves the
		/// user to the audience step instead. With no campaign, it enables the audience step and
		/// disables the three later ones. The audience setter can send the user back here, and the
		/// two redirects cannot loop because each fires only for the opposite state of CampaignId.
		/// </summary>
		public bool IsCampaignSelected
		{
			get { return isCampaignSelected; }
			set
			{
				isCampaignSelected = value;
				if (IsCampaignSelected)
				{
					if (!string.IsNullOrEmpty(CampaignId))
					{
						MessageBox.Show("Campaign already created");
						IsChooseAudienceSelected = true;
					}
					else
					{
						IsChooseAudienceEnable = true;
						IsSelectTemplateEnable = false;
						IsEditTemplateEnable = false;
						IsSendCampaignEnable = false;

					}
				}
				RaisePropertyChanged("IsCampaignSelected");
			}
		}

		private bool isChooseAudienceSelected;
		/// <summary>
		/// Selecting the audience step needs a campaign. Without CampaignId, the flag is set back
		/// to false and the first step is selected. With one, all customers load from page 1 and
		/// the template step is enabled.
		/// </summary>
		public bool IsChooseAudienceSelected
		{
			get { return isChooseAudienceSelected; }
			set
			{
				isChooseAudienceSelected = value;
				if (IsChooseAudienceSelected)
				{
					if (string.IsNullOrEmpty(CampaignId))
					{
						MessageBox.Show("Please create Campaign first");
						IsChooseAudienceSelected = false;
						IsCampaignSelected = true;
					}
					else
					{
						IsAllCustomer = true;
						IsSelectTemplateEnable = true;
					}
				}
				RaisePropertyChanged("IsChooseAudienceSelected");
			}
		}

		private bool isSelectTemplateSelected;
		/// <summary>
		/// Any assignment, true or false, fetches the template list through LoadSelectTemplate and
		/// enables the edit step. OnAddCustomersToCampaign sets it to move the user forward.
		/// </summary>
		public bool IsSelectTemplateSelected
		{
			get { return isSelectTemplateSelected; }
			set
			{
				isSelectTemplateSelected = value;

				LoadSelectTemplate();
				IsEditTemplateEnable = true;
				RaisePropertyChanged("IsSelectTemplateSelected");
			}
		}

		private bool isEditTemplateSelected;
		/// <summary>
		/// Only a true value loads the campaign's HTML through LoadEditTemplate, but any assignment
		/// enables the send step.
		/// </summary>
		public bool IsEditTemplateSelected
		{
			get { return isEditTemplateSelected; }
			set
			{
				isEditTemplateSelected = value;

				if (isEditTemplateSelected)
				{
					LoadEditTemplate();
				}		
				IsSendCampaignEnable = true;

				RaisePropertyChanged("IsEditTemplateSelected");
			}
		}

		private bool isSendCampaignSelected;
		public bool IsSendCampaignSelected
		{
			get { return isSendCampaignSelected; }
			set
			{
				isSendCampaignSelected = value;

				if (IsSendCampaignSelected)
				{
					// Reassigning TemplateHtml to itself raises its PropertyChanged again, so
					// views bound to the HTML refresh when the send step is shown.
					TemplateHtml = TemplateHtml;
				}
				RaisePropertyChanged("IsSendCampaignSelected");
			}
		}

		private bool isTrackResultsSelected;
		public bool IsTrackResultsSelected
		{
			get { return isTrackResultsSelected; }
			set
			{
				isTrackResultsSelected = value;
				LoadTrackResults();
				RaisePropertyChanged("IsTrackResultsSelected");
			}
		}

		private ObservableCollection<Recipient> recipientsDetails;
		/// <summary>
		/// Filled only by LoadTypeId.
		/// </summary>
		public ObservableCollection<Recipient> RecipientsDetails
		{
			get { return recipientsDetails; }
			set
			{
				recipientsDetails = value;
				RaisePropertyChanged("RecipientsDetails");
			}
		}

		/// <summary>
		/// Template list for the template step, replaced by LoadSelectTemplate from the response's
		/// Record.
		/// </summary>
		private ObservableCollection<MailChimpTemplate> mailChimpTemplates;
		public ObservableCollection<MailChimpTemplate> MailChimpTemplates
		{
			get { return mailChimpTemplates; }
			set
			{
				mailChimpTemplates = value;
				RaisePropertyChanged("MailChimpTemplates");
			}
		}

		private MailChimpHtml _mailChimpHtml;

		/// <summary>
		/// Latest campaign HTML record returned by EditCampaignTemplate, set by LoadEditTemplate
		/// and onUsetemplate.
		/// </summary>
		public MailChimpHtml MailChimpHtmlFile
		{
			get
			{
				return _mailChimpHtml;
			}
			set
			{
				_mailChimpHtml = value;
				RaisePropertyChanged("MailChimpHtmlFile");
			}
		}

		private Visibility isPrevButtonVisible;
		public Visibility IsPrevButtonVisible
		{
			get { return isPrevButtonVisible; }
			set
			{
				isPrevButtonVisible = value;
				RaisePropertyChanged("IsPrevButtonVisible");
			}
		}

		/// <summary>
		/// The constructor does not set this, so it starts at Visibility.Visible, the enum's
		/// default value. Only IsPrevButtonVisible is collapsed up front.
		/// </summary>
		private Visibility isNextButtonVisible;
		public Visibility IsNextButtonVisible
		{
			get { return isNextButtonVisible; }
			set
			{
				isNextButtonVisible = value;
				RaisePropertyChanged("IsNextButtonVisible");
			}
		}
		/// <summary>
		/// LoadEditTemplate sets this to true before fetching HTML, and nothing in this class sets
		/// it back.
		/// </summary>
		private bool isToUpdateBindingGolfOuting;
		public bool IsToUpdateBindingGolfOuting
		{
			get
			{
				return isToUpdateBindingGolfOuting;
			}
			set
			{
				isToUpdateBindingGolfOuting = value;
				RaisePropertyChanged("IsToUpdateBindingGolfOuting");
			}
		}

		/// <summary>
		/// LoadEditTemplate raises this with the campaign HTML as the sender argument and null
		/// event args, so handlers must read the HTML from sender.
		/// </summary>
		public event EventHandler OnEditTemplate;


		///Send Campaign
		private string title;
		public string Title
		{
			get { return title; }
			set
			{
				title = value;
				RaisePropertyChanged("Title");
			}
		}

		///Send Campaign
		private string subjectLine;
		public string SubjectLine
		{
			get { return subjectLine; }
			set
			{
				subjectLine = value;
				RaisePropertyChanged("SubjectLine");
			}
		}

		///Send Campaign
		private string senderName;
		public string SenderName
		{
			get { return senderName; }
			set
			{
				senderName = value;
				RaisePropertyChanged("SenderName");
			}
		}

		///Send Campaign
		private string senderEmail;
		public string SenderEmail
		{
			get { return senderEmail; }
			set
			{
				senderEmail = value;
				RaisePropertyChanged("SenderEmail");
			}
		}

		///Send Campaign
		private string replyEmail;
		/// <summary>
		/// Unlike the other sender fields, this setter raises no change notification.
		/// </summary>
		public string ReplyEmail
		{
			get { return replyEmail; }
			set
			{
				replyEmail = value;
			}
		}

		///Send Campaign
		private System.Nullable<DateTime> scheduleCampaignDate;
		public System.Nullable<DateTime> ScheduleCampaignDate
		{
			get { return scheduleCampaignDate; }
			set
			{
				scheduleCampaignDate = value;
				RaisePropertyChanged("scheduleCampaignDate");
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Collections are created before InitCommand and LoadTemp, so later Clear and Add calls
		/// never see null. Groups, Customers and GroupMembers stay null until their first load.
		/// </summary>
		public CRMEmailCompaignViewModel()
		{
			IsViewGroupPopUp = false;
			GroupColl = new ObservableCollection<Model>();

			RecipientsDetails = new ObservableCollection<Recipient>();

			Recipients = new ObservableCollection<Recipient>();
			TempRecipients = new ObservableCollection<object>();

			IsPrevButtonVisible = Visibility.Collapsed;

			InitCommand();
			LoadTemp();
		}

		#endregion

		#region LOAD


		/// <summary>
		/// Wires each command to its handler. The DelegateCommand&lt;object&gt; commands receive
		/// the bound item, such as a CustomersGroup, Customer or template row, as their parameter.
		/// </summary>
		public void InitCommand()
		{
			ViewLoadedCommand = new DelegateCommand(OnLoaded);
			StartEditingCommand = new DelegateCommand(OnStartEditing);
			ChooseAudienceCommand = new DelegateCommand<object>(OnChooseAudience);
			ViewGroupsCommand = new DelegateCommand<object>(OnViewGroups);

			AddCustomerToCampaignCommand = new DelegateCommand(OnAddCustomersToCampaign);
			CloseViewGroupPopupCommand = new DelegateCommand(OnCloseViewGroupPopup);

			SearchCustomerCommand = new DelegateCommand(OnSearchCustomer);
			ClearSearchCommand = new DelegateCommand(OnClearSearch);

			ImportHtmlCommand = new DelegateCommand(OnImportHtml);

			ViewTemplateCommad = new DelegateCommand<object>(OnViewTemplate);
			UseTemplateCommad = new DelegateCommand<object>(OnUseTemplate);

			SendCampaignCommand = new DelegateCommand(OnSendCampaign);

			SaveTemplateCommand = new DelegateCommand(OnSaveTemplate);

			SenderDetailsCommand = new DelegateCommand<object>(OnSenderDetails);

			CancelCampaignCommand = new DelegateCommand(OnCancelCampaign);

			CancelCommand = new DelegateCommand(OnCancel);
		}

		/// <summary>
		/// Clears only the two inputs of the first step. An already created campaign and its picks
		/// remain.
		/// </summary>
		public void OnCancel()
		{
			CampaignName = string.Empty;
			SubjectLine = string.Empty;
		}
		/// <summary>
		/// Posts the title, subject and sender fields for the club. On HTTP 200 the sender popup
		/// closes and IsBusy is cleared; otherwise both stay as they were.
		/// </summary>
		private void OnSenderDetails(object obj)
		{
			POSDataAccess.NewCampaign(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Title, SubjectLine, SenderName, SenderEmail }, xx =>
			{
				if (xx.StatusCode == HttpStatusCode.OK)
				{
					var response = JsonConvert.DeserializeObject<CustomersGroupMemberResponseBody>(xx.Content);
					IsBusy = false;
					IsSendCampaignPopup = false;
				}
			});
		}

		/// <summary>
		/// Asks for confirmation and, on Yes, performs the same reset as ClearCampaignData.
		/// </summary>
		private void OnCancelCampaign()
		{
			if (MessageBox.Show("Do you really want to cancel the campaign ?", "Fenvoria", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{
				// CampaignId must be emptied before IsCampaignSelected is set. Otherwise that
				// setter would see an existing campaign, show its message and jump to the audience
				// step.
				CampaignId = string.Empty;
				CampaignName = string.Empty;
				TemplateHtml = string.Empty;

				Recipients.Clear();
				TempRecipients.Clear();

				// Steps Selection
				IsCampaignSelected = true;

				// These flags are set after the step setter because that setter enables the
				// audience step. This turns it back off, leaving only the first step available.
				IsCampaignEnable = true;
				IsChooseAudienceEnable = false;
				IsSelectTemplateEnable = false;
				IsEditTemplateEnable = false;
				IsSendCampaignEnable = false;
			}
		}

		/// <summary>
		/// Builds seven fixed TempCustomer rows, differing only in Status, into a new collection.
		/// </summary>
		public void LoadTemp()
		{
			TempCustomerCollection = new ObservableCollection<TempCustomer>();
			TempCustomerCollection.Add(new TempCustomer() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example", Status = "Unsubscribed" });
			TempCustomerCollection.Add(new TempCustomer() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example", Status = "Unsubscribed" });
			TempCustomerCollection.Add(new TempCustomer() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example", Status = "Opened" });
			TempCustomerCollection.Add(new TempCustomer() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example", Status = "Unsubscribed" });
			TempCustomerCollection.Add(new TempCustomer() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example", Status = "Unopened" });
			TempCustomerCollection.Add(new TempCustomer() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example", Status = "Unsubscribed" });
			TempCustomerCollection.Add(new TempCustomer() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example", Status = "Unsubscribed" });
		}

		/// <summary>
		/// Starts the same create-campaign request as the start-editing command.
		/// </summary>
		public void LoadCampaign()
		{
			OnStartEditing();
		}

		public void LoadChooseAudience()
		{
		}

		/// <summary>
		/// Clears RecipientsDetails, fills it with one Member entry and one Group entry with fixed
		/// Id values, and returns the collection as object for use in a request body.
		/// </summary>
		public object LoadTypeId()
		{
			RecipientsDetails.Clear();

			RecipientsDetails.Add(new Recipient()
			{
				Type = "Member",
				Id = "member@mail.example"
			});

			RecipientsDetails.Add(new Recipient()
			{
				Type = "Group",
				Id = "YOUR_GROUP_ID"
			});

			return RecipientsDetails;
		}

		/// <summary>
		/// Sends the entries from LoadTypeId as the campaign's recipients. IsBusy is cleared only
		/// on HTTP 200.
		/// </summary>
		public void AddCustomersToCampaign()
		{
			IsBusy = true;

			POSDataAccess.EditMailchimpCampaign(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, CampaignId, Recipients = LoadTypeId() }, xx =>
			{
				if (xx.StatusCode == HttpStatusCode.OK)
				{
					IsBusy = false;
				}
			});
		}

		/// <summary>
		/// Fetches the club's templates. On HTTP 200 the response's Record becomes
		/// MailChimpTemplates.
		/// </summary>
		public void LoadSelectTemplate()
		{
			IsBusy = true;

			POSDataAccess.GetListOfTemplates(ApplicationData.Instance.SelectedCourse.Club.ClubId, xx =>
			{
				if (xx.StatusCode == HttpStatusCode.OK)
				{
					MailChimpTemplateResponseBody response = JsonConvert.DeserializeObject<MailChimpTemplateResponseBody>(xx.Content);
					MailChimpTemplates = new ObservableCollection<MailChimpTemplate>(response.Record);
					IsBusy = false;
				}
			});
		}

		/// <summary>
		/// Fetches the current HTML of the campaign in CampaignId and hands it to the view through
		/// OnEditTemplate on the UI dispatcher. IsBusy is cleared after the handler runs, so the
		/// busy indicator also covers loading the HTML into the editor.
		/// </summary>
		public void LoadEditTemplate()
		{
			IsBusy = true;

			IsToUpdateBindingGolfOuting = true;

			POSDataAccess.EditCampaignTemplate(ApplicationData.Instance.SelectedCourse.Club.ClubId, CampaignId, xx =>
			{
				if (xx.StatusCode == HttpStatusCode.OK)
				{
					MailChimpHtmlResponseBody response = JsonConvert.DeserializeObject<MailChimpHtmlResponseBody>(xx.Content);

					// Status 1 is the service's success flag. When the HTML is empty or the status
					// is not 1, IsBusy is cleared without updating the editor.
					if (response.Status == 1)
					{
						MailChimpHtmlFile = response.Record;

						if (!string.IsNullOrEmpty(MailChimpHtmlFile.Html))
						{
							Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								if (OnEditTemplate != null)
								{
									OnEditTemplate(MailChimpHtmlFile.Html, null);
								}

								IsBusy = false;
							}));
						}
						else
						{
							IsBusy = false;
						}
					}
					else
					{
						IsBusy = false;
						MessageBox.Show(response.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
					}
				}
			});
		}

		/// <summary>
		/// Asks the server to send the campaign and reads the response as raw JSON. On HTTP 200 its
		/// Message is shown, and only a Status of 1 resets the workflow through ClearCampaignData.
		/// </summary>
		public void OnSendCampaign()
		{
			IsBusy = true;

			POSDataAccess.SendCampaignData(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, CampaignId }, xx =>
			{
				if (xx.StatusCode == HttpStatusCode.OK)
				{
					JObject responseJson = JObject.Parse(xx.Content);
					string message = responseJson.SelectToken("Message").Value<JValue>().ToString();

					Application.Current.Dispatcher.BeginInvoke(new Action(() =>
					{
						AlertManager.ShowAlert(message);
						IsBusy = false;

						// Status is compared as text, so both a JSON number 1 and a string "1"
						// pass.
						if (responseJson.SelectToken("Status").Value<JValue>().ToString() == "1")
						{
							ClearCampaignData();
						}
					}));
				}
			});
		}

		/// <summary>
		/// Resets the workflow after a successful send: the identifiers, name and HTML are emptied,
		/// all picks are dropped, and only the first step stays enabled. As in OnCancelCampaign,
		/// CampaignId has to be cleared before IsCampaignSelected is set.
		/// </summary>
		private void ClearCampaignData()
		{
			CampaignId = string.Empty;
			CampaignName = string.Empty;
			TemplateHtml = string.Empty;

			Recipients.Clear();
			TempRecipients.Clear();

			// Steps Selection
			IsCampaignSelected = true;

			IsCampaignEnable = true;
			IsChooseAudienceEnable = false;
			IsSelectTemplateEnable = false;
			IsEditTemplateEnable = false;
			IsSendCampaignEnable = false;
		}

		/// <summary>
		/// Uploads TemplateHtml for the current campaign with a fixed Title. Status 1 moves to the
		/// send step; any other status shows the server's message.
		/// </summary>
		public void OnSaveTemplate()
		{
			IsBusy = true;

			POSDataAccess.AddEditedCampaignContent(new { CampaignId, ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, Title = "Test Email from Sample Club", TemplateHtml },
				xx =>
				{
			if (xx.StatusCode == HttpStatusCode.OK)
			{
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					var response = JsonConvert.DeserializeObject<MailChimpHtmlResponseBody>(xx.Content);

					if (response.Status == 1)
					{
						IsSendCampaignSelected = true;
					}
					else
					{
						MessageBox.Show(response.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
					}
				}));
				// IsBusy is cleared right after the UI work is queued, not after it runs, and only
				// on HTTP 200.
				IsBusy = false;
					}
				});
			}

			public void LoadTrackResults()
			{
            }

			/// <summary>
			/// Reloads page 1 of all customers. TempRecipients is replaced with an empty
			/// collection, so every pending pick is dropped and CustomerCheckUnCheck has nothing to
			/// re-mark.
			/// </summary>
			private void OnClearSearch()
			{
				SearchText = string.Empty;

				IsBusy = true;
				POSDataAccess.GetCustomers(new
				{
					CourseId = ApplicationData.Instance.SelectedCourse.ID,
					PageSize = pageSize,
					CurrentPageNumber = 1
				}, xx =>
				{
					if (xx.StatusCode == HttpStatusCode.OK)
					{
						var response = JsonConvert.DeserializeObject<CustomerResponseBody>(xx.Content);
						Customers = new ObservableCollection<Customer>(response.Record);
						TotalPages = response.TotalPages;
						CurrentPage = response.Page;
						TempRecipients = new ObservableCollection<object>();
						CustomerCheckUnCheck();

						IsBusy = false;
					}
				});
			}

			/// <summary>
			/// Searches by name within the selected course and replaces Customers with the matches.
			/// TotalPages, CurrentPage and the paging buttons are left untouched.
			/// </summary>
			private void OnSearchCustomer()
			{
				if (string.IsNullOrEmpty(SearchText))
				{
					MessageBox.Show("Please enter the Customer name", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
					return;
				}

				IsBusy = true;

				POSDataAccess.SearchCustomer(SearchText, ApplicationData.Instance.SelectedCourse.ID.ToString(), xx =>
				{
					if (xx.StatusCode == HttpStatusCode.OK)
					{
						var response = JsonConvert.DeserializeObject<CustomerResponseBody>(xx.Content);
						Customers = new ObservableCollection<Customer>(response.Record);
						CustomerCheckUnCheck();
						IsBusy = false;
					}
				});
			}

			/// <summary>
			/// Restores check marks after Customers has been replaced. For each pending pick that
			/// is a Customer, the customer on the current page with the same CustomerId gets
			/// IsSelected set. Picks that are not on the page stay in the list but are not shown,
			/// and any exception is reported in a message box.
			/// </summary>
			private void CustomerCheckUnCheck()
			{
				try
				{
					foreach (var item in TempRecipients)
					{
					// Looks up the first entry equal to item and keeps it only if it is a
					// Customer, so groups in the list are skipped here.
					var data = TempRecipients.Where(x => x.Equals(item)).Select(s => s).FirstOrDefault() as Customer;

						if (data != null)
						{
						var value = Customers.Where(x => x.CustomerId == data.CustomerId).Select(s => s).FirstOrDefault();
						
						if (value != null) { value.IsSelected = true; }
					}
					}
				}
				catch (Exception Ex)
				{
					MessageBox.Show(Ex.Message);
				}
			}

			/// <summary>
			/// Same restore step for Groups: each pending CustomersGroup marks the group with the
			/// same Id. It runs after Groups is reloaded.
			/// </summary>
			private void GroupCheckUnCheck()
			{
				try
				{
					foreach (var item in TempRecipients)
					{
						var data = TempRecipients.Where(x => x.Equals(item)).Select(s => s).FirstOrDefault() as CustomersGroup;

						if (data != null)
						{
							var value = Groups.Where(x => x.Id == data.Id).Select(s => s).FirstOrDefault();

							if (value != null) { value.IsSelected = true; }
						}
					}
				}
				catch (Exception Ex)
				{
					MessageBox.Show(Ex.Message);
				}
			}

			private void OnCloseViewGroupPopup()
			{
				IsViewGroupPopUp = false;
			}

			/// <summary>
			/// Keeps TempRecipients in step with a checkbox the user just toggled. obj is the
			/// Customer or CustomersGroup whose IsSelected already holds the new state. Every
			/// change made while enumerating is followed by return, so the loop never advances over
			/// a modified collection.
			/// </summary>
			private void OnChooseAudience(object obj)
			{
				if (TempRecipients == null)
				{
					TempRecipients = new ObservableCollection<object>();
				}

				// This is an exact type match, so a subclass of CustomersGroup or Customer falls
				// through both branches and is ignored.
				if (obj.GetType() == typeof(CustomersGroup))
				{
					var data = (CustomersGroup)obj;

					if (TempRecipients.Count > 0)
					{
						// Only the first CustomersGroup in the list decides the outcome. Example:
						// the picks hold group 5 and the user ticks group 7. Since 5 differs from
						// 7 and 7 is selected, 7 is added. When 7 is unticked later, 5 is met
						// first again, and the Id lookup below finds and removes 7.
						foreach (var item in TempRecipients)
						{
							if (item.GetType() == typeof(CustomersGroup))
							{
								if ((item as CustomersGroup).Id == data.Id)
								{
									if (data.IsSelected == false)
									{
										TempRecipients.Remove(item);
										return;
									}
									else { break; }
								}
								else
								{
									if (data.IsSelected == true)
									{
										TempRecipients.Add(data);
										return;
									}
									else
									{
										// The lookup is by Id because the toggled object can be a
										// different instance from the stored one. When nothing
										// matches, removing null leaves the collection unchanged.
										var value = TempRecipients.OfType<CustomersGroup>().Where(x => x.Id == data.Id).FirstOrDefault();
										TempRecipients.Remove(value);
										return;
									}
								}
							}
						}

						// Reached when the list held only customers, or when the first group was
						// this one and is still selected. The Any check prevents a duplicate
						// entry.
						if (data.IsSelected && !TempRecipients.OfType<CustomersGroup>().Any(x => x.Id == data.Id))
						{
							TempRecipients.Add(data);
						}
					}
					else
					{
						// With an empty list, the group is added without checking IsSelected.
						TempRecipients.Add(data);
						return;
					}
				}
				else if (obj.GetType() == typeof(Customer))
				{
					var data = obj as Customer;

					// A customer without a usable address is unticked and rejected before the
					// picks change.
					if (string.IsNullOrEmpty(data.Email))
					{
						data.IsSelected = false;
						MessageBox.Show("Invalid Email!", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}


					if (!Regex.IsMatch(data.Email, @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$"))
					{
						data.IsSelected = false;
						MessageBox.Show("Invalid Email!", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}

					if (TempRecipients.Count > 0)
					{
						// Same first-match rule as for groups, keyed on CustomerId.
						foreach (var item in TempRecipients)
						{
							if (item.GetType() == typeof(Customer))
							{
								if ((item as Customer).CustomerId == data.CustomerId)
								{
									if (data.IsSelected == false)
									{
										TempRecipients.Remove(item);
										return;
									}
									else { break; }
								}
								else
								{
									if (data.IsSelected == true)
									{
										TempRecipients.Add(data);
										return;
									}
									else
									{
										var value = TempRecipients.OfType<Customer>().Where(x => x.CustomerId == data.CustomerId).FirstOrDefault();
										TempRecipients.Remove(value);
										return;
									}
								}
							}
						}

						if (data.IsSelected && !TempRecipients.OfType<Customer>().Any(x => x.CustomerId == data.CustomerId))
						{
							TempRecipients.Add(data);
						}
					}
					else
					{
						// As with groups, an empty list takes the customer without checking
						// IsSelected.
						TempRecipients.Add(data);
						return;
					}
				}
			}

			private void OnAddCustomersToCampaign()
			{
				// Turns the pending picks into Recipients. Customers become Member entries keyed
				// by e-mail, and anything else is treated as a group keyed by its Id. Recipients
				// is cleared first, so running this again rebuilds it from the current picks.
				if (TempRecipients?.Count > 0)
				{
					Recipients.Clear();
					foreach (var item in TempRecipients)
					{
						if (item.GetType() == typeof(Customer))
						{
							var data = item as Customer;

							Recipients.Add(new Recipient()
							{
								Id = data.Email,
								Type = Recipient.RecipientType.Member
							});
						}
						else
						{
							// Anything that is not exactly a Customer is cast to CustomersGroup.
							// OnChooseAudience only ever adds those two types to TempRecipients.
							var data = (item as CustomersGroup);

							Recipients.Add(new Recipient()
							{
								Id = data.Id.ToString(),
								Type = Recipient.RecipientType.Group
							});
						}
					}

					// Setting this loads the template list and enables the edit step. Recipients
					// itself is sent later, when a template is used or viewed.
					IsSelectTemplateSelected = true;
				}
				else
				{
					MessageBox.Show("At least one recipient must be selected!", "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				}
			}

			/// <summary>
			/// Opens the member popup for the clicked group. Its Id is passed to GetCustomer, and
			/// the returned members fill GroupMembers; the popup opens only on HTTP 200.
			/// </summary>
			private void OnViewGroups(object obj)
			{
				SelectedGroup = obj as CustomersGroup;

				IsBusy = true;

				POSDataAccess.GetCustomer(SelectedGroup.Id, xx =>
				{
					if (xx.StatusCode == HttpStatusCode.OK)
					{
						var response = JsonConvert.DeserializeObject<CustomersGroupMemberResponseBody>(xx.Content);
						GroupMembers = new ObservableCollection<CustomersGroupMember>(response.Record.CustomersGroupMembers);
						IsBusy = false;

						IsViewGroupPopUp = true;
					}
				});
			}

			/// <summary>
			/// Each call builds a new ten-row collection, assigns it to ViewGroupColl and returns
			/// it. Callers therefore get separate instances, and ViewGroupColl ends up pointing at
			/// the last one built.
			/// </summary>
			private ObservableCollection<ModelTemp> LoadViewGroups()
			{
				ViewGroupColl = new ObservableCollection<ModelTemp>();
				ViewGroupColl.Add(new ModelTemp() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example" });
				ViewGroupColl.Add(new ModelTemp() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example" });
				ViewGroupColl.Add(new ModelTemp() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example" });
				ViewGroupColl.Add(new ModelTemp() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example" });
				ViewGroupColl.Add(new ModelTemp() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example" });
				ViewGroupColl.Add(new ModelTemp() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example" });
				ViewGroupColl.Add(new ModelTemp() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example" });
				ViewGroupColl.Add(new ModelTemp() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example" });
				ViewGroupColl.Add(new ModelTemp() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example" });
				ViewGroupColl.Add(new ModelTemp() { FirstName = "Alex", Lastname = "Sample", Email = "alex.sample@mail.example" });
				return ViewGroupColl;
			}

			/// <summary>
			/// Adds ten Model rows to GroupColl, each with its own collection from LoadViewGroups.
			/// GroupColl is never cleared here, so every load event appends another ten.
			/// </summary>
			private void OnLoaded()
			{
				GroupColl.Add(new Model() { Name = "Group1", TempColl = LoadViewGroups() });
				GroupColl.Add(new Model() { Name = "Group2", TempColl = LoadViewGroups() });
				GroupColl.Add(new Model() { Name = "Group1", TempColl = LoadViewGroups() });
				GroupColl.Add(new Model() { Name = "Group2", TempColl = LoadViewGroups() });
				GroupColl.Add(new Model() { Name = "Group1", TempColl = LoadViewGroups() });
				GroupColl.Add(new Model() { Name = "Group2", TempColl = LoadViewGroups() });
				GroupColl.Add(new Model() { Name = "Group1", TempColl = LoadViewGroups() });
				GroupColl.Add(new Model() { Name = "Group2", TempColl = LoadViewGroups() });
				GroupColl.Add(new Model() { Name = "Group1", TempColl = LoadViewGroups() });
				GroupColl.Add(new Model() { Name = "Group2", TempColl = LoadViewGroups() });
			}

			/// <summary>
			/// Fetches the page in CurrentPage for the selected course, restores check marks and
			/// sets the paging buttons. Page 1 hides Previous, any other page shows it, and Next is
			/// shown in both cases.
			/// </summary>
			private void LoadCustomers()
			{
				IsBusy = true;

				
				POSDataAccess.GetCustomers(new
				{
					CourseId = ApplicationData.Instance.SelectedCourse.ID,
					PageSize = pageSize,
					CurrentPageNumber = CurrentPage
				}, xx =>
				{
					if (xx.StatusCode == HttpStatusCode.OK)
					{
						POSApp.Data.DataModels.CRM.CustomerResponseBody response = JsonConvert.DeserializeObject<CustomerResponseBody>(xx.Content);

						TotalPages = response.TotalPages;
						Customers = new ObservableCollection<Customer>(response.Record);
						CustomerCheckUnCheck();

						if (CurrentPage == 1)
						{
							IsPrevButtonVisible = Visibility.Collapsed;
							IsNextButtonVisible = Visibility.Visible;
						}
						else
						{
							IsNextButtonVisible = Visibility.Visible;
							IsPrevButtonVisible = Visibility.Visible;
						}

						IsBusy = false;
					}
				});
			}

			/// <summary>
			/// Moves CurrentPage forward before the request so the new number is sent. Example:
			/// with TotalPages 3 and CurrentPage 2, the request asks for page 3, which equals
			/// TotalPages, so Next is hidden. Previous is always shown after a forward move.
			/// </summary>
			public void LoadNextCustomers()
			{
				IsBusy = true;
				CurrentPage = CurrentPage + 1;
				POSDataAccess.GetCustomers(new
				{
					CourseId = ApplicationData.Instance.SelectedCourse.ID,
					PageSize = pageSize,
					CurrentPageNumber = CurrentPage
				}, xx =>
				{
					if (xx.StatusCode == HttpStatusCode.OK)
					{
						var response = JsonConvert.DeserializeObject<CustomerResponseBody>(xx.Content);
						TotalPages = response.TotalPages;
						Customers = new ObservableCollection<Customer>(response.Record);
						CustomerCheckUnCheck();

						if (CurrentPage == response.TotalPages)
						{
							IsNextButtonVisible = Visibility.Collapsed;
						}
						IsPrevButtonVisible = Visibility.Visible;

						IsBusy = false;
					}
				});
			}

			/// <summary>
			/// Moves CurrentPage back before the request. Reaching page 1 hides Previous, and Next
			/// is shown again in every case.
			/// </summary>
			public void LoadPrevCustomers()
			{
				IsBusy = true;

				CurrentPage = CurrentPage - 1;

				POSDataAccess.GetCustomers(new
				{
					CourseId = ApplicationData.Instance.SelectedCourse.ID,
					PageSize = pageSize,
					CurrentPageNumber = CurrentPage
				}, xx =>
				{
					if (xx.StatusCode == HttpStatusCode.OK)
					{
						var response = JsonConvert.DeserializeObject<CustomerResponseBody>(xx.Content);
						TotalPages = response.TotalPages;
						Customers = new ObservableCollection<Customer>(response.Record);
						CustomerCheckUnCheck();

						if (CurrentPage == 1)
						{
							IsPrevButtonVisible = Visibility.Collapsed;
							IsNextButtonVisible = Visibility.Visible;
						}
						else
						{
							IsNextButtonVisible = Visibility.Visible;
							IsPrevButtonVisible = Visibility.Visible;
						}

						IsBusy = false;
					}
				});
			}

			/// <summary>
			/// Fetches the club's customer groups, then on the UI dispatcher replaces Groups and
			/// re-marks the picked groups through GroupCheckUnCheck.
			/// </summary>
			private void LoadGroupMembers()
			{
				IsBusy = true;
				POSDataAccess.CustomersGroups(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId }, xx =>
				{
					if (xx.StatusCode == HttpStatusCode.OK)
					{
						var response = JsonConvert.DeserializeObject<CustomersGroupResponseBody>(xx.Content);

						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							Groups = new ObservableCollection<CustomersGroup>(response.Record.CustomersGroup);
							GroupCheckUnCheck();
							IsBusy = false;
						}));
					}
				});
			}

			/// <summary>
			/// Creates the campaign from the first step's inputs once IsValid passes. On Status 1
			/// the returned id and type are stored, the inputs are cleared and the audience step is
			/// selected. Any other status shows the server's message and leaves the inputs in
			/// place.
			/// </summary>
			private void OnStartEditing()
			{
				if (IsValid())
				{
					// IsValid has already rejected null or blank values, so both Trim calls have a
					// string to work on.
					POSDataAccess.CampaignEditing(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, CampaignName = CampaignName.Trim(), SubjectLine = SubjectLine.Trim() },
											  xx =>
											  {
												  if (xx.StatusCode == HttpStatusCode.OK)
												  {
													  Application.Current.Dispatcher.BeginInvoke(new Action(() =>
													  {
														  var response = JsonConvert.DeserializeObject<NewCampaignResponseBody>(xx.Content);

														  if (response.Status == 1)
														  {
															  // CampaignId is assigned before
															  // IsChooseAudienceSelected, so that setter accepts
															  // the step and loads all customers instead of
															  // sending the user back.
															  CampaignId = response.Record.id;
															  CampaignType = response.Record.type;
															  CampaignName = string.Empty;
															  SubjectLine = string.Empty;
															  SenderName = string.Empty;
															  SenderEmail = string.Empty;

															  IsChooseAudienceSelected = true;
															  IsChooseAudienceEnable = true;
															  IsCampaignEnable = false;
														  }
														  else
														  {
															  MessageBox.Show(response.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
														  }
													  }));
												  }
											  });
				}
			}

			/// <summary>
			/// Collects the messages for an empty name and an empty subject and shows them in one
			/// box. Example: a blank name and a blank subject show both lines together and return
			/// false. A filled name with a blank subject shows only the subject line. Both filled
			/// returns true with no box.
			/// </summary>
			public bool IsValid()
			{
				var validationRules = true;
				var completeMessage = string.Empty;

				if (string.IsNullOrWhiteSpace(CampaignName))
				{
					completeMessage = "Please enter Campaign name \n";
				}
				if (string.IsNullOrWhiteSpace(SubjectLine))
				{
					completeMessage += "Please enter Subject Line \n";

					MessageBox.Show(completeMessage);
					validationRules = false;
				}
				else if (!string.IsNullOrEmpty(completeMessage))
				{
					MessageBox.Show(completeMessage);
					validationRules = false;
				}
				return validationRules;
			}

			/// <summary>
			/// Lets the user pick an .html file, strips numeric px and pt units from its text and
			/// puts the result in TemplateHtml.
			/// </summary>
			private void OnImportHtml()
			{
				#region Insert HTML to Editor

				OpenFileDialog dlg = new OpenFileDialog();
				dlg.Filter = "Html files (*.html)|*.html";

				if (dlg.ShowDialog() == true)
				{
					// Splitting on "px" directly after a digit and joining with "" removes only that
					// CSS unit, for example "width:10px" becomes "width:10", and "pt" is removed the
					// same way ("12pt" becomes "12"). The same letters inside words are kept.
					string fileName = File.ReadAllText(dlg.FileName);
					resultAboutHtmlToXaml = Regex.Split(fileName, @"(?<=\d)" + Regex.Escape(stringSeparators[0]) + @"\b");
					fullxaml = string.Join("", resultAboutHtmlToXaml);

					resultAboutHtmlToXaml = Regex.Split(fullxaml, @"(?<=\d)" + Regex.Escape(stringSeparators1[0]) + @"\b");
					fullxaml = string.Join("", resultAboutHtmlToXaml);

					TemplateHtml = fullxaml;
					// Selecting the edit step also runs LoadEditTemplate, which fetches the
					// campaign's stored HTML, and enables the send step.
					IsEditTemplateSelected = true;

					fullxaml = string.Empty;
				}

				// Creates, or truncates to empty, a file named Sample.html in the current working
				// directory and closes it at once. This runs whether or not a file was chosen.
				using (File.Create("Sample.html")) ;
				var course = ApplicationData.Instance.SelectedCourse;
				LoadCourseInformationText(course);
				#endregion
			}
			private void LoadCourseInformationText(object course)
			{
			}

			#region About HTML TO Xaml

			private void OnViewTemplate(object obj)
			{
				OnViewUseTemplate(obj);
			}

			/// <summary>
			/// Viewing a template uses the same EditMailchimpCampaign request as using one, so the
			/// template and the current Recipients are applied to the campaign before its HTML is
			/// shown. Status 0 shows the message and stops; otherwise the campaign fields are
			/// refreshed and onUsetemplate opens the preview.
			/// </summary>
			private void OnViewUseTemplate(object obj)
			{
				var value = obj as MailChimpTemplate;

				POSDataAccess.EditMailchimpCampaign(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, CampaignId, TemplateId = new { id = value.id }, Recipients }, xx =>
				{
					if (xx.StatusCode == HttpStatusCode.OK)
					{
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							var response = JsonConvert.DeserializeObject<NewCampaignResponseBody>(xx.Content);

							if (response.Status == 0)
							{
								MessageBox.Show(response.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
								return;
							}

							// The null-conditional reads leave CampaignName null when the record
							// or its settings are missing.
							CampaignName = response.Record?.settings?.title;
							CampaignId = response.Record.id;
							CampaignType = response.Record.type;

							onUsetemplate();
						}));
					}
				});
			}

			/// <summary>
			/// Fetches the campaign's HTML and, when it is not empty, shows it in a modal
			/// ViewTemplatePopUp on the UI dispatcher. IsBusy is not touched.
			/// </summary>
			private void onUsetemplate()
			{
				POSDataAccess.EditCampaignTemplate(ApplicationData.Instance.SelectedCourse.Club.ClubId, CampaignId, xy =>
				{
					if (xy.StatusCode == HttpStatusCode.OK)
					{
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							var response = JsonConvert.DeserializeObject<MailChimpHtmlResponseBody>(xy.Content);
							MailChimpHtmlFile = response.Record;

							if (!string.IsNullOrEmpty(MailChimpHtmlFile.Html))
							{
								ViewTemplatePopUp templatePopUp = new ViewTemplatePopUp(MailChimpHtmlFile.Html);
								templatePopUp.ShowDialog();
							}
						}));
					}
				});
			}


			/// <summary>
			/// Applies the chosen template and the confirmed Recipients to the campaign. On success
			/// the campaign fields are refreshed and the audience step is reselected, which reloads
			/// all customers from page 1. The edit step is then selected, which fetches the new
			/// HTML for the editor.
			/// </summary>
			private void OnUseTemplate(object obj)
			{
				IsBusy = true;
				var value = obj as MailChimpTemplate;

				POSDataAccess.EditMailchimpCampaign(new { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, CampaignId, TemplateId = new { id = value.id }, Recipients }, xx =>
				{
					if (xx.StatusCode == HttpStatusCode.OK)
					{
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							var response = JsonConvert.DeserializeObject<NewCampaignResponseBody>(xx.Content);

							if (response.Status == 0)
							{
								MessageBox.Show(response.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
								IsBusy = false;
								return;
							}
							else
							{
								CampaignName = response.Record?.settings?.title;
								CampaignId = response.Record.id;
								CampaignType = response.Record.type;

								IsChooseAudienceSelected = true;
								IsEditTemplateSelected = true;
							}

							IsBusy = false;
						}));
					}
				});
			}

			/// <summary>
			/// Blank input comes back unchanged, so null stays null. A converter exception is
			/// written to the console and yields an empty string.
			/// </summary>
			private static string ConvertToHtml(string xaml)
			{
				string html = string.Empty;

				if (string.IsNullOrWhiteSpace(xaml)) { return xaml; }

				try
				{
					html = HtmlFromXamlConverter.ConvertXamlToHtml(xaml);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.ToString());
				}

				return html;
			}

			/// <summary>
			/// Mirror of ConvertToHtml for the other direction, with the same handling of blank
			/// input and exceptions. The true argument is passed straight to HtmlToXamlConverter.
			/// </summary>
			private static string ConvertToXaml(string html)
			{
				string xaml = string.Empty;

				if (string.IsNullOrWhiteSpace(html)) { return html; }

				try
				{
					xaml = HtmlToXamlConverter.ConvertHtmlToXaml(html, true);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex.ToString());
				}

				return xaml;
			}
			#endregion


			/// <summary>
			/// Uploads the bytes as an attachment for the club under a fixed name and a .jpg
			/// extension. A response with Status 0 shows the server's message; otherwise the
			/// record's URL is copied into url. An exception thrown by the call is shown in a
			/// message box, and null is returned.
			/// </summary>
			public string LoadBlobLink(byte[] file)
			{
				string url = string.Empty;
				try
				{
					POSDataAccess.CampaignAttachment(ApplicationData.Instance.SelectedCourse.Club.ClubId, "test", ".jpg", file, xx =>
					{
						if (xx.StatusCode == HttpStatusCode.OK)
						{
							var response = JsonConvert.DeserializeObject<NewCampaignAttachmentRequestBody>(xx.Content);

							if (response.Status == 0)
							{
								MessageBox.Show(response.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Error);
								return;
							}
							else
							{
								url = response.Record.URL;
							}
						}
					});
					return url;
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Fenvoria", MessageBoxButton.OK, MessageBoxImage.Information);
					return null;
				}
			}

			#endregion
		}
	}
