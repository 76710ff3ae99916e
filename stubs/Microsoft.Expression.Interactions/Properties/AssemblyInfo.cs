// Stand-in for Microsoft.Expression.Interactions (the Blend actions beside the behaviours library):
// the XAML namespace it is known by.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactions", "Microsoft.Expression.Interactivity.Core")]
