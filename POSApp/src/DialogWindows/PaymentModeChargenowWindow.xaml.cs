/*
 * Lets the cashier pick how to pay for a charge, and also listens for a card swipe on a USB card
 * reader that can complete the payment without pressing OK. At construction the window collapses
 * every card option and then shows only those that match the payment accounts of the selected
 * course. It then opens the first reader found. A valid swipe is passed to
 * CardSwipeDetectedEventHandler together with the receipt choice, and the window closes; otherwise
 * OK maps the checked radio button to Result.
 */
namespace POSApp.DialogWindows
{
	using Data.DataModels;
	using MTLIB;
	using MTSCRANET;
	using POSApp.Common;
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;

	public partial class PaymentModeChargenowWindow : Window
	{
		/// <summary>
		/// Holds Cancel until OK maps a checked radio button, so closing by any other route reports
		/// Cancel.
		/// </summary>
		public PaymentDialogResult Result;

		/// <summary>
		/// Seeded from the settings and kept in step with the checkbox, then passed along with each
		/// swipe.
		/// </summary>
		public bool ShouldPrintReciept;

		/// <summary>
		/// Set by GetConfiguredProvider each time the options are built, so values assigned from
		/// outside are overwritten.
		/// </summary>
		public bool ShouldShowAuthorizeNetSwipe;

		public bool ShouldShowAuthorizeNetManualCardEntry;

		public bool ShouldShowBluePaySwipe;

		public bool ShouldShowBluePayManualCardEntry;

		/// <summary>
		/// Reader session created by InitiateCardSwipe; StopSwipeDetection closes it.
		/// </summary>
		private MTSCRA m_SCRA;

		private MTDeviceInformation device;

		private CardData cardData;

		public CardData CardData
		{
			get { return cardData; }
			private set { cardData = value; }
		}

		/// <summary>
		/// If null, a readable swipe is stored in CardData but the window neither raises anything
		/// nor closes.
		/// </summary>
		public CardSwipeCustomEventHandler CardSwipeDetectedEventHandler;

		public PaymentModeChargenowWindow()
		{
			this.InitializeComponent();
			// Cancel is the default, so ButtonClose and the title bar close button need no code of
			// their own.
			this.Result = PaymentDialogResult.Cancel;
			this.ShouldPrintReciept = Convert.ToBoolean(ApplicationData.Instance.Settings.PrintReceiptDefault);
			this.CheckBoxPrintReceipt.IsChecked = ShouldPrintReciept;

			// Runs before the reader is opened, so the options are already built when a swipe can
			// arrive.
			this.CardAndSwipePaymentAgentSetup();
			this.InitiateCardSwipe();
		}

		public void InitiateCardSwipe()
		{
			m_SCRA = new MTSCRA();
			// Both handlers are attached before requestDeviceList, so the device-list callback is
			// not missed.
			m_SCRA.OnDeviceList += new MTSCRA.DeviceListHandler(OnDeviceList);
			m_SCRA.OnDataReceived += new MTSCRA.DataReceivedHandler(OnDataReceived);
			m_SCRA.setConnectionType(MTConnectionType.USB);
			m_SCRA.requestDeviceList(MTConnectionType.USB);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			// Runs on every close, including the Close called after a swipe, so the reader is
			// released each time.
			this.StopSwipeDetection();
		}

		public void StopSwipeDetection()
		{
			m_SCRA.closeDevice();
		}

		protected void OnDeviceList(
			object sender,
			MTConnectionType connectionType,
			 List<MTDeviceInformation> deviceList)
		{
			// With an empty list no device is opened, and swipes are never reported; the dialog
			// still works through OK.
			if (deviceList.Count > 0)
			{
				device = deviceList[0]; //HID, get the first one in the list
				m_SCRA.setAddress(device.Address);
				m_SCRA.openDevice();
			}
		}

		protected void OnDataReceived(object sender, IMTCardData cardData)
		{
			var cardSwipeData = new CardData();

			cardSwipeData.Track1 = cardData.getTrack1();
			cardSwipeData.Track2 = cardData.getTrack2();
			cardSwipeData.Track3 = cardData.getTrack3();
			cardSwipeData.Track1Masked = cardData.getTrack1Masked();
			cardSwipeData.Track2Masked = cardData.getTrack2Masked();
			cardSwipeData.Track3Masked = cardData.getTrack3Masked();

			// Stored before validation, so CardData holds the last read even when it was rejected.
			this.CardData = cardSwipeData;

			// Either a non-empty Track1 or a non-empty Track2 is enough. For example, an empty
			// Track1 with a non-empty Track2 is accepted, while an empty Track1 and a null Track2
			// lead to the message box.
			if ((this.CardData.Track1 != null && this.CardData.Track1.Length > 0) ||
				(this.CardData.Track2 != null && this.CardData.Track2.Length > 0))
			{
				//Raise an event when a card swipe event occurs. This generic event connects to the viewmodel
				if (this.CardSwipeDetectedEventHandler != null)
				{
					// Takes the checkbox state at the moment of the swipe.
					CardSwipeEventHandlerArguments eventArgs = new CardSwipeEventHandlerArguments(ShouldPrintReciept);

					this.CardSwipeDetectedEventHandler(this.CardData, eventArgs);

					this.Close();

					return;
				}
			}
			else
			{
				MessageBox.Show("Unknown format of swipe string");
			}
		}

