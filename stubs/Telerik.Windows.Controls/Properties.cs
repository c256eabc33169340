// Stand-in for Telerik UI for WPF: maps the Telerik XAML namespace onto Telerik.Windows.Controls, the namespace of every type the XAML uses.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsPrefix("http://schemas.telerik.com/2008/xaml/presentation", "telerik")]
