/*
 * Declares a parameterless delegate type whose invocation returns a WPF Visual.
 */
namespace POSApp.Controls
{
    using System.Windows.Media;

    public delegate Visual CreateContentFunction();
}
