/*
 * Holds one post's fields as plain properties for a read-only popup. The constructor that takes a
 * post copies its eight fields once, so values reassigned on the post later do not reach this view
 * model.
 */
using POSApp.Data.DataModels.POSTS;
using System;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.POSTS
{
    /// <summary>
    /// Read-only view of one post.
    /// </summary>
    [Export(typeof(ViewPostPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ViewPostPopupViewModel : ViewModelBase
    {
        public string PostType { get; set; }

        public string PostAuthorName { get; set; }

        public DateTime? PostDate { get; set; }

        public string PostTitle { get; set; }

        public string PostExcerpt { get; set; }

        public string PostContent { get; set; }

        public string PublishStsatus { get; set; }

        public DateTime? ExpirePostAt { get; set; }

        public ViewPostPopupViewModel()
        {
        }

        /// <summary>
        /// A null post leaves every property null, the same as the parameterless constructor.
        /// </summary>
        public ViewPostPopupViewModel(Post postObj)
        {
            if (postObj != null)
            {
                PostType = postObj.PostType;
                PostAuthorName = postObj.PostAuthorName;
                PostDate = postObj.PostDate;
                PostTitle = postObj.PostTitle;
                PostExcerpt = postObj.PostExcerpt;
                PostContent = postObj.PostContent;
                PublishStsatus = postObj.PublishStsatus;
                ExpirePostAt = postObj.ExpirePostAt;
            }
        }
    }
}
