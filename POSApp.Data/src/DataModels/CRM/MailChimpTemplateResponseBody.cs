/*
 * Answer whose Record is a list of templates rather than a single object.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.CRM
{
    public class MailChimpTemplateResponseBody : BaseResponseBody
    {
        public List<MailChimpTemplate> Record { get; set; }
    }
}
