/*
 * Holds the bindable state of the add or edit customer popup: profile, address, bank and card,
 * chat and email fields, each kept in a field and announced through RaisePropertyChanged so the
 * view's bindings refresh. The tab-selection setters run the same check when a tab becomes
 * selected. ValidateMonitor(1) is tested first, then ValidateMonitor(0). If either returns false,
 * a Yes/No discard prompt appears. Any tab-specific loaders run only when both checks return true.
 * Several setters reach straight into the view held in addCustomerPopUp to select tabs or check
 * radio buttons, and the card and ACH-account status flags switch each other off.
 */
using POSApp.Data.DataModels;
using static POSApp.Data.DataModels.ChatData;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.Spreedly;
using POSApp.DialogWindows.Members;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Fields

        /// <summary>
        /// Raises a change notification on every assignment, even when the new value equals the old
        /// one. The same holds for every plain setter in this file, so bindings and PropertyChanged
        /// handlers fire again on repeated sets of an identical value.
        /// </summary>
        public bool IsCardsTabEnabled
        {
            get { return _isCardsTabEnabled; }
            set
            {
                _isCardsTabEnabled = value;
                RaisePropertyChanged("IsCardsTabEnabled");
            }
        }

        /// <summary>
        /// The locker, bag-rack, prefix and suffix lists are plain List&lt;string&gt; values. Only
        /// replacing the whole list raises a notification, so items added to or removed from an
        /// existing list are not announced to a bound view until a new list is assigned.
        /// </summary>
        private List<string> _lockerNumberList;
        public List<string> LockerNumberList
        {
            get { return _lockerNumberList; }
            set
            {
                _lockerNumberList = value;
                RaisePropertyChanged("LockerNumberList");
            }
        }

        public List<string> BagRackNumberList
        {
            get { return _BagRackNumberList; }
            set
            {
                _BagRackNumberList = value;
                RaisePropertyChanged("BagRackNumberList");
            }
        }

        public List<string> PrefixList
        {
            get { return _prefixList; }
            set
            {
                _prefixList = value;
                RaisePropertyChanged("PrefixList");
            }
        }

        public List<string> SuffixList
        {
            get { return _suffixList; }
            set
            {
                _suffixList = value;
                RaisePropertyChanged("SuffixList");
            }
        }

        /// <summary>
        /// The selected locker, bag-rack, prefix and suffix values are plain strings. No setter
        /// checks that the value actually appears in the matching list, so any text, including
        /// null, is stored as given.
        /// </summary>
        private string _selectedLockerNumber;
        public string SelectedLockerNumber
        {
            get { return _selectedLockerNumber; }
            set
            {
                _selectedLockerNumber = value;
                RaisePropertyChanged("SelectedLockerNumber");
            }
        }

        /// <summary>
        /// DateOfBirth is held as text. The setter does no parsing or date validation, so whatever
        /// format the view supplies is stored unchanged and any conversion to a date must happen
        /// where it is read.
        /// </summary>
        string dateOfBirth;
        public string DateOfBirth
        {
            get { return dateOfBirth; }
            set
            {
                dateOfBirth = value;
                RaisePropertyChanged("DateOfBirth");
            }
        }

        private string _selectedBagRackNumber;
        public string SelectedBagRackNumber
        {
            get { return _selectedBagRackNumber; }
            set
            {
                _selectedBagRackNumber = value;
                RaisePropertyChanged("SelectedBagRackNumber");
            }
        }

        private string _selectedPrefix;
        public string SelectedPrefix
        {
            get { return _selectedPrefix; }
            set
            {
                _selectedPrefix = value;
                RaisePropertyChanged("SelectedPrefix");
            }
        }

        private string _selectedSuffix;
        public string SelectedSuffix
        {
            get { return _selectedSuffix; }
            set
            {
                _selectedSuffix = value;
                RaisePropertyChanged("SelectedSuffix");
            }
        }

        /// <summary>
        /// Subject, the To, From and CC addresses and Attachment are each stored as a single
        /// string. The setters do no splitting or address checks, so a CC value holding several
        /// addresses stays one string here.
        /// </summary>
        string subject;
        public string Subject
        {
            get { return subject; }
            set
            {
                subject = value;
                RaisePropertyChanged("Subject");
            }
        }

        string toemail;
        public string TOEmail
        {
            get { return toemail; }
            set
            {
                toemail = value;
                RaisePropertyChanged("TOEmail");
            }
        }

        string fromemail;
        public string FROMEmail
        {
            get { return fromemail; }
            set
            {
                fromemail = value;
                RaisePropertyChanged("FROMEmail");
            }
        }

        string cCEmail;
        public string CCEmail
        {
            get { return cCEmail; }
            set
            {
                cCEmail = value;
                RaisePropertyChanged("CCEmail");
            }
        }

        string attachment;
        public string Attachment
        {
            get { return attachment; }
            set
            {
                attachment = value;
                RaisePropertyChanged("Attachment");
            }
        }

        /// <summary>
        /// AboutCourseEmailXaml and AboutCourseEmail are two separate values. Setting one does not
        /// update the other, and IsToUpdateBindingOfAboutEmail is a separate flag whose setter
        /// carries no logic beyond storing and notifying.
        /// </summary>
        string aboutCourseEmailXaml;
        public string AboutCourseEmailXaml
        {
            get { return aboutCourseEmailXaml; }
            set
            {
                aboutCourseEmailXaml = value;
                RaisePropertyChanged("AboutCourseEmailXaml");
            }
        }

        string chatContent;
        public string ChatContent
        {
            get { return chatContent; }
            set
            {
                chatContent = value;
                RaisePropertyChanged("ChatContent");
            }
        }

        /// <summary>
        /// IsMessageTabEnable only stores and notifies. It does not select, deselect or load the
        /// chat tab; that is done by IsMessageTabSelected below.
        /// </summary>
        bool isMessageTabEnable;
        public bool IsMessageTabEnable
        {
            get { return isMessageTabEnable; }
            set
            {
                isMessageTabEnable = value;
                RaisePropertyChanged("IsMessageTabEnable");
            }
        }

        bool isMessageTabSelected;
        /// <summary>
        /// When set true, the setter forces the Chat tab selected in the view and then reloads the
        /// chat list.
        /// </summary>
        public bool IsMessageTabSelected
        {
            get { return isMessageTabSelected; }
            set
            {
                // Only a true value touches the view and reloads messages. Assigning false stores
                // and notifies without deselecting ChatTab. addCustomerPopUp must already be set
                // when true is assigned, because ChatTab is reached through it.
                if (value)
                    addCustomerPopUp.ChatTab.IsSelected = true;
                isMessageTabSelected = value;
                RaisePropertyChanged("IsMessageTabSelected");
                // The chat list is requested after the new value is stored and announced, so
                // OnGetChatList runs with IsMessageTabSelected already reading true. Assigning
                // true again requests the list again each time.
                if (value)
                    OnGetChatList();
            }
        }

        string fromChat;
        public string FromChat
        {
            get { return fromChat; }
            set
            {
                fromChat = value;
                RaisePropertyChanged("FromChat");
            }
        }
        /// <summary>
        /// ChatData has no backing field here. It goes through the GetPropertyValue and
        /// SetPropertyValue helpers with the string key "ChatData", so that key has to change
        /// together with the property if the property is renamed.
        /// </summary>
        public ObservableCollection<MessagesList> ChatData
        {
            get
            {
                return this.GetPropertyValue<ObservableCollection<MessagesList>>("ChatData");
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<MessagesList>>(value, "ChatData");
            }
        }

        /// <summary>
        /// MsgIndex and MsgShouldScrollToBottom are plain stored values. Nothing in these setters
        /// scrolls the view or moves the selection itself.
        /// </summary>
        int msgIndex;
        public int MsgIndex
        {
            get { return msgIndex; }
            set
            {
                msgIndex = value;
                RaisePropertyChanged("MsgIndex");
            }
        }

        bool msgShouldScrollToBottom;
        public bool MsgShouldScrollToBottom
        {
            get { return msgShouldScrollToBottom; }
            set
            {
                msgShouldScrollToBottom = value;
                RaisePropertyChanged("MsgShouldScrollToBottom");
            }
        }

        /// <summary>
        /// LastDataCount and the before, after and last message ids are nullable, so null is a
        /// valid state distinct from zero. The setters store whatever they receive without
        /// comparing the ids to each other or to the count.
        /// </summary>
        long? lastDataCount;
        public long? LastDataCount
        {
            get { return lastDataCount; }
            set
            {
                lastDataCount = value;
                RaisePropertyChanged("LastDataCount");
            }
        }

        private long? _beforeMsgId;
        public long? BeforeMsgId
        {
            get { return _beforeMsgId; }
            set
            {
                _beforeMsgId = value;
                RaisePropertyChanged("BeforeMsgId");
            }
        }

        private long? _afterMsgId;
        public long? AfterMsgId
        {
            get { return _afterMsgId; }
            set
            {
                _afterMsgId = value;
                RaisePropertyChanged("AfterMsgId");
            }
        }

        private long? _lastMsgId;
        public long? LastMsgId
        {
            get { return _lastMsgId; }
            set
            {
                _lastMsgId = value;
                RaisePropertyChanged("LastMsgId");
            }
        }

        string aboutCourseEmail;
        public string AboutCourseEmail
        {
            get { return aboutCourseEmail; }
            set
            {
                aboutCourseEmail = value;
                RaisePropertyChanged("AboutCourseEmail");
            }
        }

        /// <summary>
        /// IsSendBtnEnable only stores and notifies. Nothing in this setter checks whether a
        /// message or recipient is present.
        /// </summary>
        public bool IsSendBtnEnable
        {
            get { return isSendBtnEnable; }
            set
            {
                isSendBtnEnable = value;
                RaisePropertyChanged("IsSendBtnEnable");
            }
        }

        bool isToUpdateBindingOfAboutEmail;
        public bool IsToUpdateBindingOfAboutEmail
        {
            get { return isToUpdateBindingOfAboutEmail; }
            set
            {
                isToUpdateBindingOfAboutEmail = value;
                RaisePropertyChanged("IsToUpdateBindingOfAboutEmail");
            }
        }

        bool isMemberTabSelected;
        public bool IsMemberTabSelected
        {
            get { return isMemberTabSelected; }
            set
            {
                if (value)
                {
                    // GridStatusBilling is switched on before any validation, so it stays true
                    // even when the user then declines the discard prompt. The role match is an
                    // exact, case-sensitive string comparison. CourseMemberShip must be non-null
                    // here because its MembershipGroupRole is read directly.
                    if (CourseMemberShip.MembershipGroupRole == "Primary Account")
                    {
                        GridStatusBilling = true;
                    }

                    // ValidateMonitor(1) is tested first, and ValidateMonitor(0) only when it
                    // returns true. So at most one discard prompt appears per tab switch, even if
                    // both checks would fail.
                    if (!ValidateMonitor(1))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";
                        // The prompt uses the Windows Forms MessageBox and blocks until the user
                        // answers Yes or No. No other answer is possible with YesNo buttons.
                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            // On No, the view is sent back to the General tab and the setter
                            // returns before storing the value or raising a notification.
                            // IsMemberTabSelected keeps its previous value.
                            addCustomerPopUp.GeneralTab.IsSelected = true;
                            return;
                        }
                        // On Yes, IsFlag is cleared and the membership profile and customer
                        // classes are reloaded before the value is stored. The member-tab loaders
                        // in the final branch do not run on this path, so ledger, invoice and
                        // purchase-history data are not requested.
                        IsFlag = false;
                        GetMembershipProfile();
                        LoadCustomerClasses();
                        isMemberTabSelected = value;
                        RaisePropertyChanged("IsMemberTabSelected");
                    }
                    else if (!ValidateMonitor(0))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";

                        // The second prompt's text, title and buttons match the first one; only
                        // what follows a Yes answer differs.
                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            addCustomerPopUp.GeneralTab.IsSelected = true;
                            return;
                        }
                        // When only ValidateMonitor(0) returns false and the user answers Yes,
                        // LoadCustomerProfile reloads the profile. Here too the ledger, invoice
                        // and other member-tab loaders are skipped.
                        LoadCustomerProfile();
                        isMemberTabSelected = value;
                        RaisePropertyChanged("IsMemberTabSelected");
                    }
                    else
                    {
                        // Reached only when both checks return true. The six loaders are called in
                        // this order before the value is stored, so the IsMemberTabSelected
                        // notification is raised after ledger, invoices, departments, frequencies,
                        // purchase history and the member id list have all been requested.
                        LedgerPopulateRecords();
                        InvoicePopulateRecords();
                        LoadDepartments();
                        LoadFrequency();
                        LoadAllPurchaseHistoryData();
                        LoadAllMembersIdList();
                        isMemberTabSelected = value;
                        RaisePropertyChanged("IsMemberTabSelected");
                    }
                }
                else
                {
                    // Deselecting the tab only stores false and notifies; nothing is reloaded or
                    // cleared.
                    isMemberTabSelected = value;
                    RaisePropertyChanged("IsMemberTabSelected");
                }
            }
        }

        bool isPaymentTabSelected;
        public bool IsPaymentTabSelected
        {
            get { return isPaymentTabSelected; }
            set
            {
                // Same two-step check and discard prompt as the member tab. But when both checks
                // pass, nothing is loaded here: the tab only records that it is selected.
                if (value)
                {
                    if (!ValidateMonitor(1))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";
                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            // Declining sends the view back to the General tab and returns early.
                            // isPaymentTabSelected stays unchanged and no notification is raised.
                            addCustomerPopUp.GeneralTab.IsSelected = true;
                            return;
                        }
                        // Accepting the discard after a ValidateMonitor(1) failure clears IsFlag
                        // and reloads the membership profile and customer classes before the tab
                        // is marked selected.
                        IsFlag = false;
                        GetMembershipProfile();
                        LoadCustomerClasses();
                        isPaymentTabSelected = value;
                        RaisePropertyChanged("IsPaymentTabSelected");
                    }
                    else if (!ValidateMonitor(0))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";

                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            addCustomerPopUp.GeneralTab.IsSelected = true;
                            return;
                        }
                        // Accepting the discard after a ValidateMonitor(0) failure reloads only
                        // the customer profile before the tab is marked selected.
                        LoadCustomerProfile();
                        isPaymentTabSelected = value;
                        RaisePropertyChanged("IsPaymentTabSelected");
                    }
                    else
                    {
                        isPaymentTabSelected = value;
                        RaisePropertyChanged("IsPaymentTabSelected");
                    }
                }
                else
                {
                    isPaymentTabSelected = value;
                    RaisePropertyChanged("IsPaymentTabSelected");
                }
            }
        }



        bool isPlayingHistorySelected;
        public bool IsPlayingHistorySelected
        {
            get { return isPlayingHistorySelected; }
            set
            {
                // The playing-history tab follows the payment tab's flow step for step. When both
                // checks pass, it only stores and notifies and triggers no loading of its own.
                if (value)
                {
                    if (!ValidateMonitor(1))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";
                        // Example: with ValidateMonitor(1) returning false and the user answering
                        // No, the General tab is reselected and isPlayingHistorySelected stays
                        // false if it was false before.
                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            addCustomerPopUp.GeneralTab.IsSelected = true;
                            return;
                        }
                        IsFlag = false;
                        GetMembershipProfile();
                        LoadCustomerClasses();
                        isPlayingHistorySelected = value;
                        RaisePropertyChanged("IsPlayingHistorySelected");
                    }
                    else if (!ValidateMonitor(0))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";

                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            addCustomerPopUp.GeneralTab.IsSelected = true;
                            return;
                        }
                        LoadCustomerProfile();
                        isPlayingHistorySelected = value;
                        RaisePropertyChanged("IsPlayingHistorySelected");
                    }
                    else
                    {
                        isPlayingHistorySelected = value;
                        RaisePropertyChanged("IsPlayingHistorySelected");
                    }
                }
                else
                {
                    isPlayingHistorySelected = value;
                    RaisePropertyChanged("IsPlayingHistorySelected");
                }
            }
        }

        bool isPurchaseHistorySelected;
        public bool IsPurchaseHistorySelected
        {
            get { return isPurchaseHistorySelected; }
            set
            {
                // This setter loads no purchase data itself. In this file,
                // LoadAllPurchaseHistoryData is called only from the member-tab setter's branch
                // where both checks pass.
                if (value)
                {
                    if (!ValidateMonitor(1))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";
                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            addCustomerPopUp.GeneralTab.IsSelected = true;
                            return;
                        }
                        // IsFlag is cleared before GetMembershipProfile is called, the same order
                        // every tab setter in this file uses on this path.
                        IsFlag = false;
                        GetMembershipProfile();
                        LoadCustomerClasses();
                        isPurchaseHistorySelected = value;
                        RaisePropertyChanged("IsPurchaseHistorySelected");
                    }
                    else if (!ValidateMonitor(0))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";

                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            addCustomerPopUp.GeneralTab.IsSelected = true;
                            return;
                        }
                        LoadCustomerProfile();
                        isPurchaseHistorySelected = value;
                        RaisePropertyChanged("IsPurchaseHistorySelected");
                    }
                    else
                    {
                        isPurchaseHistorySelected = value;
                        RaisePropertyChanged("IsPurchaseHistorySelected");
                    }
                }
                else
                {
                    isPurchaseHistorySelected = value;
                    RaisePropertyChanged("IsPurchaseHistorySelected");
                }
            }
        }

        bool isDiscountSelected;
        /// <summary>
        /// As on the other tabs, a ValidateMonitor(1) failure here reloads the membership profile
        /// and the customer classes.
        /// </summary>
        public bool IsDiscountSelected
        {
            get { return isDiscountSelected; }
            set
            {
                if (value)
                {
                    if (!ValidateMonitor(1))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";
                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            addCustomerPopUp.GeneralTab.IsSelected = true;
                            return;
                        }
                        IsFlag = false;
                        GetMembershipProfile();
                        LoadCustomerClasses();
                        isDiscountSelected = value;
                        RaisePropertyChanged("IsDiscountSelected");
                    }
                    else if (!ValidateMonitor(0))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";

                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            addCustomerPopUp.GeneralTab.IsSelected = true;
                            return;
                        }
                        LoadCustomerProfile();
                        isDiscountSelected = value;
                        RaisePropertyChanged("IsDiscountSelected");
                    }
                    else
                    {
                        // Unlike the member tab, the value is stored and announced before
                        // LoadDepartments and LoadFrequency run. Handlers of the
                        // IsDiscountSelected notification therefore fire before those two lists
                        // are requested again.
                        isDiscountSelected = value;
                        RaisePropertyChanged("IsDiscountSelected");
                        LoadDepartments();
                        LoadFrequency();
                    }
                }
                else
                {
                    isDiscountSelected = value;
                    RaisePropertyChanged("IsDiscountSelected");
                }
            }
        }

        bool isLoyaltyHistorySelected;
        public bool IsLoyaltyHistorySelected
        {
            get { return isLoyaltyHistorySelected; }
            set
            {
                if (value)
                {
                    if (!ValidateMonitor(1))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";
                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            addCustomerPopUp.GeneralTab.IsSelected = true;
                            return;
                        }
                        IsFlag = false;
                        GetMembershipProfile();
                        LoadCustomerClasses();
                        isLoyaltyHistorySelected = value;
                        RaisePropertyChanged("IsLoyaltyHistorySelected");
                    }
                    else if (!ValidateMonitor(0))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";

                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            addCustomerPopUp.GeneralTab.IsSelected = true;
                            return;
                        }
                        LoadCustomerProfile();
                        isLoyaltyHistorySelected = value;
                        RaisePropertyChanged("IsLoyaltyHistorySelected");
                    }
                    else
                    {
                        // When both checks pass, SearchedResult_LoyaltyHistory is called before
                        // the value is stored, so the loyalty search runs each time this tab
                        // becomes selected.
                        SearchedResult_LoyaltyHistory();
                        isLoyaltyHistorySelected = value;
                        RaisePropertyChanged("IsLoyaltyHistorySelected");
                    }
                }
                else
                {
                    isLoyaltyHistorySelected = value;
                    RaisePropertyChanged("IsLoyaltyHistorySelected");
                }
            }
        }

        bool isCardsTabSelected;
        public bool IsCardsTabSelected
        {
            get { return isCardsTabSelected; }
            set
            {
                if (value)
                {
                    // GridStatusGiftcard is set to true before validation, so it stays on even if
                    // the user declines the prompt below.
                    GridStatusGiftcard = true;
                    if (!ValidateMonitor(1))
                    {

                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";
                        // Unlike the other tabs, answering No here returns without selecting the
                        // General tab. The view keeps whichever tab it has switched to, while
                        // isCardsTabSelected keeps its previous value and no notification is
                        // raised.
                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            return;
                        }
                        // Accepting the discard reloads the profile the same way as on the other
                        // tabs, after GridStatusGiftcard has already been turned on.
                        IsFlag = false;
                        GetMembershipProfile();
                        LoadCustomerClasses();
                        isCardsTabSelected = value;
                        RaisePropertyChanged("IsCardsTabSelected");
                    }
                    else if (!ValidateMonitor(0))
                    {
                        string msg = "Are you sure, you want to discard the changes ?";
                        string title = "Warning";

                        if (System.Windows.Forms.MessageBox.Show(msg, title, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                        {
                            return;
                        }
                        LoadCustomerProfile();
                        isCardsTabSelected = value;
                        RaisePropertyChanged("IsCardsTabSelected");
                    }
                    else
                    {
                        // Credit vouchers, award vouchers and punch cards are requested in that
                        // order, only when both checks pass, and before the tab is marked
                        // selected.
                        LoadCreditVouchers();
                        LoadAwardVouchers();
                        LoadPunchcards();
                        isCardsTabSelected = value;
                        RaisePropertyChanged("IsCardsTabSelected");
                    }
                }
                else
                {
                    isCardsTabSelected = value;
                    RaisePropertyChanged("IsCardsTabSelected");
                }
            }
        }

        /// <summary>
        /// APIUserTokenValue and POSVersionValue only store and notify. No token handling or
        /// version check happens in these setters.
        /// </summary>
        public string APIUserTokenValue
        {
            get { return aPIUserTokenValue; }
            set
            {
                aPIUserTokenValue = value;
                RaisePropertyChanged("APIUserTokenValue");
            }
        }

        public string POSVersionValue
        {
            get { return pOSVersionValue; }
            set
            {
                pOSVersionValue = value;
                RaisePropertyChanged("POSVersionValue");
            }
        }

        /// <summary>
        /// AddNewCardEnabled is written by the StatusAddNewCard and StatusAddACHAccount setters
        /// below. They flip this flag and AddACHAccountEnabled in opposite directions.
        /// </summary>
        public bool AddNewCardEnabled
        {
            get { return addNewCardEnabled; }
            set
            {
                addNewCardEnabled = value;
                RaisePropertyChanged("AddNewCardEnabled");
            }
        }

        bool addACHAccountEnabled;
        public bool AddACHAccountEnabled
        {
            get { return addACHAccountEnabled; }
            set
            {
                addACHAccountEnabled = value;
                RaisePropertyChanged("AddACHAccountEnabled");
            }
        }

        bool statusAddNewCard;
        public bool StatusAddNewCard
        {
            get { return statusAddNewCard; }
            set
            {
                statusAddNewCard = value;
                RaisePropertyChanged("StatusAddNewCard");

                // Only a true value has side effects: the underline strings are set, the add-card
                // action is disabled, the ACH action is enabled and StatusAddACHAccount is turned
                // off. Setting false changes nothing else, so the underline and enabled flags keep
                // their last values.
                if (statusAddNewCard == true)
                {

                    UnderlineAddNewCardTB = "Underline";
                    UnderlinePaymentTB = "Underline";
                    UnderlineAddAhCAccTB = "";

                    AddNewCardEnabled = false;
                    AddACHAccountEnabled = true;
                    // Turning StatusAddACHAccount off cannot loop back here, because that setter
                    // acts only when it receives true. Example: StatusAddNewCard = true leaves
                    // AddNewCardEnabled false, AddACHAccountEnabled true, StatusAddACHAccount
                    // false and UnderlineAddAhCAccTB empty.
                    StatusAddACHAccount = false;
                }
            }
        }

        bool statusAddACHAccount;
        public bool StatusAddACHAccount
        {
            get { return statusAddACHAccount; }
            set
            {
                statusAddACHAccount = value;
                RaisePropertyChanged("StatusAddACHAccount");
                // Mirror of StatusAddNewCard. True underlines the ACH and payment labels, clears
                // the add-card underline, disables the ACH action, re-enables the add-card action
                // and switches StatusAddNewCard off. UnderlinePaymentTB reads "Underline" after
                // either status is set true.
                if (statusAddACHAccount == true)
                {
                    UnderlineAddNewCardTB = "";
                    UnderlineAddAhCAccTB = "Underline";
                    UnderlinePaymentTB = "Underline";

                    AddACHAccountEnabled = false;
                    AddNewCardEnabled = true;
                    StatusAddNewCard = false;
                }
            }
        }

        bool isMonthlyAmountEnable;
        public bool IsMonthlyAmountEnable
        {
            get { return isMonthlyAmountEnable; }
            set
            {
                isMonthlyAmountEnable = value;
                RaisePropertyChanged("IsMonthlyAmountEnable");
            }
        }

        bool isAmount;
        public bool IsAmount
        {
            get { return isAmount; }
            set
            {
                isAmount = value;
                // True checks both rdb_card and rdb_account in the view, clears MonthlyAmount to
                // null and disables its entry. False unchecks both and re-enables entry without
                // restoring any earlier amount. Both branches reach into addCustomerPopUp, so the
                // view must exist before IsAmount is assigned.
                if (isAmount == true)
                {
                    addCustomerPopUp.rdb_card.IsChecked = true;
                    addCustomerPopUp.rdb_account.IsChecked = true;

                    MonthlyAmount = null;
                    IsMonthlyAmountEnable = false;
                }
                else
                {
                    addCustomerPopUp.rdb_card.IsChecked = false;
                    addCustomerPopUp.rdb_account.IsChecked = false;

                    IsMonthlyAmountEnable = true;
                }

                // The IsAmount notification is raised last, after MonthlyAmount and
                // IsMonthlyAmountEnable have already announced their own changes.
                RaisePropertyChanged("IsAmount");
            }
        }

        /// <summary>
        /// Null is the state that IsAmount = true leaves behind. An entered amount is kept until
        /// IsAmount is set true again or this property is reassigned.
        /// </summary>
        decimal? monthlyAmount;
        public decimal? MonthlyAmount
        {
            get { return monthlyAmount; }
            set
            {
                monthlyAmount = value;
                RaisePropertyChanged("MonthlyAmount");
            }
        }

        /// <summary>
        /// User and MembershipDetail are both Membership references that are set independently;
        /// assigning one does not update the other.
        /// </summary>
        Membership user;
        public Membership User
        {
            get { return user; }
            set
            {
                user = value;
                RaisePropertyChanged("User");
            }
        }

        bool isSuccess;
        public bool IsSuccess
        {
            get { return isSuccess; }
            set
            {
                isSuccess = value;
                RaisePropertyChanged("IsSuccess");
            }
        }

        string firstName;
        public string FirstName
        {
            get { return firstName; }
            set
            {
                firstName = value;
                RaisePropertyChanged("FirstName");
            }
        }

        string lastName;
        public string LastName
        {
            get { return lastName; }
            set
            {
                lastName = value;
                RaisePropertyChanged("LastName");
            }
        }

        /// <summary>
        /// The routing, account, card number and CVV values are held as plain strings. Their
        /// setters do no formatting or validation.
        /// </summary>
        string routingNumber;
        public string RoutingNumber
        {
            get { return routingNumber; }
            set
            {
                routingNumber = value;
                RaisePropertyChanged("RoutingNumber");
            }
        }

        string accountNumber;
        public string AccountNumber
        {
            get { return accountNumber; }
            set
            {
                accountNumber = value;
                RaisePropertyChanged("AccountNumber");
            }
        }

        /// <summary>
        /// IsChecking and IsSavings are independent booleans. Neither setter clears the other, so
        /// keeping them exclusive is left to whatever assigns them.
        /// </summary>
        bool isChecking;
        public bool IsChecking
        {
            get { return isChecking; }
            set
            {
                isChecking = value;
                RaisePropertyChanged("IsChecking");
            }
        }

        bool isSavings;
        public bool IsSavings
        {
            get { return isSavings; }
            set
            {
                isSavings = value;
                RaisePropertyChanged("IsSavings");
            }
        }

        bool isUnitPayment;
        public bool IsUnitPayment
        {
            get { return isUnitPayment; }
            set
            {
                isUnitPayment = value;
                RaisePropertyChanged("IsUnitPayment");
            }
        }

        bool isBusiness;
        public bool IsBusiness
        {
            get { return isBusiness; }
            set
            {
                isBusiness = value;
                RaisePropertyChanged("IsBusiness");
            }
        }

        /// <summary>
        /// Address fields are stored separately. Nothing here combines them into BillingAddress,
        /// which is its own value.
        /// </summary>
        string address1;
        public string Address1
        {
            get { return address1; }
            set
            {
                address1 = value;
                RaisePropertyChanged("Address1");
            }
        }

        string address2;
        public string Address2
        {
            get { return address2; }
            set
            {
                address2 = value;
                RaisePropertyChanged("Address2");
            }
        }

        string city;
        public string City
        {
            get { return city; }
            set
            {
                city = value;
                RaisePropertyChanged("City");
            }
        }

        string state;
        public string State
        {
            get { return state; }
            set
            {
                state = value;
                RaisePropertyChanged("State");
            }
        }

        string country;
        public string Country
        {
            get { return country; }
            set
            {
                country = value;
                RaisePropertyChanged("Country");
            }
        }

        string zipCode;
        public string ZipCode
        {
            get { return zipCode; }
            set
            {
                zipCode = value;
                RaisePropertyChanged("ZipCode");
            }
        }
        string originClub;
        public string OriginClub
        {
            get { return originClub; }
            set
            {
                originClub = value;
                RaisePropertyChanged("OriginClub");
            }
        }

        string referredBy;
        public string ReferredBy
        {
            get { return referredBy; }
            set
            {
                referredBy = value;
                RaisePropertyChanged("ReferredBy");
            }
        }
        /// <summary>
        /// MemberId and MemberNumber are two separate strings; neither setter derives one from the
        /// other.
        /// </summary>
        string memberId;
        public string MemberId
        {
            get { return memberId; }
            set
            {
                memberId = value;
                RaisePropertyChanged("MemberId");
            }
        }

        string memberNumber;
        public string MemberNumber
        {
            get { return memberNumber; }
            set
            {
                memberNumber = value;
                RaisePropertyChanged("MemberNumber");
            }
        }

        /// <summary>
        /// LorrivexCustomerStatus and MemberStatus are separate strings; setting one leaves the
        /// other unchanged.
        /// </summary>
        string lorrivexCustomerStatus;
        public string LorrivexCustomerStatus
        {
            get { return lorrivexCustomerStatus; }
            set
            {
                lorrivexCustomerStatus = value;
                RaisePropertyChanged("LorrivexCustomerStatus");
            }
        }

        /// <summary>
        /// MemberBalance is nullable, so a missing balance reads as null rather than zero.
        /// </summary>
        decimal? _memberBalance;
        public decimal? MemberBalance
        {
            get { return _memberBalance; }
            set
            {
                _memberBalance = value;
                RaisePropertyChanged("MemberBalance");
            }
        }

        string memberAtCourse;
        public string MemberAtCourse
        {
            get { return memberAtCourse; }
            set
            {
                memberAtCourse = value;
                RaisePropertyChanged("MemberAtCourse");
            }
        }

        /// <summary>
        /// SaveBasysToken is an auto-property without a change notification, so a binding to it
        /// does not refresh when code assigns it.
        /// </summary>
        public string SaveBasysToken { get; set; }
        string billingAddress;
        public string BillingAddress
        {
            get { return billingAddress; }
            set
            {
                billingAddress = value;
                RaisePropertyChanged("BillingAddress");
            }
        }

        /// <summary>
        /// Month, Year and DebitOrCredit are observable collections, so items added to an existing
        /// collection reach the view. The selected values are plain strings that are not checked
        /// against these collections.
        /// </summary>
        ObservableCollection<string> month;
        public ObservableCollection<string> Month
        {
            get { return month; }
            set
            {
                month = value;
                RaisePropertyChanged("Month");
            }
        }

        ObservableCollection<string> debitOrCredit;
        public ObservableCollection<string> DebitOrCredit
        {
            get { return debitOrCredit; }
            set
            {
                debitOrCredit = value;
                RaisePropertyChanged("DebitOrCredit");
            }
        }

        string selectedMonth;
        public string SelectedMonth
        {
            get { return selectedMonth; }
            set
            {
                selectedMonth = value;
                RaisePropertyChanged("SelectedMonth");
            }
        }

        ObservableCollection<string> year;
        public ObservableCollection<string> Year
        {
            get { return year; }
            set
            {
                year = value;
                RaisePropertyChanged("Year");
            }
        }

        public string SelectedDebitOrCreditOption
        {
            get { return selectedDebitOrCreditOption; }
            set
            {
                selectedDebitOrCreditOption = value;
                RaisePropertyChanged("SelectedDebitOrCreditOption");
            }
        }

        string selectedYear;
        public string SelectedYear
        {
            get { return selectedYear; }
            set
            {
                selectedYear = value;
                RaisePropertyChanged("SelectedYear");
            }
        }

        /// <summary>
        /// CreditCardType is stored as given; nothing here derives it from CreditCardNumber.
        /// </summary>
        string creditCardType;
        public string CreditCardType
        {
            get { return creditCardType; }
            set
            {
                creditCardType = value;
                RaisePropertyChanged("CreditCardType");
            }
        }

        string nameOnCard;
        public string NameOnCard
        {
            get { return nameOnCard; }
            set
            {
                nameOnCard = value;
                RaisePropertyChanged("NameOnCard");
            }
        }

        string creditCardNumber;
        public string CreditCardNumber
        {
            get { return creditCardNumber; }
            set
            {
                creditCardNumber = value;
                RaisePropertyChanged("CreditCardNumber");
            }
        }

        string cVVCode;
        public string CVVCode
        {
            get { return cVVCode; }
            set
            {
                cVVCode = value;
                RaisePropertyChanged("CVVCode");
            }
        }

        string phoneNumber;
        public string PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                phoneNumber = value;
                RaisePropertyChanged("PhoneNumber");
            }
        }

        /// <summary>
        /// basysAccount is a private auto-property that raises no notification and is not exposed
        /// for binding.
        /// </summary>
        private BasysAccount basysAccount { get; set; }

        Membership membershipDetail;
        public Membership MembershipDetail
        {
            get { return membershipDetail; }
            set
            {
                membershipDetail = value;
                RaisePropertyChanged("MembershipDetail");
            }
        }
        /// <summary>
        /// The three wallet collections are separate instances. Nothing in their setters fills one
        /// from another, so each must be assigned or populated on its own.
        /// </summary>
        ObservableCollection<CustomerWalletDetails> customerWallets;
        public ObservableCollection<CustomerWalletDetails> CustomerWallets
        {
            get { return customerWallets; }
            set
            {
                customerWallets = value;
                RaisePropertyChanged("CustomerWallets");
            }
        }

        ObservableCollection<CustomerWalletDetails> customerWalletsCard;
        public ObservableCollection<CustomerWalletDetails> CustomerWalletsCard
        {
            get { return customerWalletsCard; }
            set
            {
                customerWalletsCard = value;
                RaisePropertyChanged("CustomerWalletsCard");
            }
        }

        ObservableCollection<CustomerWalletDetails> customerWalletsAccount;
        public ObservableCollection<CustomerWalletDetails> CustomerWalletsAccount
        {
            get { return customerWalletsAccount; }
            set
            {
                customerWalletsAccount = value;
                RaisePropertyChanged("CustomerWalletsAccount");
            }
        }

        /// <summary>
        /// MembershipAutoPaySettingData is replaced as a whole object. Changes made to its members
        /// after assignment raise no notification from this setter.
        /// </summary>
        MembershipAutoPaySetting membershipAutoPaySettingData;
        public MembershipAutoPaySetting MembershipAutoPaySettingData
        {
            get { return membershipAutoPaySettingData; }
            set
            {
                membershipAutoPaySettingData = value;
                RaisePropertyChanged("MembershipAutoPaySettingData");
            }
        }

        /// <summary>
        /// CourseMemberShip is read by the member-tab setter for its MembershipGroupRole, so it
        /// needs to be assigned before that tab is selected.
        /// </summary>
        CustomerCourseMemberShip courseMemberShip;
        public CustomerCourseMemberShip CourseMemberShip
        {
            get { return courseMemberShip; }
            set
            {
                courseMemberShip = value;
                RaisePropertyChanged("CourseMemberShip");
            }
        }
        string _memberStatus;
        public string MemberStatus
        {
            get { return _memberStatus; }
            set
            {
                _memberStatus = value;
                RaisePropertyChanged("MemberStatus");
            }

        }

        /// <summary>
        /// SuspensionDate is nullable, so null means no date is stored.
        /// </summary>
        DateTime? _suspensionDate;
        public DateTime? SuspensionDate
        {
            get { return _suspensionDate; }
            set
            {
                _suspensionDate = value;
                RaisePropertyChanged("SuspensionDate");
            }

        }
        /// <summary>
        /// The directory-listing flag and the show first name, last name, email and mobile flags
        /// are independent booleans; none of their setters changes another.
        /// </summary>
        bool _DisableDirectoryListing;
        public bool DisableDirectoryListing
        {
            get { return _DisableDirectoryListing; }
            set
            {
                _DisableDirectoryListing = value;
                RaisePropertyChanged("DisableDirectoryListing");
            }

        }
        bool _ShowFirstName;

        public bool ShowFirstName
        {
            get { return _ShowFirstName; }
            set
            {
                _ShowFirstName = value;
                RaisePropertyChanged("ShowFirstName");
            }

        }

        bool _ShowLastName;

        public bool ShowLastName
        {
            get { return _ShowLastName; }
            set
            {
                _ShowLastName = value;
                RaisePropertyChanged("ShowLastName");
            }

        }
        bool _ShowEmail;

        public bool ShowEmail
        {
            get { return _ShowEmail; }
            set
            {
                _ShowEmail = value;
                RaisePropertyChanged("ShowEmail");
            }

        }

        bool _ShowMobileNo;


        public bool ShowMobileNo
        {
            get { return _ShowMobileNo; }
            set
            {
                _ShowMobileNo = value;
                RaisePropertyChanged("ShowMobileNo");
            }

        }

        /// <summary>
        /// Billing and invoice days are held as strings with no range check in the setters.
        /// </summary>
        string _selectedBillingDay;
        public string SelectedBillingDay
        {
            get { return _selectedBillingDay; }
            set
            {
                _selectedBillingDay = value;
                RaisePropertyChanged("SelectedBillingDay");
            }

        }

        string _selectedInvoiceDay;
        public string SelectedInvoiceDay
        {
            get { return _selectedInvoiceDay; }
            set
            {
                _selectedInvoiceDay = value;
                RaisePropertyChanged("SelectedInvoiceDay");
            }

        }

        /// <summary>
        /// The online tee-booking and reservation flags are independent booleans with no side
        /// effects in their setters.
        /// </summary>
        bool _DisableOnlineTeeBookings;
        public bool DisableOnlineTeeBookings
        {
            get { return _DisableOnlineTeeBookings; }
            set
            {
                _DisableOnlineTeeBookings = value;
                RaisePropertyChanged("DisableOnlineTeeBookings");
            }

        }

        bool _DisableOnlineReservations;
        public bool DisableOnlineReservations
        {
            get { return _DisableOnlineReservations; }
            set
            {
                _DisableOnlineReservations = value;
                RaisePropertyChanged("DisableOnlineReservations");
            }

        }
        /// <summary>
        /// ServiceChargeExempt is a nullable bool, so it has three states: true, false, and null
        /// for not set.
        /// </summary>
        bool? _ServiceChargeExempt;
        public bool? ServiceChargeExempt
        {
            get { return _ServiceChargeExempt; }
            set
            {
                _ServiceChargeExempt = value;
                RaisePropertyChanged("ServiceChargeExempt");
            }

        }
        /// <summary>
        /// MemberSince is a non-nullable DateTime, so until something assigns it, it reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        DateTime _MemberSince;

        public DateTime MemberSince
        {
            get { return _MemberSince; }
            set
            {
                _MemberSince = value;
                RaisePropertyChanged("MemberSince");
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// A new LedgerAdjustmentWindow is created on every call for SelectedMember, owned by the
        /// popup, and shown modally. The method returns only after the dialog closes.
        /// </summary>
        public void OnMakeLedgerAdjustment(object obj)
        {
            ledgerAdjustmentWindow = new LedgerAdjustmentWindow(EventAggregator, SelectedMember);
            // addCustomerPopUp is cast to Window, so it must be a WPF Window or this cast throws
            // InvalidCastException.
            ledgerAdjustmentWindow.Owner = (Window)addCustomerPopUp;
            // The AfterSave handler is attached before ShowDialog, because ShowDialog blocks until
            // the dialog closes and a save made inside it must already find the handler in place.
            ledgerAdjustmentWindow.viewModel.AfterSave += MembershipLedgerAdjustment_AfterSave;
            ledgerAdjustmentWindow.ShowDialog();
        }

        public void MembershipLedgerAdjustment_AfterSave(object sender, EventArgs e)
        {
            // Refreshes the ledger after a saved adjustment; the sender and event arguments are
            // not used.
            LedgerPopulateRecords();
        }

        #endregion
    }
}
