/*
 * Declares a payment model class that has no members of its own.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using WebSocket4Net;

namespace POSApp.Models
{
    public class POSLinkPayment
    {
    }
}
