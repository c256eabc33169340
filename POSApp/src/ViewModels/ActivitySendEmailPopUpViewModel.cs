/*
 * Backs a pop-up that sends an activity notification email for the reservation date taken from
 * ReservationsViewModel. When the view loads, it first fetches reservation resource types and then
 * the resources, keeping them both in the shared ApplicationData lists and in the bound
 * collections. CheckedResourceTypes keeps the "All" entry and the specific types mutually
 * exclusive and rebuilds the visible resource list. OnSendEmail checks the time range, subject and
 * body, converts the editor's XAML body to HTML, and builds type/resource ID pairs from the
 * selection. It posts everything through POSDataAccess and closes the pop-up on the UI thread once
 * the server replies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using POSApp.Common;
using System.Linq;
using System.Globalization;
using POSApp.Data.Repository;
using POSApp.Data.DataModels;
using POSApp.Views;
using System.Windows.Threading;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Models;
using Newtonsoft.Json.Linq;
using RestSharp;
using System.Net;
using POSApp.Data.DataModels.Settings;
using Newtonsoft.Json;

namespace POSApp.ViewModels
{
   /// <summary>
   /// NonShared makes MEF create a new view model for each import, so every pop-up starts with
   /// fresh selection and time state.
   /// </summary>
   [Export(typeof(ActivitySendEmailPopUpViewModel))]
   [PartCreationPolicy(CreationPolicy.NonShared)]
   public class ActivitySendEmailPopUpViewModel : ViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
   {
      /// <summary>
      /// The view this model drives; the send callback closes it after the server reports a result.
      /// </summary>
      private ActivitySendEmailPopUpView sendEmailPopUp;
      private SettingsSection selectedSection;
      /// <summary>
      /// Email body as XAML from the rich text editor; it is converted to HTML before sending.
      /// </summary>
      private string aboutCourseEmailXaml;
      private string aboutCourseEmail;
      private string subjectText;
      private bool isToUpdateBindingOfAboutEmail;
      private string modalTitle;
      private string selectedSendMailList;
      private bool isViewSendMailFromToText;
      private bool isViewFromToSelectedDate;
      /// <summary>
      /// Both times stay null in "All" mode and are posted as null FromTime/ToTime values.
      /// </summary>
      private TimeSpan? _StartTime;
      private TimeSpan? _EndTime;
      private DateTime selectedDate;
      private ObservableCollection<ReservationResourceType> reservationResourceTypes;
      private ObservableCollection<ReservationResource> reservationResources;

      public ICommand ViewLoadedCommand { get; set; }
      public ICommand SendEmailCommand { get; set; }
      public System.Windows.Input.ICommand TeeTimeTieFrameChangeCommand { get; set; }
      public ICommand CheckedResourceTypesCommand { get; set; }
      public ICommand CheckedResourcesCommand { get; set; }
      public List<SettingsSection> Sections { get; set; }
      public SettingsSection SelectedSection
      {
         get
         {
            return selectedSection;
         }

         set
         {
            selectedSection = value;
            RaisePropertyChanged("SelectedSection");
         }
      }

      public string AboutCourseEmailXaml
      {
         get
         {
            return aboutCourseEmailXaml;
         }
         set
         {
            aboutCourseEmailXaml = value;
            RaisePropertyChanged("AboutCourseEmailXaml");
         }
      }

      public string AboutCourseEmail
      {
         get
         {
            return aboutCourseEmail;
         }
         set
         {
            aboutCourseEmail = value;
            RaisePropertyChanged("AboutCourseEmail");
         }
      }
      public string SubjectText
      {
         get
         {
            return subjectText;
         }

         set
         {
            subjectText = value;
            RaisePropertyChanged("SubjectText");
         }
      }
      public bool IsToUpdateBindingOfAboutEmail
      {
         get
         {
            return isToUpdateBindingOfAboutEmail;
         }

         set
         {
            isToUpdateBindingOfAboutEmail = value;
            RaisePropertyChanged("IsToUpdateBindingOfAboutEmail");
         }
      }

      public string ModalTitle
      {
         get
         {
            return modalTitle;
         }

         set
         {
            modalTitle = value;
            RaisePropertyChanged("ModalTitle");
         }
      }
      public ObservableCollection<string> SendMailList { get; set; }
      public string SelectedSendMailList
      {
         get
         {
            return selectedSendMailList;
         }

         set
         {
            selectedSendMailList = value;
            RaisePropertyChanged("SelectedSendMailList");
         }
      }
      public bool IsViewSendMailFromToText
      {
         get { return isViewSendMailFromToText; }
         set { isViewSendMailFromToText = value; RaisePropertyChanged("IsViewSendMailFromToText"); }
      }
      public bool IsViewFromToSelectedDate
      {
         get { return isViewFromToSelectedDate; }
         set { isViewFromToSelectedDate = value; RaisePropertyChanged("IsViewFromToSelectedDate"); }
      }
      public TimeSpan? StartTime
      {
         get
         {
            return _StartTime;
         }
         set
         {
            this._StartTime = value;
            RaisePropertyChanged("StartTime");
         }
      }
      public TimeSpan? EndTime
      {
         get
         {
            return _EndTime;
         }
         set
         {
            _EndTime = value;
            RaisePropertyChanged("EndTime");
         }
      }
      public DateTime SelectedDate
      {
         get
         {
            return selectedDate;
         }

         set
         {
            selectedDate = value;
            RaisePropertyChanged("SelectedDate");
         }
      }
      public ObservableCollection<ReservationResourceType> ReservationResourceTypes
      {
         get
         {
            return reservationResourceTypes;
         }

         set
         {
            reservationResourceTypes = value;
            RaisePropertyChanged("ReservationResourceTypes");
         }
      }
      public ObservableCollection<ReservationResource> ReservationResources
      {
         get
         {
            return reservationResources;
         }

         set
         {
            reservationResources = value;
            RaisePropertyChanged("ReservationResources");
         }
      }

      [ImportingConstructor]
      public ActivitySendEmailPopUpViewModel(ActivitySendEmailPopUpView activitySendEmailPopUpView, ReservationsViewModel reservationsViewModel)
      {
         // InitCommand runs before the view and date are assigned; it needs only ApplicationData
         // and the option list it builds itself.
         InitCommand();
         this.sendEmailPopUp = activitySendEmailPopUpView;
         // The email date is copied once here, so later date changes in the reservations view do
         // not reach an open pop-up.
         this.SelectedDate = reservationsViewModel.SelectedDate;
      }

      private void InitCommand()
      {
         var course = ApplicationData.Instance.SelectedCourse;

         ViewLoadedCommand = new DelegateCommand(ViewLoaded);
         SendEmailCommand = new DelegateCommand(OnSendEmail);
         TeeTimeTieFrameChangeCommand = new DelegateCommand(TeeTimeListChange);
         CheckedResourceTypesCommand = new DelegateCommand<object>(CheckedResourceTypes);
         CheckedResourcesCommand = new DelegateCommand<object>(CheckedResources);
         IsToUpdateBindingOfAboutEmail = true;//default true
         ModalTitle = "Send Email";
         // This must run before the next check, because it creates SendMailList; indexing a null
         // list would throw.
         LoadPayrollPeriod();
         if (string.IsNullOrEmpty(SelectedSendMailList))
         {
            // Defaults the mode to the first option, "All", so the time inputs start out hidden
            // and no time range is required.
            SelectedSendMailList = SendMailList[0];
         }

      }

      void LoadCourseInformationText()
      {
         IsToUpdateBindingOfAboutEmail = true;
         // Keeps AboutCourseEmail as the HTML form of the current XAML body; a blank body stays as
         // it is.
         AboutCourseEmail = ConvertToHtml(AboutCourseEmailXaml);
      }
      private static string ConvertToXaml(string html)
      {
         // Null, empty or whitespace input is returned unchanged, while a conversion failure is
         // logged to the console and yields an empty string.
         string ret = string.Empty;
         if (string.IsNullOrWhiteSpace(html))
         {
            return html;
         }
         try
         {
            ret = RichTextEditor.Converters.HtmlToXamlConverter.ConvertHtmlToXaml(html, true);
         }
         catch (Exception e)
         {
            Console.WriteLine(e.ToString());
         }
         return ret;
      }
      private void ViewLoaded()
      {
         // Starts the chained load: the resource types come first, and they trigger the resource
         // fetch when they succeed.
         LoadReservationResourceTypes();
      }
      private static string ConvertToHtml(string xaml)
      {
         // Same contract as ConvertToXaml: blank input is returned as is, and a converter
         // exception gives an empty string.
         string ret = string.Empty;
         if (string.IsNullOrWhiteSpace(xaml))
         {
            return xaml;
         }
         try
         {
            ret = RichTextEditor.Converters.HtmlFromXamlConverter.ConvertXamlToHtml(xaml);
         }
         catch (Exception e)
         {
            Console.WriteLine(e.ToString());
         }
         return ret;
      }

      private void OnSendEmail()
      {
         string htmlData = String.Empty;
         // This refreshes the bound HTML body; the next line converts the XAML again to get the
         // text that is actually sent.
         this.LoadCourseInformationText();
         htmlData = ConvertToHtml(AboutCourseEmailXaml);
         if (htmlData != null)
         {
            htmlData = htmlData.Trim();
         }

         // The checks run in order (time range, subject, body), and each failure shows a message
         // and returns before any request is made.
         if (SelectedSendMailList == "All")
         {
            // "All" discards any times entered earlier so that the server gets no time filter.
            StartTime = null;
            EndTime = null;
         }
         else if (SelectedSendMailList == "SpecificTime")
         {
            if (StartTime == null && EndTime == null)
            {
               MessageBox.Show("Please Enter Start Time and End Time..!");
               return;
            }

            else if (StartTime != null && EndTime != null)
            {
               // Equal times are rejected too; for example, 10:00 to 10:00 fails because the end
               // must be strictly later.
               if (EndTime <= StartTime)
               {
                  MessageBox.Show("To Time should be greater than From Time....!!");
                  return;
               }
            }
            StartTime = StartTime;
            EndTime = EndTime;
         }

         if (string.IsNullOrEmpty(this.SubjectText))
         {
            MessageBox.Show("Please Enter Subject..!");
            return;
         }

         // Empty covers a blank editor and also a failed conversion, because both leave htmlData
         // empty or null.
         if (String.IsNullOrEmpty(htmlData))
         {
            var result = MessageBox.Show("Send this message without a text in the body?", "Clubhouse POS", MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);
            if (result == MessageBoxResult.OK)
            {
               // The user confirmed an empty body, so a minimal HTML document is sent in place of
               // an empty string.
               htmlData = @"<HTML><BODY><P></P></BODY></HTML>";
            }
            else
            {
               return;
            }
         }

         List<ResourceTypeIds> resourceTypeIds = new List<ResourceTypeIds>();

         // A null type list, which happens before the types finish loading, simply yields no
         // specific-type entries.
         foreach (var item in ReservationResourceTypes ?? new ObservableCollection<ReservationResourceType>())
         {
            var reaourceId = ApplicationData.Instance.ReservationResources.Where(x => x.TypeId == item.ID).ToList();
            var selectedInEmail = reaourceId.Where(y => y.IsSelectedInEmail).ToList();
            // A selected type with none of its resources ticked for email sends every resource of
            // that type. For example, type 5 with resources 11, 12 and 13, none ticked, gives {5,
            // [11,12,13]}; if only 12 is ticked, the branch below gives {5, [12]}.
            if (item.IsSelected && item.Title != "All" && !selectedInEmail.Any())
            {
               var obj = new ResourceTypeIds
               {
                  ResourceTypeId = item.ID,
                  ResourcesId = reaourceId.Select(r => r.ID).ToList()
               };
               resourceTypeIds.Add(obj);
            }
            else if (item.IsSelected && item.Title != "All")
            {
               var obj = new ResourceTypeIds
               {
                  ResourceTypeId = item.ID,
                  ResourcesId = selectedInEmail.Select(r => r.ID).ToList()
               };
               resourceTypeIds.Add(obj);
            }
         }

         // The "All" placeholder is always inserted first, so checking the first entry is enough.
         // When it is selected, every known type with all of its resources is added to whatever
         // the loop above collected.
         if (ReservationResourceTypes?.FirstOrDefault()?.Title == "All" && ReservationResourceTypes.FirstOrDefault().IsSelected == true)
         {
            foreach (var item in ApplicationData.Instance.ReservationResourceTypes)
            {
               var obj = new ResourceTypeIds
               {
                  ResourceTypeId = item.ID,
                  ResourcesId = ApplicationData.Instance.ReservationResources.Where(x => x.TypeId == item.ID).Select(r => r.ID).ToList()
               };
               resourceTypeIds.Add(obj);
            }
         }


         // The date is formatted with the invariant culture, so the separators are slashes
         // whatever the machine's locale is.
         POSDataAccess.SendActivityNotificationMail(data: new { ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                                                                EmailDate = SelectedDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), EmailMessage = htmlData,
                                                                FromTime = StartTime, ToTime = EndTime, subject = SubjectText , Resource = resourceTypeIds},
           callback: ((x) =>
           {
              // An unauthorized response logs the user out; OK responses are parsed; any other
              // status is handed to the shared error handler.
              if (x.StatusCode == HttpStatusCode.Unauthorized)
              {
                 LogoutonUnAuthorizedAccess();
              }
              else if (x.StatusCode == HttpStatusCode.OK)
              {
                 var data = JsonConvert.DeserializeObject<JContainer>(x.Content);
                 if (data == null)
                 {
                    // If the body deserializes to null, the method stops without an alert and the
                    // pop-up stays open.
                    return;
                 }
                 // The response must contain a boolean "Status" field; the cast fails if it is
                 // missing or not a boolean.
                 bool status = (bool)data["Status"];
                 // The alert and Close are dispatched to the WPF UI thread because they touch UI
                 // objects from within the request callback.
                 Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                 {
                    if (status)
                    {
                       AlertManager.ShowAlert("Mail Sent");
                       sendEmailPopUp.Close();
                    }
                    else
                    {
                       // A false status still closes the pop-up; the message only depends on
                       // whether a time range was sent.
                       if (this.StartTime != null && this.EndTime != null)
                       {
                          AlertManager.ShowAlert("No Booking found for selected time....!!");
                          sendEmailPopUp.Close();
                       }
                       else
                       {
                          AlertManager.ShowAlert("No booking found");
                          sendEmailPopUp.Close();
                       }
                    }

                 }));

              }
              else
              {
                 HandleUnprocessableResponseErrorMessage(true);
              }
           }));
      }

      /// <summary>
      /// MEF calls this once the imports are set; no work is needed here because the constructor
      /// does all the setup.
      /// </summary>
      public void OnImportsSatisfied()
      {
      }

      /// <summary>
      /// Creates a new list of the two send modes, whose string values OnSendEmail and
      /// TeeTimeListChange compare against. No change notification is raised, so it must run before
      /// the view binds, as it does from InitCommand.
      /// </summary>
      public void LoadPayrollPeriod()
      {
         SendMailList = new ObservableCollection<string>();
         SendMailList.Add("All");
         SendMailList.Add("SpecificTime");
      }

      public void TeeTimeListChange()
      {
         // Any mode other than the two known strings leaves both visibility flags as they are.
         if (SelectedSendMailList == "All")
         {
            this.IsViewSendMailFromToText = false;
            this.IsViewFromToSelectedDate = false;
         }
         if (SelectedSendMailList == "SpecificTime")
         {

            this.IsViewSendMailFromToText = true;
            this.IsViewFromToSelectedDate = true;
         }
      }

      void LoadReservationResourceTypes()
      {
         // The shared list is reset before the request, so anything reading it sees it empty until
         // the response is applied.
         ApplicationData.Instance.ReservationResourceTypes = new List<ReservationResourceType>();
         POSDataAccess.GetResourceType(DataAccess.GetClub().ClubId, callback: async yy =>
         {
            if (yy.StatusCode == HttpStatusCode.OK)
            {
               var data = JsonConvert.DeserializeObject<ReservationResourceTypeResponse>(yy.Content);
               // A status other than 1 ends the load here, and the resources are then never
               // fetched.
               if (data.Status != 1)
               {
                  return;
               }
               await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
               {
                  // The bound collection is rebuilt on every pass. After the last item it holds
                  // "All" followed by every type, so the "All" placeholder always comes first;
                  // with no items it is left as it was.
                  foreach (var item in data.Record.ReservationResourceTypes)
                  {
                     ApplicationData.Instance.ReservationResourceTypes.Add(item);
                     ReservationResourceTypes = new ObservableCollection<ReservationResourceType>();
                     ReservationResourceTypes.Add(new ReservationResourceType() { Title = "All", IsSelected = true });
                     foreach (var itm in ApplicationData.Instance.ReservationResourceTypes)
                     {
                        ReservationResourceTypes.Add(itm);

                     }
                  }
                  // Resources are fetched only after the types are in place, so the two loads
                  // never overlap.
                  LoadReservationResources();
               }));
            }
         });
      }

      void LoadReservationResources()
      {
         // The shared resource list is reset first; it holds the real resources that the send and
         // filter logic look up by TypeId.
         ApplicationData.Instance.ReservationResources = new List<ReservationResource>();
         POSDataAccess.GetResource(DataAccess.GetClub().ClubId,
         callback: async yy =>
         {
            if (yy.StatusCode == HttpStatusCode.OK)
            {
               var data = JsonConvert.DeserializeObject<ReservationResourceResponse>(yy.Content);

               if (data.Status != 1)
               {
                  return;
               }

               await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
               {
                  // Each item goes into the shared list, but the bound collection is reset to a
                  // single "All" placeholder. After loading, the view shows only that placeholder
                  // until a type is checked, and an empty response leaves the bound collection
                  // unchanged.
                  foreach (var item in data.Record.ReservationResources.ToList())
                  {
                     ApplicationData.Instance.ReservationResources.Add(item);
                     ReservationResources = new ObservableCollection<ReservationResource>();
                     ReservationResources.Add(new ReservationResource() { Title = "All", IsSelectedInEmail = true });
                  }
               }));
            }
         });
      }

      private void CheckedResourceTypes(object obj)
      {
         // The parameter is expected to be the type whose check box just changed, with IsSelected
         // already holding its new state.
         ReservationResourceType resourcetype = obj as ReservationResourceType;
         if (resourcetype.Title != "All" && resourcetype.IsSelected == true)
         {
            // Checking a specific type unchecks the "All" placeholder, so the two kinds of
            // selection do not stay active together.
            ReservationResourceTypes.FirstOrDefault(x => x.Title == "All").IsSelected = false;
         }
         else if (resourcetype.Title == "All" && resourcetype.IsSelected == true)
         {
            // Checking "All" clears every real type, leaving "All" as the only selection.
            foreach (var item in ApplicationData.Instance.ReservationResourceTypes)
            {
               item.IsSelected = false;
            }
         }
         var allResource = new List<ReservationResource>();
         allResource.AddRange(ApplicationData.Instance.ReservationResources);
         foreach (var item in allResource)
         {
            // Toggling a type clears the email ticks on its resources. For example, checking type
            // 3 resets all type-3 resources, so OnSendEmail sends every type-3 resource until some
            // are ticked again.
            if (resourcetype.ID == item.TypeId)
            {
               item.IsSelectedInEmail = false;
            }
         }
         // Rebuilds the visible resources from the current type selection: the placeholder if
         // "All" is selected, otherwise the resources of each selected type in list order.
         ReservationResources = new ObservableCollection<ReservationResource>();
         foreach (var item in ReservationResourceTypes)
         {
            if (item.Title == "All" && item.IsSelected == true)
            {
               ReservationResources.Add(new ReservationResource() { Title = "All", IsSelectedInEmail = true });
            }
            if (item.Title != "All" && item.IsSelected == true)
            {
               foreach (var resourceId in allResource)
               {
                  if (item.ID == resourceId.TypeId)
                  {
                     ReservationResources.Add(resourceId);
                  }
               }
            }
         }
      }

      private void CheckedResources(object obj)
      {
      }
   }

   /// <summary>
   /// One entry of the Resource array sent to the server; it pairs a reservation resource type ID
   /// with the resource IDs chosen under it.
   /// </summary>
   public class ResourceTypeIds
   {
      public long ResourceTypeId { get; set; }
      public List<long> ResourcesId { get; set; }
   }
}
