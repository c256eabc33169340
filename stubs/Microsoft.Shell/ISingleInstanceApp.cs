// Stand-in for Microsoft.Shell.SingleInstance: the application side of single-instance start-up.
using System.Collections.Generic;

namespace Microsoft.Shell
{
    public interface ISingleInstanceApp
    {
        /// <summary>Called on the first instance's UI thread with the command line of a later start.</summary>
        bool SignalExternalCommandLineArgs(IList<string> args);
    }
}
