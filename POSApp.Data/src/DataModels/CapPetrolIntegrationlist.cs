/*
 * Response envelope whose Record wraps one CapPetrolIntegration in a public field, beside Status
 * and Message.
 */
using POSApp.Data.DataModels;

namespace POSApp.Data.DataModels
{
    public class CapIntegrationlist
    {
        public CapPetrolIntegration CapIntegration;
    }

    public class CapResponse
    {
        public CapIntegrationlist Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

}
