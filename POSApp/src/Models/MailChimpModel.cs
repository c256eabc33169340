/*
 * Holds a club's Mailchimp settings and the shapes returned when listing lists and their
 * categories. The lowercase snake_case member names match the JSON keys directly, so renaming them
 * breaks that mapping.
 */
using System.Collections.Generic;
using POSApp.Data.DataModels;

namespace POSApp.Models
{
    public class MailChimpModel
    {
        public string APIKey { get; set; }
        public long ClubId { get; set; }
        public string DefaultSenderEmail { get; set; }
        public string ListId { get; set; }

    }

    public class MailChimpListsResponse : BaseResponseBody
    {
        public MailChimpLists Record { get; set; }
    }

    public class MailChimpLists
    {
        /// <summary>
        /// A public field rather than a property; Newtonsoft still fills public fields, so it maps
        /// like the other members.
        /// </summary>
        public List<MailChimpList> lists;
        public int total_items { get; set; }
    }

    public class MailChimpList
    {
        public string id { get; set; }
        public int web_id { get; set; }
        public string name { get; set; }
        public Stats stats { get; set; }
    }

    public class MailChimpListCategoriesResponse : BaseResponseBody
    {
        public MailChimpListCategories Record { get; set; }
    }

    public class MailChimpListCategories
    {
        public string list_id { get; set; }
        public List<MailChimpListCategory> categories { get; set; }
        public int total_items { get; set; }
    }

    public class MailChimpListCategory
    {
        public string list_id { get; set; }
        public string id { get; set; }
        public string title { get; set; }
    }

    public class Stats
    {
        public int member_count { get; set; }
    }
}
