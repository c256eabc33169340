/*
 * Describes one post: its type, author, title, excerpt and content, with optional post and expiry
 * dates, a pin flag and an image string.
 */
using System;

namespace POSApp.Data.DataModels.POSTS
{
    public class Post
    {
        public long ID { get; set; }

        public string PostType { get; set; }

        public string PostAuthorName { get; set; }

        public DateTime? PostDate { get; set; }

        public string PostTitle { get; set; }

        public string PostExcerpt { get; set; }

        public string PostContent { get; set; }

        public string PublishStsatus { get; set; }

        /// <summary>
        /// Nullable, so a post can carry no expiry time at all.
        /// </summary>
        public DateTime? ExpirePostAt { get; set; }

        public bool IsPinned { get; set; }

        public string Image { get; set; }
    }
}
