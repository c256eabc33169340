/*
 * Backs the add/edit popup for a club post (bulletin). It fills its bindable properties from a
 * given Post or from the server's reply, saves them through POSDataAccess, and uploads a picked
 * image once the post has a server ID. It also lists, links and removes the customer groups
 * attached to the post, and sends a notification for a published post. Each server call returns
 * through a callback that logs out on 401, deserializes the JSON body, and marshals UI-bound
 * changes onto the WPF dispatcher. IsBusy is raised around these calls, and the constructor's
 * event handler is invoked after a successful save or image upload.
 */
using System;
using System.Configuration;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;

namespace POSApp.ViewModels.POSTS
{
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using POSApp.Common;
    using POSApp.Data;
    using POSApp.Data.DataModels.CRM;
    using POSApp.Data.Repository;
    using POSApp.ViewModels.CRM;
    using POSApp.Views.CRM;
    using PdfiumViewer;
    using RestSharp;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Net;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using System.Text;
    using POSApp.Data.DataModels.POSTS;


    [Export(typeof(AddPostPopupViewModel))]
    public class AddPostPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// Raw bytes of the image picked in AddPostImage, kept until a successful post save uploads
        /// them in SavePostImage; cleared there after an OK reply.
        /// </summary>
        byte[] fileBytes;

        private List<string> _postTypeList;
        private string _selectedPost;
        private string _postPopupTitle;
        private long _id;
        private string _postAuthorName;
        private DateTime? _postDate;
        private string _postTitle;
        private string _postExcerpt;
        private string _selectedPublishStatus;
        private List<string> _publishStatusList;
        private DateTime? _expirePostAt;
        private bool isBusy;
        private string _postContentXaml;
        private bool isToUpdateBindingOfPostContent;
        private BitmapImage postImage;
        private bool _isPinned;
        private string _image;
        private ObservableCollection<CustomerGroupList> _customerGroupList;
        private ObservableCollection<PostGroup> _Postgroups;
        private CustomerGroupList _selectedGroup;
        private bool _isManageGroupEnabled;
        private bool _IsPromoteEnabled;
        private bool isCreateGroupButtonEnable;
        private bool isCreateGroupPopUp;
        private string errorMessage;
        private bool isEditGroupPopUp;
        private bool isMainView;
        private string groupName;
        private string groupDescription;

        //commands
        public ICommand SavePostCommand { get; set; }

        //command for addpostimage
        public ICommand AddPostImageCommand { get; set; }
        public ICommand OpenCreateGroupPopupCommand { get; set; }
        public ICommand CloseCreateGroupPopupCommand { get; set; }

        public ICommand AddGroupCommand { get; set; }
        public ICommand ManageGroupCommand { get; set; }
        public ICommand DeleteCommandGroup { get; set; }

        public ICommand SendNotificationCommand { get; set; }
        /// <summary>
        /// Callback supplied by the creator, invoked with null sender and args after a successful
        /// save or image upload so the caller can refresh.
        /// </summary>
        private EventHandler eventHandler { get; set; }
        private CustomersGroup customersGroup { get; set; }
        /// <summary>
        /// postObj may be null for a new post, which leaves ID at 0 and the group and promote
        /// features disabled; eventHandler may also be null.
        /// </summary>
        public AddPostPopupViewModel(Post postObj, EventHandler eventHandler)
        {
            this.eventHandler = eventHandler;

            // Must run before the fields are copied so the status and type lists exist when
            // SelectedPublishStatus and SelectedPost are bound.
            LoadPublishLists();
            if (postObj != null)
            {
                // Setting ID first triggers the ID setter, which for a positive ID starts loading
                // the post's groups and enables group management and promotion.
                this.ID = postObj.ID;
                this.SelectedPost = postObj.PostType;
                this.PostAuthorName = postObj.PostAuthorName;
                this.PostDate = postObj.PostDate;
                this.PostTitle = postObj.PostTitle;
                this.PostExcerpt = postObj.PostExcerpt;
                this.PostContentXaml = postObj.PostContent;
                this.SelectedPublishStatus = postObj.PublishStsatus;
                this.ExpirePostAt = postObj.ExpirePostAt;
                this.IsPinned = postObj.IsPinned;
                // Assigned through the property, which stores the URL string without raising
                // PropertyChanged; the visible picture comes from SetPostImage below.
                Image = postObj.Image;

            }
            // Starts with an empty group list; the fetch started by the ID setter assigns its
            // result through the dispatcher.
            PostGroups = new ObservableCollection<PostGroup>();
            // With no post or an empty image string this shows the packaged default picture.
            this.SetPostImage(postObj?.Image);

            SavePostCommand = new DelegateCommand(AddEditPost);

            AddPostImageCommand = new DelegateCommand(AddPostImage);
            CloseCreateGroupPopupCommand = new DelegateCommand(OnCloseCreateGroupPopup);
            OpenCreateGroupPopupCommand = new DelegateCommand(OnOpenCreateGroupPopup);
            AddGroupCommand = new DelegateCommand(AddGroup);
            ManageGroupCommand = new DelegateCommand<object>(OnOpenManageGroupPopup);
            DeleteCommandGroup = new DelegateCommand<object>(OnDeleteGroup);
            SendNotificationCommand = new DelegateCommand(SendNotification);

        }




