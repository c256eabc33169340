/*
 * View model for a popup that turns a starter player's details into a new customer and can then
 * add a course membership for that customer. The constructor fills Customer from the player.
 * ViewLoad fetches the course's classes and splits them into customer and member lists, and the
 * assign and remove commands move the selected class between an available list and an assigned
 * list. Saving the customer posts it and, if the user agrees, switches the popup into membership
 * mode with CourseMembership prefilled; saving the membership posts it with the returned
 * CustomerId. Either path ends by publishing EventTeeBookingAddCustomerClose on the UI dispatcher.
 */
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows.Customers;
using POSApp.Events;
using POSApp.Models;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels
{
	public class StarterTeeBookingAddCustomerPopupViewModel : ViewModelBase
	{
		/// <summary>
		/// Request body for the customer save, seeded in the constructor and edited through
		/// bindings before SaveCustomerHandler validates it.
		/// </summary>
		public AddCustomerRequestModel Customer { get; set; }
		/// <summary>
		/// Set from the server's Record on a successful customer save, then sent with the
		/// membership save to link the membership to that customer.
		/// </summary>
		public int CustomerId { get; set; }
		/// <summary>
		/// Null until the user answers Yes after a successful customer save; SaveMembershipHandler
		/// and AddSubMemberAccountHandler read its fields, so they rely on that step having
		/// happened.
		/// </summary>
		public CustomerCourseMemberShip CourseMembership
		{
			get { return GetPropertyValue<CustomerCourseMemberShip>(); }
			set { SetPropertyValue<CustomerCourseMemberShip>(value); }
		}
		public ObservableCollection<CustomerClassTypeModel> AssignedCustomerClasses
		{
			get { return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
			set { SetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(value); }
		}
		public CustomerClassTypeModel SelectAssignedClass { get; set; }
		public ObservableCollection<CustomerClassTypeModel> AvailableCustomerClasses
		{
			get { return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
			set { SetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(value); }
		}
		public CustomerClassTypeModel SelectRemovedClass { get; set; }
		public ObservableCollection<CustomerClassTypeModel> AssignedMemberClasses
		{
			get { return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
			set { SetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(value); }
		}
		public CustomerClassTypeModel SelectAssignedMemberClass { get; set; }
		public ObservableCollection<CustomerClassTypeModel> AvailableMemberClasses
		{
			get { return GetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(); }
			set { SetPropertyValue<ObservableCollection<CustomerClassTypeModel>>(value); }
		}
		public CustomerClassTypeModel SelectRemovedMemberClass { get; set; }
		public ObservableCollection<CourseMemberShip> SubMembershipList
		{
			get { return GetPropertyValue<ObservableCollection<CourseMemberShip>>(); }
			set { SetPropertyValue<ObservableCollection<CourseMemberShip>>(value); }
		}
		public CourseMemberShip SubMembership
		{
			get { return GetPropertyValue<CourseMemberShip>(); }
			set { SetPropertyValue<CourseMemberShip>(value); }
		}

		/// <summary>
		/// The save flags start true and are set false only while a request is in flight, which
		/// stops a second click from posting twice.
		/// </summary>
		private bool _isMembershipSaveEnable = true;
		public bool IsMembershipSaveEnable { get => _isMembershipSaveEnable; set { _isMembershipSaveEnable = value; RaisePropertyChanged(nameof(IsMembershipSaveEnable)); } }

		private bool _isSaveCustomerEnable = true;
		public bool IsSaveCustomerEnable { get => _isSaveCustomerEnable; set { _isSaveCustomerEnable = value; RaisePropertyChanged(nameof(IsSaveCustomerEnable)); } }

		/// <summary>
		/// AddCustomerSelected starts true and MembershipSelected false; together they decide which
		/// pair of class lists the assign and remove handlers work on.
		/// </summary>
		private bool _addCustomerSelected = true;
		public bool AddCustomerSelected { get => _addCustomerSelected; set { _addCustomerSelected = value; RaisePropertyChanged(nameof(AddCustomerSelected)); } }
		public bool MembershipSelected
		{
			get { return GetPropertyValue<bool>(); }
			set { SetPropertyValue<bool>(value); }
		}
		public Address Address
		{
			get { return GetPropertyValue<Address>(); }
			set { SetPropertyValue(value); }
		}
		private bool _isAddCustomer = true;
		public bool IsAddCustomerPopup
		{
			get { return _isAddCustomer; }
			set { _isAddCustomer = value; RaisePropertyChanged(nameof(IsAddCustomerPopup)); }
		}
		public MembershipValidation MembershipValidationInfo { get; set; }
		/// <summary>
		/// Set true only when the membership save returns Status 1; it is never reset to false.
		/// </summary>
		public bool IsMemberSaveSuccess { get; set; }
		public ICommand ViewLoad { get; set; }
		public ICommand AssignedClassCommand { get; set; }
		public ICommand RemovedClassCommand { get; set; }
		public ICommand SaveMembershipCommand { get; set; }
		public ICommand SaveCustomerCommand { get; set; }
		public ICommand EditMemberAddressCommand { get; set; }
		public ICommand AddSubMemberAccountCommand { get; set; }
		public ICommand SubAccountDeleteCommand { get; set; }
		public IEventAggregator EventAggregator { get; set; }

		public StarterTeeBookingAddCustomerPopupViewModel(StarterPlayerDetail player, IEventAggregator eventAggregator)
		{
			EventAggregator = eventAggregator;
			ViewLoad = new DelegateCommand(OnViewLoadHandler);
			// Gender defaults to "M", and the course id is taken from the course selected when the
			// popup is built.
			Customer = new AddCustomerRequestModel()
			{
				FirstName = player.FirstName,
				LastName = player.LastName,
				Email = player.EmalAddress,
				MobileNo = player.MobileNum,
				CourseId = ApplicationData.Instance.SelectedCourse.ID,
				Gender = "M"
			};
			SubMembership = new CourseMemberShip();
			SubMembershipList = new ObservableCollection<CourseMemberShip>();
			AssignedClassCommand = new DelegateCommand(AssignedClassHandler);
			RemovedClassCommand = new DelegateCommand(RemovedClassHandler);
			SaveMembershipCommand = new DelegateCommand(SaveMembershipHandler);
			SaveCustomerCommand = new DelegateCommand(SaveCustomerHandler);
			EditMemberAddressCommand = new DelegateCommand(OnEditMemberAddress);
			AddSubMemberAccountCommand = new DelegateCommand(AddSubMemberAccountHandler);
			SubAccountDeleteCommand = new DelegateCommand<CourseMemberShip>(SubAccountDeleteHandler);
			// The required-field flags are read once here, so a settings change made while the
			// popup is open does not affect its validation.
			MembershipValidationInfo = new MembershipValidation()
			{
				IsFirstName = Convert.ToBoolean(ApplicationData.Instance.Settings.IsFirstName),
				IsLastName = Convert.ToBoolean(ApplicationData.Instance.Settings.IsLastName),
				IsAddress = Convert.ToBoolean(ApplicationData.Instance.Settings.IsAddress),
				IsEmailId = Convert.ToBoolean(ApplicationData.Instance.Settings.IsEmailId),
				IsMobileNo = Convert.ToBoolean(ApplicationData.Instance.Settings.IsMobileNo),
			};
		}
		private void OnEditMemberAddress()
		{
			// Edits the current Address, or a new blank one when none is set yet, in a modal
			// dialog.
			var customerAddressCreatePopup = new CustomerEditAddressPopup((Address != null ? Address : new Address()), 0, true)
			{
				Owner = Application.Current.MainWindow,
			};
			customerAddressCreatePopup.ShowDialog();
			// The result is copied only when the dialog reports a successful save. FullAddress is
			// rebuilt because the membership check on address tests FullAddress rather than the
			// separate fields.
			if (customerAddressCreatePopup.viewModel.IsSaveSuccess)
			{
				Address = customerAddressCreatePopup.viewModel.AddressDetails;
				Address.FullAddress = customerAddressCreatePopup.viewModel.AddressDetails.GetFullAddress();
			}
		}
		/// <summary>
		/// Checks run in a fixed order and stop at the first failure, so only one message shows per
		/// click. Email is always required here, whatever the settings flags say.
		/// </summary>
		private void SaveCustomerHandler()
		{
			if (string.IsNullOrWhiteSpace(Customer.LastName))
			{
				HandleResponseMessage("Please Enter Last Name");
				return;
			}
			if (string.IsNullOrWhiteSpace(Customer.FirstName))
			{
				HandleResponseMessage("Please Enter First Name");
				return;
			}
			if (string.IsNullOrWhiteSpace(Customer.Gender))
			{
				HandleResponseMessage("Please Select Gender");
				return;
			}
			if (string.IsNullOrWhiteSpace(Customer.Email))
			{
				HandleResponseMessage("Please Enter Email");
				return;
			}
			if (!CommonFunctions.IsEmailValid(Customer.Email))
			{
				HandleResponseMessage("Please Enter Valid Email");
				return;
			}
			if (string.IsNullOrWhiteSpace(Customer.MobileNo))
			{
				HandleResponseMessage("Please Enter Mobile Number");
				return;
			}
			IsSaveCustomerEnable = false;
			// AssignedCustomerClasses is created in OnViewLoadHandler, so this needs ViewLoad to
			// have run. Both assigned and available classes are sent; classes moved by the
			// handlers carry IsActive true or false to mark which side they are on.
			POSDataAccess.TeeSheetAddCustomer(new
			{
				Customer,
				AssignedCustomerClasses = AssignedCustomerClasses.Union(AvailableCustomerClasses ?? Enumerable.Empty<CustomerClassTypeModel>()),
			}, (xx) =>
			{
				// A non-OK HTTP status shows no message. The button is still re-enabled below.
				if (xx.StatusCode == HttpStatusCode.OK)
				{
					AddCustomerResponse response = JsonConvert.DeserializeObject<AddCustomerResponse>(xx.Content);
					if (response.Status == 1)
					{
						CustomerId = response.Record;
						// On Yes the popup stays open: the membership is prefilled from the saved
						// customer, given status "A" and today's date, and the selection flags
						// move to the member class lists.
						if (MessageBox.Show("Add Membership?", "Add Confirm", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
						{
							CourseMembership = new CustomerCourseMemberShip
							{
								FirstName = Customer.FirstName,
								LastName = Customer.LastName,
								Email = Customer.Email,
								Mobile = Customer.MobileNo
							};
							CourseMembership.Status = "A";
							CourseMembership.SinceDate = DateTime.Today;
							AddCustomerSelected = false;
							MembershipSelected = true;
							IsAddCustomerPopup = false;
						}
						else
						{
							// On No the close event is published through the dispatcher so it runs
							// on the UI thread.
							Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								EventAggregator.GetEvent<EventTeeBookingAddCustomerClose>().Publish(true);
							}));
						}
					}
					else
					{
						AlertManager.ShowAlert(response.Message);
					}
				}
				// Reached on every response path, including HTTP errors and Status not equal to 1,
				// so the save button never stays disabled.
				IsSaveCustomerEnable = true;
			});

		}
		/// <summary>
		/// First name is checked every time. Last name, email, mobile and address are checked only
		/// when their settings flag is on.
		/// </summary>
		private void SaveMembershipHandler()
		{
			if (string.IsNullOrWhiteSpace(CourseMembership.MembershipId))
			{
				HandleResponseMessage("Please Enter Member Account");
				return;
			}
			// Rejects saving when the assigned member class list exists but is empty.
			if (AssignedMemberClasses != null && AssignedMemberClasses.Count == 0)
			{
				HandleResponseMessage("Please Assign Member Class To Membership");
				return;
			}
			if (string.IsNullOrWhiteSpace(CourseMembership.FirstName))
			{
				HandleResponseMessage("Membership first name is mandatory.");
				return;
			}
			if (MembershipValidationInfo.IsLastName && string.IsNullOrWhiteSpace(CourseMembership.LastName))
			{
				HandleResponseMessage("Membership last name is mandatory.");
				return;
			}
			if (MembershipValidationInfo.IsEmailId && string.IsNullOrWhiteSpace(CourseMembership.Email))
			{
				HandleResponseMessage("Membership email id is mandatory.");
				return;
			}
			if (MembershipValidationInfo.IsMobileNo && string.IsNullOrWhiteSpace(CourseMembership.Mobile))
			{
				HandleResponseMessage("Membership mobile number is mandatory.");
				return;
			}
			if (MembershipValidationInfo.IsAddress && (Address == null || string.IsNullOrWhiteSpace(Address.FullAddress)))
			{
				HandleResponseMessage("Membership address is mandatory.");
				return;
			}
			IsMembershipSaveEnable = false;
			// The payload pairs the membership with CustomerId from the earlier customer save,
			// along with the sub-member list and the address picked in the edit dialog.
			POSDataAccess.TeeSheetAddMembership(new
			{
				AssignedMemberClasses = AssignedMemberClasses.Union(AvailableMemberClasses),
				CourseMembership,
				SubMembershipList,
				CustomerId,
				Address,
			}, (xx) =>
			{
				if (xx.StatusCode == HttpStatusCode.OK)
				{
					AddMembershipResponse response = JsonConvert.DeserializeObject<AddMembershipResponse>(xx.Content);
					if (response.Status == 1)
					{
						IsMemberSaveSuccess = true;
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
						{
							EventAggregator.GetEvent<EventTeeBookingAddCustomerClose>().Publish(true);
						}));
					}
					// The server message is shown for both success and failure. Only Status 1
					// marks success and closes the popup.
					AlertManager.ShowAlert(response.Message);
				}
				IsMembershipSaveEnable = true;
			});
		}

		/// <summary>
		/// The assigned lists are reset to empty before the fetch. The available lists stay
		/// unchanged until a successful response replaces them.
		/// </summary>
		private void OnViewLoadHandler()
		{
			AssignedCustomerClasses = new ObservableCollection<CustomerClassTypeModel>();
			AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>();
			var courseId = ApplicationData.Instance.SelectedCourse.ID;
			POSDataAccess.GetCustomerClasses(0, courseId, (xx) =>
			{
				if (xx.StatusCode == HttpStatusCode.OK)
				{
					CustomerClassResponse response = JsonConvert.DeserializeObject<CustomerClassResponse>(xx.Content);
					if (response.Status == 1)
					{
						// Every returned class lands in exactly one list, split on IsMember, and
						// each list is sorted by ClassTypeName.
						AvailableCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(response.Record.Where(c => !c.IsMember).OrderBy(c => c.ClassTypeName));
						AvailableMemberClasses = new ObservableCollection<CustomerClassTypeModel>(response.Record.Where(c => c.IsMember).OrderBy(c => c.ClassTypeName));
					}
				}
			});
		}
		/// <summary>
		/// When both selections could apply, the customer-list selection wins; classSelected stays
		/// null, and nothing happens, if the active side has no selection.
		/// </summary>
		private void AssignedClassHandler()
		{
			CustomerClassTypeModel classSelected = null;
			if (AddCustomerSelected && SelectAssignedClass != null)
			{
				classSelected = SelectAssignedClass;
			}
			else if (MembershipSelected && SelectAssignedMemberClass != null)
			{
				classSelected = SelectAssignedMemberClass;
			}
			if (classSelected != null)
			{
				// IsActive true marks the class as assigned in the union sent on save.
				classSelected.IsActive = true;
				if (AddCustomerSelected)
				{
					AssignedCustomerClasses.Add(classSelected);
					AvailableCustomerClasses.Remove(classSelected);
					// Add appends at the end, so the list is rebuilt in sorted order; for example,
					// adding Guest to [Adult, Junior] gives [Adult, Guest, Junior]. Replacing the
					// collection also raises the property change for the binding.
					AssignedCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(AssignedCustomerClasses.OrderBy(c => c.ClassTypeName));
				}
				if (MembershipSelected)
				{
					AssignedMemberClasses.Add(classSelected);
					AvailableMemberClasses.Remove(classSelected);
					AssignedMemberClasses = new ObservableCollection<CustomerClassTypeModel>(AssignedMemberClasses.OrderBy(c => c.ClassTypeName));
				}
			}
		}
		/// <summary>
		/// Mirror of AssignedClassHandler: moves the selected class back to the available list,
		/// sets IsActive false, and re-sorts the available list.
		/// </summary>
		private void RemovedClassHandler()
		{
			CustomerClassTypeModel classSelected = null;
			if (AddCustomerSelected && SelectRemovedClass != null)
			{
				classSelected = SelectRemovedClass;
			}
			else if (MembershipSelected && SelectRemovedMemberClass != null)
			{
				classSelected = SelectRemovedMemberClass;
			}
			if (classSelected != null)
			{
				classSelected.IsActive = false;
				if (AddCustomerSelected)
				{
					AvailableCustomerClasses.Add(classSelected);
					AssignedCustomerClasses.Remove(classSelected);
					AvailableCustomerClasses = new ObservableCollection<CustomerClassTypeModel>(AvailableCustomerClasses.OrderBy(c => c.ClassTypeName));
				}
				if (MembershipSelected)
				{
					AvailableMemberClasses.Add(classSelected);
					AssignedMemberClasses.Remove(classSelected);
					AvailableMemberClasses = new ObservableCollection<CustomerClassTypeModel>(AvailableMemberClasses.OrderBy(c => c.ClassTypeName));
				}
			}
		}

		/// <summary>
		/// Validates the sub-member being typed, and appends it only if its email is unused by the
		/// main member and by every listed sub-member.
		/// </summary>
		private void AddSubMemberAccountHandler()
		{
			if (SubMembershipList == null)
			{
				SubMembershipList = new ObservableCollection<CourseMemberShip>();
			}
			if (string.IsNullOrWhiteSpace(SubMembership.FirstName))
			{
				AlertManager.ShowAlert("Please Enter Sub-Member FirstName");
				return;
			}
			if (string.IsNullOrWhiteSpace(SubMembership.LastName))
			{
				AlertManager.ShowAlert("Please Enter Sub-Member LastName");
				return;
			}
			if (string.IsNullOrWhiteSpace(SubMembership.Email))
			{
				AlertManager.ShowAlert("Please Enter Sub-Member Email");
				return;
			}
			if (!CommonFunctions.IsEmailValid(SubMembership.Email))
			{
				AlertManager.ShowAlert("Please Enter Valid Sub-Member Email");
				return;
			}
			if (CourseMembership.Email == SubMembership.Email || SubMembershipList.FirstOrDefault(s => s.Email == SubMembership.Email) != null)
			{
				AlertManager.ShowAlert("Email is already taken.");
				return;
			}
			SubMembershipList.Add(SubMembership);
			// A fresh instance is bound after adding, so later typing does not change the entry
			// already in the list.
			SubMembership = new CourseMemberShip();
		}
		/// <summary>
		/// Receives the row's membership as the command parameter; a null parameter is ignored.
		/// </summary>
		private void SubAccountDeleteHandler(CourseMemberShip membership)
		{
			if (membership == null)
			{
				return;
			}
			SubMembershipList.Remove(membership);
		}
	}
}
