// Stand-in for Prism 4 (Microsoft.Practices.Prism): the XAML namespace Prism maps its region types to.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.codeplex.com/prism", "Microsoft.Practices.Prism.Regions")]
