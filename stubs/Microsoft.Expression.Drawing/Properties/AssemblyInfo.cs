// Stand-in for Microsoft.Expression.Drawing (the Blend shapes library): the XAML namespace it is
// known by.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]
