/*
 * Wraps a TermExtPricing, fixed at construction, as a read-only Pricing property on a Bindable.
 */
using POSApp.Services;

namespace POSApp
{
    public class TermExtPricingViewModel : Bindable
    {
        public TermExtPricingViewModel(TermExtPricing pricing)
        {
            Pricing = pricing;
        }

        public TermExtPricing Pricing { get; }
    }
}
