/*
 * Declares a payment view's outstanding total, which may be null, and an AfterAdd event that
 * handlers can subscribe to.
 */
using POSApp.Data;
using POSApp.Data.DataModels.Report;
using POSApp.Data.DataModels.Settings;
using System;

namespace POSApp.ViewModels.SplitPayment
{
    public interface IPaymentInterface
    {
        decimal? TotalPendingAmount { get; set; }
        event EventHandler AfterAdd;
    }
}
