/*
 * Chat data shapes as nested classes. Root wraps one conversation (a MsgRecord with its two
 * participants and its messages) plus status fields. MessagingCenter wraps a paged list of Message
 * items. MessagesList and Message are parallel message shapes with different Id types and text
 * property names, so code written against one cannot read the other.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class ChatData:Bindable
    {
        public ChatData()
        {

        }
        /// <summary>
        /// Entity1 and Entity2 have identical members; MsgRecord uses one type for each side of a
        /// conversation.
        /// </summary>
        public class Entity1
        {
            public int EnitityId { get; set; }
            public string EnitityType { get; set; }
            public string Title { get; set; }
            public string Image { get; set; }
        }

        public class Entity2
        {
            public int EnitityId { get; set; }
            public string EnitityType { get; set; }
            public string Title { get; set; }
            public string Image { get; set; }
        }

        /// <summary>
        /// One message inside a MsgRecord; unlike Message, its Date is a stored string and its Id
        /// is a nullable long.
        /// </summary>
        public class MessagesList
        {
            public long? Id { get; set; }
            public int SenderEnitityId { get; set; }
            public string SenderEnitityType { get; set; }
            public DateTime CreatedDate { get; set; }
            public string Message { get; set; }
            public string MsgFrom { get; set; }
            public System.Windows.Media.Imaging.BitmapImage TempImg { get; set; }
            public string UID { get; set; }
            public string Date { get; set; }
        }

        public class MsgRecord
        {
            public long Id { get; set; }
            public Entity1 Entity1 { get; set; }
            public Entity2 Entity2 { get; set; }
            public List<MessagesList> Messages { get; set; }
        }

        public class Root
        {
            public MsgRecord Record { get; set; }
            public object Totals { get; set; }
            public int TotalRecords { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }
        }

        public class MessagingCenter
        {
            public Record Record { get; set; }
            public object Totals { get; set; }
            public int TotalRecords { get; set; }
            public int PageSize { get; set; }
            public int Page { get; set; }
            public int TotalPages { get; set; }
            public int Status { get; set; }
            public string Message { get; set; }

        }
        public class Record
        {
            public List<Message> Messages { get; set; }
        }

        public class Message
        {
            public int ReceiverEntityId { get; set; }
            public string ReceiverEntityType { get; set; }
            /// <summary>
            /// Computed from CreatedDate converted to local time, using the current culture's month
            /// abbreviation. ToLocalTime treats a CreatedDate of Unspecified kind as UTC. There is
            /// no setter, so this value is never read back from JSON.
            /// </summary>
            public string Date
            {
                get
                {
                    return CreatedDate.ToLocalTime().ToString("dd MMM yyyy");
                }
            }
            /// <summary>
            /// Same local conversion with the h:mm tt pattern: the hour has no leading zero and an
            /// AM/PM designator follows, e.g. 9:05 PM.
            /// </summary>
            public string Time
            {
                get
                {
                    return CreatedDate.ToLocalTime().ToString("h:mm tt");
                }
            }
            public int Id { get; set; }
            public int SenderEnitityId { get; set; }
            public string SenderEnitityType { get; set; }
            public DateTime CreatedDate { get; set; }
            public string MessageText { get; set; }
            public string UID { get; set; }
            public long? ConversationWithID { get; set; }
            public string Type { get; set; }
            public string CustomerName { get; set; }
            public bool isRead { get; set; }
            /// <summary>
            /// Starts true for every new instance, including one deserialized from JSON that lacks
            /// this field.
            /// </summary>
            public bool isNewMessage { get; set; } = true;
        }


    }
}