        #region Bindable Properties

        public List<string> PostTypeList
        {
            get { return _postTypeList; }
            set
            {
                _postTypeList = value;
                RaisePropertyChanged(nameof(PostTypeList));
            }
        }

        public string SelectedPost
        {
            get { return _selectedPost; }
            set
            {
                _selectedPost = value;
                RaisePropertyChanged(nameof(SelectedPost));
            }
        }

        public string PostPopupTitle
        {
            get { return _postPopupTitle; }
            set
            {
                _postPopupTitle = value;
                RaisePropertyChanged(nameof(PostPopupTitle));
            }
        }

        /// <summary>
        /// ID above 0 marks a post the server knows; each assignment of a positive value, including
        /// the one in AddEditPost's reply, reloads PostGroups. 0 or less disables the manage-group
        /// and promote buttons.
        /// </summary>
        public long ID
        {
            get { return _id; }
            set
            {
                _id = value;
                if (value > 0)
                {
                    GetPostGroupList();
                    IsManageGroupEnabled = true;
                    IsPromoteEnabled = true;
                }
                else
                {
                    IsManageGroupEnabled = false;
                    IsPromoteEnabled = false;
                }
                RaisePropertyChanged(nameof(ID));
            }
        }

        public string PostAuthorName
        {
            get { return _postAuthorName; }
            set
            {
                _postAuthorName = value;
                RaisePropertyChanged(nameof(PostAuthorName));
            }
        }

        public DateTime? PostDate
        {
            get { return _postDate; }
            set
            {
                _postDate = value;
                RaisePropertyChanged(nameof(PostDate));
            }
        }

        public string PostTitle
        {
            get { return _postTitle; }
            set
            {
                _postTitle = value;
                RaisePropertyChanged(nameof(PostTitle));
            }
        }

        public string PostExcerpt
        {
            get { return _postExcerpt; }
            set
            {
                _postExcerpt = value;
                RaisePropertyChanged(nameof(PostExcerpt));
            }
        }

        public string SelectedPublishStatus
        {
            get { return _selectedPublishStatus; }
            set
            {
                _selectedPublishStatus = value;
                RaisePropertyChanged(nameof(SelectedPublishStatus));
            }
        }

        public List<string> PublishStatusList
        {
            get { return _publishStatusList; }
            set
            {
                _publishStatusList = value;
                RaisePropertyChanged(nameof(PublishStatusList));
            }
        }

        public DateTime? ExpirePostAt
        {
            get { return _expirePostAt; }
            set
            {
                _expirePostAt = value;
                RaisePropertyChanged(nameof(ExpirePostAt));
            }
        }

