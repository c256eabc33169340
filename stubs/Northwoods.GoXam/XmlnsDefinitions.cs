// Stand-in for Northwoods GoXam's XAML namespace mapping: http://schemas.nwoods.com/GoXam names Northwoods.GoXam.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.nwoods.com/GoXam", "Northwoods.GoXam")]
[assembly: XmlnsPrefix("http://schemas.nwoods.com/GoXam", "go")]
