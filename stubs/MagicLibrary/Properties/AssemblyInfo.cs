// Stand-in for the MagicLibrary WPF helpers: the XAML namespace it is known by.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.codeplex.com/MagicLibrary", "MagicLibrary")]