        public bool IsBusy
        {
            get
            {
                return this.isBusy;
            }
            set
            {
                this.isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }


        public string PostContentXaml
        {

            get { return _postContentXaml; }
            set
            {
                _postContentXaml = value;
                RaisePropertyChanged(nameof(PostContentXaml));
            }

        }

        /// <summary>
        /// AddEditPost sets this true just before it reads PostContentXaml; nothing in this class
        /// resets it to false.
        /// </summary>
        public bool IsToUpdateBindingOfPostContent
        {

            get
            {
                return this.isToUpdateBindingOfPostContent;
            }
            set
            {
                this.isToUpdateBindingOfPostContent = value;
                RaisePropertyChanged(nameof(IsToUpdateBindingOfPostContent));
            }

        }

        public BitmapImage PostImage
        {
            get
            {
                return postImage;
            }
            set
            {
                postImage = value;
                RaisePropertyChanged(nameof(PostImage));
            }
        }
        public bool IsPinned
        {
            get { return _isPinned; }
            set { this._isPinned = value; RaisePropertyChanged(nameof(IsPinned)); }
        }
        /// <summary>
        /// Holds the image URL or path as a string; it is not itself bound with change
        /// notification.
        /// </summary>
        public string Image
        {
            get { return _image; }
            set
            {
                _image = value;
            }
        }

        public ObservableCollection<CustomerGroupList> CustomerGroupList
        {
            get { return _customerGroupList; }
            set
            {
                _customerGroupList = value;
                RaisePropertyChanged(nameof(CustomerGroupList));
            }
        }
        public ObservableCollection<PostGroup> PostGroups
        {
            get { return _Postgroups; }
            set
            {
                _Postgroups = value;
                RaisePropertyChanged(nameof(PostGroups));
            }
        }
        public CustomerGroupList SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                _selectedGroup = value;
                RaisePropertyChanged(nameof(SelectedGroup));
            }
        }
        public bool IsManageGroupEnabled
        {
            get
            {
                return this._isManageGroupEnabled;
            }
            set
            {
                this._isManageGroupEnabled = value;
                RaisePropertyChanged(nameof(IsManageGroupEnabled));
            }

        }
        public bool IsPromoteEnabled
        {
            get
            {
                return this._IsPromoteEnabled;
            }
            set
            {
                this._IsPromoteEnabled = value;
                RaisePropertyChanged(nameof(IsPromoteEnabled));
            }

        }
        # endregion

        /// <summary>
        /// Sends every field in one update call and, on a reply with Status 1, replaces each
        /// property with the server's copy, so a new post (ID 0) picks up its server ID. Example:
        /// save with ID 0, the reply carries ID 42, the ID setter loads groups for 42, then any
        /// picked image is uploaded against 42.
        /// </summary>
        private void AddEditPost()
        {
            IsBusy = true;
            IsToUpdateBindingOfPostContent = true;
            // The club comes from the currently selected course, so SelectedCourse and its Club
            // must be set before saving.
            POSDataAccess.UpdatePost(new
            {
                Id = this.ID,
                ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                PostType = this.SelectedPost,
                PostAuthorName = this.PostAuthorName,
                PostDate = this.PostDate,
                PostTitle = this.PostTitle,
                PostExcerpt = this.PostExcerpt,
                PostContent = this.PostContentXaml,
                PublishStsatus = this.SelectedPublishStatus,
                IsPinned = this.IsPinned,
                ExpirePostAt = this.ExpirePostAt
            }, (xx =>
            {
                // IsBusy is cleared for every status.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // An expired session logs the user out and ends the call without touching the
                    // form.
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {



                    // Only an OK reply is parsed; other statuses just clear IsBusy with no
                    // message.
                    var response = JsonConvert.DeserializeObject<AddEditPostsResponse>(xx.Content);

                    // Status 1 means the save succeeded; any other value shows the server message
                    // and leaves the form as typed.
                    if (response.Status == 1)
                    {
                        //get response and set properties value

                        this.ID = response.Record.Bulletin.ID;
                        this.SelectedPost = response.Record.Bulletin.PostType;

                        this.PostAuthorName = response.Record.Bulletin.PostAuthorName;
                        this.PostDate = response.Record.Bulletin.PostDate;
                        this.PostTitle = response.Record.Bulletin.PostTitle;
                        this.PostExcerpt = response.Record.Bulletin.PostExcerpt;
                        this.PostContentXaml = response.Record.Bulletin.PostContent;
                        this.IsPinned = response.Record.Bulletin.IsPinned;

                        this.SelectedPublishStatus = response.Record.Bulletin.PublishStsatus;

                        this.ExpirePostAt = response.Record.Bulletin.ExpirePostAt;
                        Image = response.Record.Bulletin.Image;
                        // The image upload needs the post's server ID, so it runs only after the
                        // save reply has set ID.
                        if (fileBytes != null)
                        {
                            this.SavePostImage();

                        }
                        // Invoked before the alert so the caller can refresh its list of posts.
                        if (eventHandler != null)
                            eventHandler.Invoke(null, null);

                        AlertManager.ShowAlert(response.Message, null, 2000);

                    }
                    else
                    {
                        // Failure message from the server, shown for 2000 as the third ShowAlert
                        // argument.
                        AlertManager.ShowAlert(response.Message, null, 2000);
                    }
                    IsBusy = false;
                }
                else
                {
                    IsBusy = false;
                }
            }));
        }


        /// <summary>
        /// Builds an HTML page with one base64 PNG image per PDF page, stacked at full width.
        /// Example: a 3-page PDF gives the opening tags, three img lines each followed by a line
        /// break, then the closing tags. If loading or rendering throws, the exception is swallowed
        /// and the HTML built so far is returned without the closing tags.
        /// </summary>
        public static string ConvertPdfToHtmlString(string pdfPath)
        {
            StringBuilder htmlBuilder = new StringBuilder();
            htmlBuilder.AppendLine("<html><body>");

            try
            {
                // Load the PDF document using PdfiumViewer
                using (var document = PdfDocument.Load(pdfPath))
                {
                    for (int i = 0; i < document.PageCount; i++)
                    {
                        // Each page is rendered to a bitmap with the 800, 800 and true arguments;
                        // the bitmap and stream are disposed per page so only the base64 text is
                        // kept.
                        using (var image = document.Render(i, 800, 800, true))
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                // Save the image to the memory stream
                                image.Save(ms, ImageFormat.Png);

                                // Convert the image to a Base64 string
                                string base64String = Convert.ToBase64String(ms.ToArray());

                                // Add the image to the HTML builder using an <img> tag
                                htmlBuilder.AppendLine($"<img src=\"data:image/png;base64,{base64String}\" style=\"width:100%;\" /><br/>");
                            }
                        }
                    }
                }

                // Reached only when every page rendered; the catch below skips it.
                htmlBuilder.AppendLine("</body></html>");
            }
            catch (Exception)
            {
            }

            return htmlBuilder.ToString();
        }

        /// <summary>
        /// Lets the user pick a jpg, jpeg or png file, keeps its bytes for the later upload and
        /// previews it at once. Nothing is sent to the server here; the upload happens after the
        /// next successful save.
        /// </summary>
        private void AddPostImage()
        {
            OpenFileDialog op = new OpenFileDialog();
            op.Filter = "Image Files | *.jpg; *.jpeg; *.png";
            if (op.ShowDialog() == true)
            {
                var ImagePath = op.FileName;
                // The whole file is read into memory; Convert.ToInt32 requires the length to fit
                // in an int.
                FileStream fs = File.OpenRead(ImagePath);
                this.fileBytes = new byte[fs.Length];
                fs.Read(fileBytes, 0, Convert.ToInt32(fs.Length));
                fs.Close();

                IsBusy = true;

                // Preview is loaded straight from the local path, replacing any server image until
                // the upload succeeds.
                PostImage = new BitmapImage(new Uri(ImagePath));
                this.Image = PostImage.ToString();

                var selectedCourse = ApplicationData.Instance.SelectedCourse;
                if (selectedCourse == null)
                    return;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Runs only for a saved post (ID not 0) whose status is exactly "Published"; otherwise it
        /// does nothing.
        /// </summary>
        private void SendNotification()
        {
            if (ID != 0 && SelectedPublishStatus == "Published")
            {
                IsBusy = true;
                // The body carries the current, possibly unsaved, title, content and author with
                // the saved post ID.
                POSDataAccess.SendPostNotification(new
                {
                    ClubID = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    Title = PostTitle,
                    Content = PostContentXaml,
                    authorName = PostAuthorName,
                    postId = ID
                }, (xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Only a Status of 1 shows the server message; other values end silently
                        // after clearing IsBusy.
                        var response = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                        if (response.Status == 1)
                        {
                            AlertManager.ShowAlert(response.Message, null, 2000);
                        }
                        IsBusy = false;
                    }
                    else
                    {
                        IsBusy = false;
                    }
                }));
            }

        }


        /// <summary>
        /// Uploads fileBytes for the current ID and, on an OK reply, stores the returned Record
        /// string as Image, shows the server message and, when Status is 1, notifies the caller and
        /// reloads the picture from that string. Returns without a request when no course is
        /// selected.
        /// </summary>
        public void SavePostImage()
        {

            var selectedCourse = ApplicationData.Instance.SelectedCourse;
            if (selectedCourse == null)
                return;


            // Unlike the other calls, a 401 here does not clear IsBusy and a non-OK reply leaves
            // fileBytes for the next save.
            POSDataAccess.AddPostPhoto(selectedCourse.Club.ClubId, this.ID, fileBytes, (xxx =>
            {
                if (xxx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xxx.StatusCode == HttpStatusCode.OK)
                {
                    // The reply is handled on the dispatcher because it changes bound properties
                    // and shows a message box.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<RootObject>(xxx.Content);
                        Image = response.Record;
                        System.Windows.MessageBox.Show(response.Message, "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);

                        if (response.Status == 1)
                        {
                            if (eventHandler != null)
                                eventHandler.Invoke(null, null);
                            this.SetPostImage(Image);

                        }
                        // Cleared after any OK reply, even a failed Status, so the next save does
                        // not upload again unless a new image is picked.
                        fileBytes = null;
                        IsBusy = false;
                    }));

                }

            }));
        }

        /// <summary>
        /// A non-empty value must be an absolute URI, since it is passed straight to the Uri
        /// constructor; null or empty shows the packaged default picture.
        /// </summary>
        private void SetPostImage(string postImg)
        {
            if (!string.IsNullOrEmpty(postImg))
            {
                this.PostImage = new BitmapImage(new Uri(postImg));

            }
            else
            {
                this.PostImage = new BitmapImage(new Uri(@"pack://application:,,,/POSApp;component/Images/man-user(Blue).png"));
            }
        }

        /// <summary>
        /// Fills the two combo lists; SendNotification compares against the exact "Published" entry
        /// added here.
        /// </summary>
        private void LoadPublishLists()
        {
            PostTypeList = new List<string>();
            PostTypeList.Add("Post type");
            PublishStatusList = new List<string>();
            PublishStatusList.Add("Draft");
            PublishStatusList.Add("Published");
        }

        /// <summary>
        /// Fetches the club's customer groups and resets the create-group form, then swaps the main
        /// view for the popup with its create button disabled; OnCloseCreateGroupPopup reverses
        /// these flags.
        /// </summary>
        private void OnOpenCreateGroupPopup()
        {
            GetCustomerGroupList();
            ErrorMessage = string.Empty;
            GroupName = string.Empty;
            GroupDescription = string.Empty;
            IsCreateGroupPopUp = true;
            IsCreateGroupButtonEnable = false;
            IsMainView = false;
        }
        /// <summary>
        /// Links SelectedGroup to the current post, then reloads the post's groups on success.
        /// With no group selected nothing happens; ID should be a saved post.
        /// </summary>
        private void AddGroup()
        {
            if (SelectedGroup == null)
                return;
            IsBusy = true;
            var selectedCourse = ApplicationData.Instance.SelectedCourse;
            if (selectedCourse == null)
                return;


            // BulletinId is the post's ID, so a new post must be saved before a group can be
            // linked to it.
            POSDataAccess.AddPostGroup(new
            {
                ClubID = selectedCourse.Club.ClubId,
                BulletinId = ID,
                GroupId = SelectedGroup.Id,
            }, (xxx =>
            {
                if (xxx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                if (xxx.StatusCode == HttpStatusCode.OK)
                {
                    // On Status 1 the linked groups are reloaded from the server rather than added
                    // locally; otherwise the server message is shown.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var response = JsonConvert.DeserializeObject<AddGroupResponse>(xxx.Content);

                        if (response.Status == 1)
                        {
                            GetPostGroupList();
                        }
                        else
                            System.Windows.MessageBox.Show(response.Message, "Fenvoria", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);

                        IsBusy = false;
                    }));

                }
                else
                    IsBusy = false;


            }));
        }
        /// <summary>
        /// The parameter must be a PostGroup, as the cast result is used directly. Its customer
        /// group is kept in the customersGroup field and shown in a modal dialog owned by the main
        /// window, so this call returns only after the dialog closes.
        /// </summary>
        private void OnOpenManageGroupPopup(object obj)
        {

            customersGroup = (obj as PostGroup).CustomersGroup;


            var manageGroupPopupview = new ManageGroupPopupview(customersGroup);
            manageGroupPopupview.Owner = System.Windows.Application.Current.MainWindow;
            manageGroupPopupview.ShowDialog();

        }
        /// <summary>
        /// Loads the club's customer groups into CustomerGroupList for the create-group popup. A
        /// 401 logs out; a non-OK reply or a Status other than 1 leaves the list as it was.
        /// </summary>
        private void GetCustomerGroupList()
        {
            try
            {
                POSDataAccess.GetCustomerGroupList(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                    xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {


                    // Parsed where the callback runs; only the collection assignment goes to the
                    // dispatcher because the UI binds to it.
                    var result = JsonConvert.DeserializeObject<CustomerGroupListResponse>(xx.Content);

                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (result.Status == 1)
                        {
                            CustomerGroupList = new ObservableCollection<CustomerGroupList>(result.Record.CustomerGroupList.ToList());
                        }

                    }));
                }
            });
            }
            catch (Exception ex)
            {
                // Exceptions thrown inside the try are shown in an error box titled with the
                // AppDisplayName app setting.
                System.Windows.MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Reloads the groups linked to the current post ID into PostGroups, replacing the whole
        /// collection; a Status other than 1 shows the server message in an error box.
        /// </summary>
        private void GetPostGroupList()
        {
            try
            {
                POSDataAccess.GetPostGroupList(ApplicationData.Instance.SelectedCourse.Club.ClubId, ID,
                xx =>
                {
                    if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var result = JsonConvert.DeserializeObject<GroupResponse>(xx.Content);

                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (result.Status == 1)
                            {
                                PostGroups = new ObservableCollection<PostGroup>(result.Record.PostGroups.ToList());
                            }
                            else
                                System.Windows.MessageBox.Show(result.Message, ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        }));

                    }
                });
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, ConfigurationManager.AppSettings["AppDisplayName"], System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Removes one group link from the post after a Yes confirmation. The parameter must be a
        /// PostGroup; its link Id, PostId and customer group Id are sent to the server.
        /// </summary>
        private void OnDeleteGroup(object obj)
        {
            // The dialog defaults to No, so pressing Enter cancels the delete.
            var result = System.Windows.MessageBox.Show("Are you sure you want to delete ?", "Confirm Delete",
                                  System.Windows.MessageBoxButton.YesNo,
                                  System.Windows.MessageBoxImage.Question,
                                  System.Windows.MessageBoxResult.No);
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                var LogID = (obj as PostGroup);
                POSDataAccess.DeleteGroupFromManageGroupOfPost(
                    ((long)LogID.Id),
                    ((long)LogID.PostId),
                    (LogID.CustomersGroup.Id)
                    , xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var json = JObject.Parse(xx.Content);
                        // Status and Message are read with JObject instead of a typed response
                        // class.
                        var sresult = long.Parse(json.SelectToken("Status").Value<JValue>().ToString());
                        var msg = json.SelectToken("Message").Value<JValue>().ToString();

                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            AlertManager.ShowAlert(msg, null, 2000);
                            // The server message is shown and the groups reloaded whatever the
                            // Status value was.
                            GetPostGroupList();
                        }));
                    }
                    else
                    {
                        // Any reply other than 401 or OK gets only this generic message; no
                        // dispatcher is used here.
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                });
            }
        }


        public bool IsCreateGroupButtonEnable
        {
            get
            {
                return this.isCreateGroupButtonEnable;
            }
            set
            {
                this.isCreateGroupButtonEnable = value;
                RaisePropertyChanged(nameof(IsCreateGroupButtonEnable));
            }

        }
        public bool IsCreateGroupPopUp
        {
            get
            {
                return this.isCreateGroupPopUp;
            }
            set
            {
                this.isCreateGroupPopUp = value;
                RaisePropertyChanged(nameof(IsCreateGroupPopUp));
            }
        }
        public string ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }
        public bool IsEditGroupPopUp
        {
            get
            {
                return this.isEditGroupPopUp;
            }
            set
            {
                this.isEditGroupPopUp = value;
                RaisePropertyChanged(nameof(IsEditGroupPopUp));
            }
        }
        public bool IsMainView
        {
            get
            {
                return this.isMainView;
            }
            set
            {
                this.isMainView = value;
                RaisePropertyChanged(nameof(IsMainView));
            }

        }

        public string GroupName
        {
            get
            {
                return this.groupName;
            }
            set
            {
                this.groupName = value;
                RaisePropertyChanged(nameof(GroupName));
            }
        }

        public string GroupDescription
        {
            get
            {
                return this.groupDescription;
            }
            set
            {
                this.groupDescription = value;
                RaisePropertyChanged(nameof(GroupDescription));
            }
        }
        /// <summary>
        /// Hides the create and edit popups, clears the error text and shows the main view again
        /// with the create button enabled.
        /// </summary>
        private void OnCloseCreateGroupPopup()
        {
            ErrorMessage = string.Empty;
            IsCreateGroupPopUp = false;
            IsEditGroupPopUp = false;
            IsCreateGroupButtonEnable = true;
            IsMainView = true;
        }

    }


    /// <summary>
    /// General reply shape used for the notification and image-upload calls; Record holds a string,
    /// such as the uploaded image's location.
    /// </summary>
    public class RootObject
    {
        public int Status { get; set; }
        public string Record { get; set; }

        public string Message { get; set; }
    }
}