		private void CardAndSwipePaymentAgentSetup()
		{
			//Disable all card/swipe options
			this.DisableAllCardOptions();

			// Also sets the four ShouldShow flags, which the AuthorizeNet and BluePay cases below
			// read, so this call must come before the switch.
			PaymentProvider provider = this.GetConfiguredProvider();

			switch (provider)
			{
				case PaymentProvider.FirstPay:
					// For FirstPay only the manual option is shown; RadioButtonFirstPay stays
					// collapsed.
					RadioButtonFirstPayManual.Visibility = Visibility.Visible;
					break;
				case PaymentProvider.Basys:
					RadioButtonBasysCard.Visibility = Visibility.Visible;
					RadioButtonBasysSwipe.Visibility = Visibility.Visible;
					break;
				case PaymentProvider.AuthorizeNet:
					if (this.ShouldShowAuthorizeNetSwipe)
					{
						//Show Authnet Swipe
						this.RadioButtonAuthorizeNetHIDSwipe.Visibility = Visibility.Visible;

					}

					if (this.ShouldShowAuthorizeNetManualCardEntry)
					{
						//Show Authnet Swipe/Manual card form
						this.RadioButtonAuthorizeNetCard.Visibility = Visibility.Visible;
					}
					break;
				case PaymentProvider.BluePay:
					if (this.ShouldShowBluePaySwipe)
					{
						//Show BluePay Swipe
						this.RadioButtonBluePaySwipe.Visibility = Visibility.Visible;
					}

					if (this.ShouldShowBluePayManualCardEntry)
					{
						//Show BluePay manual card form
						this.RadioButtonBluePayCard.Visibility = Visibility.Visible;
					}
					break;
				default:
					// Reached for Unknown, with every card option left collapsed.
					MessageBox.Show("Credit card processing is not configured");
					break;
			}
		}

		private PaymentProvider GetConfiguredProvider()
		{
			PaymentProvider provider = PaymentProvider.Unknown;

			// The helpers called after hasCourse dereference SelectedCourse without a null check,
			// so hasCourse must be tested first; CourseHasFirstPayAccount does its own check.
			bool hasCourse = ApplicationData.Instance.SelectedCourse != null;
			this.ShouldShowAuthorizeNetSwipe = hasCourse && this.CourseHasAuthorizeNetHIDSwipe();
			this.ShouldShowAuthorizeNetManualCardEntry = hasCourse && this.CourseHasAuthorizeNetManualCardEntry();
			this.ShouldShowBluePaySwipe = hasCourse && this.CourseHasBluePayKeyboardModeSwipe();
			this.ShouldShowBluePayManualCardEntry = hasCourse && this.CourseHasBluePayManualCardEntry();

			// Providers are tried in a fixed order: FirstPay, Basys, AuthorizeNet, BluePay. A
			// course with both a CP AuthorizeNet account and a BluePay account therefore gets
			// AuthorizeNet, and the BluePay options stay hidden.
			if (this.CourseHasFirstPayAccount()) return PaymentProvider.FirstPay;

			if (hasCourse && this.CourseHasBasysAccount()) return PaymentProvider.Basys;

			if (this.ShouldShowAuthorizeNetSwipe || this.ShouldShowAuthorizeNetManualCardEntry) return PaymentProvider.AuthorizeNet;

			if (this.ShouldShowBluePaySwipe || this.ShouldShowBluePayManualCardEntry) return PaymentProvider.BluePay;

			return provider;
		}

		private Boolean CourseHasFirstPayAccount()
		{
			var returnVal = false;

			if (ApplicationData.Instance.SelectedCourse != null)
			{
				if (ApplicationData.Instance.SelectedCourse.FirstPayAccounts != null)
				{
					if (ApplicationData.Instance.SelectedCourse.FirstPayAccounts.Count > 0)
					{
						returnVal = true;
					}
				}
			}

			return returnVal;
		}

