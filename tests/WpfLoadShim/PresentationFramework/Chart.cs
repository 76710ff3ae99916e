// What the DynamicDataDisplay stub's chart elements (a temperature-field run's lines, see
// PresentationCore/Chart.cs) touch of PresentationFramework: an element is a UIElement, as in WPF
// (the stub's LineGraph gives itself to its Description as one), and the graphs register their
// properties with framework metadata, whose options are not read here.
namespace System.Windows
{
    public partial class FrameworkElement : System.Windows.UIElement
    {
    }

    public class FrameworkPropertyMetadata : System.Windows.PropertyMetadata
    {
        public FrameworkPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
            : base(defaultValue, propertyChangedCallback)
        {
        }

        public FrameworkPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback)
            : base(defaultValue, propertyChangedCallback)
        {
        }
    }
}
