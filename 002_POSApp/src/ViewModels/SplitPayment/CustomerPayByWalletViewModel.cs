using System.ComponentModel.Composition;

namespace POSApp.ViewModels.SplitPayment
{
    [Export(typeof(CustomerPayByWalletViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CustomerPayByWalletViewModel : ViewModelBase
    {
    }
}