		private Boolean CourseHasBluePayKeyboardModeSwipe()
		{
			var returnVal = false;

			// Uses the same test as CourseHasBluePayManualCardEntry, so a BluePay course shows
			// both the swipe and the card option.
			if (ApplicationData.Instance.SelectedCourse.BluePayAccount != null)
			{
				returnVal = true;
			}

			return returnVal;
		}

		private Boolean CourseHasBluePayManualCardEntry()
		{
			var returnVal = false;

			if (ApplicationData.Instance.SelectedCourse.BluePayAccount != null)
			{
				returnVal = true;
			}

			return returnVal;
		}

		private Boolean CourseHasAuthorizeNetKeyboardSwipe()
		{
			var returnVal = false;

			return returnVal;
		}

		private Boolean CourseHasAuthorizeNetHIDSwipe()
		{
			var returnVal = false;

			//Selects CP only account
			if (ApplicationData.Instance.SelectedCourse.AuthorizeNetAccounts.FindAll(x => x.AccountType.Equals("CP")).Count > 0)
			{
				returnVal = true;
			}

			return returnVal;
		}

		private Boolean CourseHasAuthorizeNetManualCardEntry()
		{
			var returnVal = false;

			//Selects CNP only account
			if (ApplicationData.Instance.SelectedCourse.AuthorizeNetAccounts.FindAll(x => x.AccountType.Equals("CNP")).Count > 0)
			{
				returnVal = true;
			}

			return returnVal;
		}

		private Boolean CourseHasBasysAccount()
		{
			var returnVal = false;

			if (ApplicationData.Instance.SelectedCourse.BasysAccount != null)
			{
				returnVal = true;
			}

			return returnVal;
		}

		private void ButtonOk_Click(object sender, RoutedEventArgs e)
		{
			// The first checked button in this order sets Result; if none is checked, Result keeps
			// its earlier value.
			if (RadioButtonCash.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.Cash;
			}
			else if (RadioButtonFirstPay.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.FirstPay;
			}
			else if (RadioButtonFirstPayManual.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.FirstPayManual;
			}
			else if (RadioButtonMembershipId.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.MembershipId;
			}
			else if (RadioButtonChecks.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.Checks;
			}
			else if (RadioButtonBluePaySwipe.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.BluepaySwipe;
			}
			else if (RadioButtonBluePayCard.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.BluepayCard;
			}
			else if (RadioButtonAuthorizeNetCard.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.AuthorizeNetCard;
			}
			else if (RadioButtonAuthorizeNetSwipe.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.AuthorizeNetSwipe;
			}
			else if (RadioButtonAuthorizeNetHIDSwipe.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.AuthorizeNetHIDSwipe;
			}
			else if (RadioButtonCreditVoucher.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.CreditVoucher;
			}
			else if (RadioButtonSplit.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.Split;
			}
			else if (RadioButtonBasysSwipe.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.BasysSwipe;
			}
			else if (RadioButtonBasysCard.IsChecked.GetValueOrDefault() == true)
			{
				Result = PaymentDialogResult.BasysCard;
			}

			Close();

			this.StopSwipeDetection();
		}

		private void CheckBoxPrintReceipt_Checked_Changed(object sender, RoutedEventArgs e)
		{
			// Reading .Value assumes a two-state checkbox, because a null IsChecked would throw
			// here.
			this.ShouldPrintReciept = this.CheckBoxPrintReceipt.IsChecked.Value;
		}

		private void ButtonClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void DisableAllCardOptions()
		{
			// Cash and Checks are not collapsed here, so they keep the visibility set in the XAML
			// whatever provider is configured.
			this.RadioButtonSplit.Visibility = Visibility.Collapsed;
			this.RadioButtonMembershipId.Visibility = Visibility.Collapsed;
			this.RadioButtonCreditVoucher.Visibility = Visibility.Collapsed;

			this.RadioButtonFirstPay.Visibility = Visibility.Collapsed;
			this.RadioButtonFirstPayManual.Visibility = Visibility.Collapsed;

			this.RadioButtonBluePaySwipe.Visibility = Visibility.Collapsed;
			this.RadioButtonBluePayCard.Visibility = Visibility.Collapsed;

			this.RadioButtonAuthorizeNetSwipe.Visibility = Visibility.Collapsed;
			this.RadioButtonAuthorizeNetHIDSwipe.Visibility = Visibility.Collapsed;
			this.RadioButtonAuthorizeNetCard.Visibility = Visibility.Collapsed;

			this.RadioButtonBasysCard.Visibility = Visibility.Collapsed;
			this.RadioButtonBasysSwipe.Visibility = Visibility.Collapsed;
			this.RadioButtonAuthorizeNetHIDSwipe.Visibility = Visibility.Collapsed;
		}
	}
}
