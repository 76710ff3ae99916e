// Stand-in for System.Windows.Interactivity (the Blend behaviours library): the XAML namespace it
// is known by.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
