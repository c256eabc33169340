namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// A campaign recipient: Id is a member's e-mail or a group's id, Type says which
    /// (one of the RecipientType names).
    /// </summary>
    public class Recipient
    {
        public static class RecipientType
        {
            public const string Member = "Member";
            public const string Group = "Group";
        }

        public string Id { get; set; }
        public string Type { get; set; }
    }
}
