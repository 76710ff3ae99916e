// Load-only shim of PresentationFramework for the tests under Mono (see the project file). Beside
// Window and Application, the bare base types, interfaces and field types of the library's WPF
// classes, so that listing and examining the library's types (Assembly.GetTypes, as MimeZo's
// adapter registry does) works under Mono.
namespace System.Windows
{
    public class DataTemplate { }
    public class FrameworkElement : UIElement { }
    /// <summary>
    /// Serializable only because Mono's BinaryFormatter refuses a class whose field is declared of a
    /// type that is not (SimpleViewModel.MyViewWindow, always null when a profile is copied), where
    /// .NET copies the null field.
    /// </summary>
    [Serializable]
    public class Window { }
    public class ResourceDictionary { }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public struct Thickness { }
    public enum MessageBoxButton { OK, OKCancel, YesNoCancel, YesNo }
    public enum MessageBoxImage { None }
    public enum MessageBoxResult { None, OK, Cancel, Yes, No }

    /// <summary>
    /// No WPF application is hosted in the tests, so there is no current one.
    /// </summary>
    public class Application
    {
        public static Application Current
        {
            get { return null; }
        }

        public object TryFindResource(object resourceKey)
        {
            return null;
        }
    }
}

namespace System.Windows.Controls
{
    public class Viewbox { }
    public class Control : FrameworkElement { }
    public class ContentControl : Control { }
    public class UserControl : ContentControl { }
    public class Label : ContentControl { }
    public class Button : ContentControl { }
    public class CheckBox : ContentControl { }
    public class GroupBox : ContentControl { }
    public class ItemsControl : Control { }
    public class ComboBox : ItemsControl { }
    public class DataGrid : ItemsControl { }
    public class TabControl : ItemsControl { }
    public class TreeView : ItemsControl { }
    public class TextBox : Control { }
    public class TextChange { }
    public class DataTemplateSelector { }
    public class ListBox : ItemsControl { }
    public class ToolBar : ItemsControl { }
    public class Expander : ContentControl { }
    public class DockPanel : FrameworkElement { }
    public class TextBlock : FrameworkElement { }
    public class Image : FrameworkElement { }
    public class Border : FrameworkElement { }
    public class Grid : FrameworkElement { }
    public class Canvas : FrameworkElement { }
    public class StackPanel : FrameworkElement { }
    public class DataGridColumn : DependencyObject { }
    public struct DataGridLength { }
    public class WebBrowser : FrameworkElement { }
    public class ScrollViewer : ContentControl { }
    public class RadioButton : Primitives.ToggleButton { }
    public enum Orientation { Horizontal, Vertical }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement { }
    public class ToggleButton : ContentControl { }
}

namespace System.Windows.Data
{
    public class ListCollectionView { }
    public interface IValueConverter { }
    public interface IMultiValueConverter { }
}

namespace System.Windows.Documents
{
    public class Adorner : FrameworkElement { }
}

namespace System.Windows.Markup
{
    public interface IStyleConnector { }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard : Animatable { }
    public class BeginStoryboard : DependencyObject { }
}

namespace System.Windows.Navigation
{
    public class RequestNavigateEventArgs : RoutedEventArgs { }
    public delegate void RequestNavigateEventHandler(object sender, RequestNavigateEventArgs e);
}

namespace System.Windows.Shapes
{
    public class Ellipse : FrameworkElement { }
    public class Line : FrameworkElement { }
    public class Path : FrameworkElement { }
    public class Rectangle : FrameworkElement { }
}

namespace Microsoft.Win32
{
    public class SaveFileDialog { }
}
