// Stand-in for MahApps.Metro.SimpleChildWindow's XAML namespace mapping: http://metro.mahapps.com/winfx/xaml/simplechildwindow names MahApps.Metro.SimpleChildWindow.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/simplechildwindow", "MahApps.Metro.SimpleChildWindow")]
[assembly: XmlnsPrefix("http://metro.mahapps.com/winfx/xaml/simplechildwindow", "simpleChildWindow")]
