/*
 * Declares an empty print service contract and its MEF-exported empty implementation.
 */
using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    public interface IPrintService
    {
    }

    [Export(typeof(IPrintService))]
    public class PrintService : IPrintService
    {
    }
}
