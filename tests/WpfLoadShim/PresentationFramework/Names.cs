// Load-only names, generated from the net48 reference assemblies: every PresentationFramework type that the
// test output's assemblies (Cal2 and the stand-ins) name, bare, with its kind (enums with their
// underlying type) and its nearest base that is named here or lies outside WPF. Entity Framework
// loads every type of Cal2 when it builds Cal2Context's model, so under Mono each of them must load.
namespace Microsoft.Win32
{
    /// <summary>
    /// The root of the dialog chain: FileDialog derives from it, and OpenFileDialog and
    /// SaveFileDialog derive from FileDialog.
    /// </summary>
    public class CommonDialog
    {
    }

    public class FileDialog : Microsoft.Win32.CommonDialog
    {
    }

    public class OpenFileDialog : Microsoft.Win32.FileDialog
    {
    }

    public class SaveFileDialog : Microsoft.Win32.FileDialog
    {
    }

}

namespace System.Windows
{
    /// <summary>
    /// Abstract and derived from FrameworkTemplate, which is declared below with DispatcherObject
    /// as its base.
    /// </summary>
    public abstract class DataTemplate : System.Windows.FrameworkTemplate
    {
    }

    public class FrameworkContentElement : System.Windows.DependencyObject
    {
    }

    public class FrameworkElementFactory
    {
    }

    public enum FrameworkPropertyMetadataOptions : int
    {
    }

    public abstract class FrameworkTemplate : System.Windows.Threading.DispatcherObject
    {
    }

    /// <summary>
    /// An int enum, like VerticalAlignment and the other layout enums in this namespace.
    /// </summary>
    public enum HorizontalAlignment : int
    {
    }

    public class LogicalTreeHelper
    {
    }

    /// <summary>
    /// A class with no members, so only the type name is available.
    /// </summary>
    public class MessageBox
    {
    }

    public enum MessageBoxButton : int
    {
    }

    public enum MessageBoxImage : int
    {
    }

    public enum MessageBoxResult : int
    {
    }

    public class PropertyPath
    {
    }

    public enum ResizeMode : int
    {
    }

    public class ResourceDictionary
    {
    }

    public enum ResourceDictionaryLocation : int
    {
    }

    /// <summary>
    /// Derives from System.EventArgs directly rather than from any type declared here.
    /// </summary>
    public class SizeChangedEventArgs : System.EventArgs
    {
    }

    public abstract class SizeChangedEventHandler
    {
    }

    public abstract class Style : System.Windows.Threading.DispatcherObject
    {
    }

    public class SystemCommands
    {
    }

    /// <summary>
    /// Derives from System.Attribute, as ThemeInfoAttribute does below.
    /// </summary>
    public abstract class TemplatePartAttribute : System.Attribute
    {
    }

    public abstract class ThemeInfoAttribute : System.Attribute
    {
    }

    /// <summary>
    /// Declared as a struct so that value-type signatures that use it match.
    /// </summary>
    public struct Thickness
    {
    }

    public enum VerticalAlignment : int
    {
    }

    public class VisualStateManager : System.Windows.DependencyObject
    {
    }

    public class WindowCollection
    {
    }

    public enum WindowStartupLocation : int
    {
    }

    public enum WindowState : int
    {
    }

}

namespace System.Windows.Controls
{
    /// <summary>
    /// These single-line controls have no base, so they derive from object, unlike Border and the
    /// controls after it, which carry a base chain.
    /// </summary>
    public class ProgressBar { }
    public class WrapPanel { }
    public class Slider { }
    public class MenuItem { }
    public class ContextMenu { }
    public class RowDefinition { }
    public class WebBrowser { }
    public class RadioButton { }
    /// <summary>
    /// Border derives from Decorator, which derives from FrameworkElement.
    /// </summary>
    public class Border : System.Windows.Controls.Decorator
    {
    }

    /// <summary>
    /// The chain runs Button, ButtonBase, ContentControl, Control and then FrameworkElement, all
    /// declared in this file.
    /// </summary>
    public class Button : System.Windows.Controls.Primitives.ButtonBase
    {
    }

    public class Canvas : System.Windows.Controls.Panel
    {
    }

    /// <summary>
    /// Through ToggleButton in Primitives, CheckBox joins the same ButtonBase chain as Button.
    /// </summary>
    public class CheckBox : System.Windows.Controls.Primitives.ToggleButton
    {
    }

    public class ComboBox : System.Windows.Controls.Primitives.Selector
    {
    }

    public class ContentControl : System.Windows.Controls.Control
    {
    }

    public class ContentPresenter : System.Windows.FrameworkElement
    {
    }

    public class Control : System.Windows.FrameworkElement
    {
    }

    public abstract class ControlTemplate : System.Windows.FrameworkTemplate
    {
    }

    /// <summary>
    /// The chain runs DataGrid, MultiSelector, Selector, ItemsControl and then Control.
    /// </summary>
    public class DataGrid : System.Windows.Controls.Primitives.MultiSelector
    {
    }

    public class DataGridCell : System.Windows.Controls.ContentControl
    {
    }

    public class DataGridColumn : System.Windows.DependencyObject
    {
    }

    public class DataGridColumnEventArgs : System.EventArgs
    {
    }

    /// <summary>
    /// A struct, like Thickness, for value-type signatures.
    /// </summary>
    public struct DataGridLength
    {
    }

    public enum DataGridLengthUnitType : int
    {
    }

    public class DataGridRow : System.Windows.Controls.Control
    {
    }

    public class DataGridTextColumn : System.Windows.Controls.DataGridColumn
    {
    }

    public class DataGridTemplateColumn : System.Windows.Controls.DataGridColumn
    {
    }

    public class DataTemplateSelector
    {
    }

    public class Decorator : System.Windows.FrameworkElement
    {
    }

    public enum Dock : int
    {
    }

    public class DockPanel : System.Windows.Controls.Panel
    {
    }

    public class Expander : System.Windows.Controls.HeaderedContentControl
    {
    }

    public class Grid : System.Windows.Controls.Panel
    {
    }

    public class GroupBox : System.Windows.Controls.HeaderedContentControl
    {
    }

    public class HeaderedContentControl : System.Windows.Controls.ContentControl
    {
    }

    /// <summary>
    /// Derives from FrameworkElement directly, with no control layer in between.
    /// </summary>
    public class Image : System.Windows.FrameworkElement
    {
    }

    public class ItemContainerGenerator
    {
    }

    public class ItemsControl : System.Windows.Controls.Control
    {
    }

    public class Label : System.Windows.Controls.ContentControl
    {
    }

    public class ListBox : System.Windows.Controls.Primitives.Selector
    {
    }

    public enum Orientation : int
    {
    }

    public class Panel : System.Windows.FrameworkElement
    {
    }

    public enum ScrollBarVisibility : int
    {
    }

    public class ScrollViewer : System.Windows.Controls.ContentControl
    {
    }

    public class SelectionChangedEventArgs : System.EventArgs
    {
    }

    public abstract class SelectionChangedEventHandler
    {
    }

    public class StackPanel : System.Windows.Controls.Panel
    {
    }

    public class TabControl : System.Windows.Controls.Primitives.Selector
    {
    }

    public class StyleSelector
    {
    }

    public class TabItem : System.Windows.Controls.HeaderedContentControl
    {
    }

    public class TextBlock : System.Windows.FrameworkElement
    {
    }

    public class TextChange
    {
    }

    public class TextChangedEventArgs : System.EventArgs
    {
    }

    public abstract class TextChangedEventHandler
    {
    }

    public class TextSearch : System.Windows.DependencyObject
    {
    }

    public class ToolBar : System.Windows.Controls.ItemsControl
    {
    }

    public class ToolTipService
    {
    }

    public class TreeView : System.Windows.Controls.ItemsControl
    {
    }

    public class UIElementCollection
    {
    }

    public class UserControl : System.Windows.Controls.ContentControl
    {
    }

    public class Viewbox : System.Windows.Controls.Decorator
    {
    }

}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : System.Windows.Controls.ContentControl
    {
    }

    public class DataGridCellsPresenter : System.Windows.Controls.ItemsControl
    {
    }

    public class MultiSelector : System.Windows.Controls.Primitives.Selector
    {
    }

    public enum PlacementMode : int
    {
    }

    public class Popup : System.Windows.FrameworkElement
    {
    }

    public class Selector : System.Windows.Controls.ItemsControl
    {
    }

    public class ToggleButton : System.Windows.Controls.Primitives.ButtonBase
    {
    }

    public class UniformGrid : System.Windows.Controls.Panel
    {
    }

}

namespace System.Windows.Data
{
    /// <summary>
    /// Binding is abstract and derives from BindingBase, which derives from MarkupExtension.
    /// </summary>
    public abstract class Binding : System.Windows.Data.BindingBase
    {
    }

    public abstract class BindingBase : System.Windows.Markup.MarkupExtension
    {
    }

    public class BindingExpressionBase
    {
    }

    public enum BindingMode : int
    {
    }

    public class BindingOperations
    {
    }

    public interface IMultiValueConverter
    {
    }

    /// <summary>
    /// An empty interface, so a class that implements it loads without any member to match.
    /// </summary>
    public interface IValueConverter
    {
    }

    public enum UpdateSourceTrigger : int
    {
    }

    /// <summary>
    /// With the constructor the library's converters use, since Mono resolves it when a view model's
    /// service locator reads the attributes of the library's types; it does nothing.
    /// </summary>
    public sealed class ValueConversionAttribute : System.Attribute
    {
        /// <summary>
        /// Takes two Type arguments, the constructor signature the attribute usages refer to, but
        /// keeps neither, so a read-back instance exposes no source or target type.
        /// </summary>
        public ValueConversionAttribute(System.Type sourceType, System.Type targetType)
        {
        }
    }

}

namespace System.Windows.Documents
{
    public class Adorner : System.Windows.FrameworkElement
    {
    }

    /// <summary>
    /// The chain runs Hyperlink, Inline, FrameworkContentElement and then DependencyObject.
    /// </summary>
    public class Hyperlink : System.Windows.Documents.Inline
    {
    }

    public class Inline : System.Windows.FrameworkContentElement
    {
    }

    public class InlineCollection
    {
    }

    public class LineBreak : System.Windows.Documents.Inline
    {
    }

    public class Run : System.Windows.Documents.Inline
    {
    }

    /// <summary>
    /// Generic with one parameter, so its metadata name carries arity 1.
    /// </summary>
    public class TextElementCollection<T>
    {
    }

}

namespace System.Windows.Interop
{
    public class WindowInteropHelper
    {
    }

}

namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
    }

    public class XamlWriter
    {
    }

}

namespace System.Windows.Media.Animation
{
    public class BeginStoryboard : System.Windows.DependencyObject
    {
    }

    /// <summary>
    /// Abstract and derived from Freezable directly, while BeginStoryboard derives from
    /// DependencyObject.
    /// </summary>
    public abstract class Storyboard : System.Windows.Freezable
    {
    }

}

namespace System.Windows.Navigation
{
    public class RequestNavigateEventArgs : System.EventArgs
    {
    }

    public abstract class RequestNavigateEventHandler
    {
    }

}

namespace System.Windows.Shapes
{
    public class Ellipse : System.Windows.Shapes.Shape
    {
    }

    public class Line : System.Windows.Shapes.Shape
    {
    }

    /// <summary>
    /// Lives in System.Windows.Shapes, so within the namespaces here it stays separate from
    /// System.IO.Path.
    /// </summary>
    public class Path : System.Windows.Shapes.Shape
    {
    }

    public class Rectangle : System.Windows.Shapes.Shape
    {
    }

    /// <summary>
    /// The base of Ellipse, Line, Path and Rectangle above; it derives from FrameworkElement.
    /// </summary>
    public class Shape : System.Windows.FrameworkElement
    {
    }

}


// Names the joined WPF modules (162, 264, 281, ...) added; same form as above.
namespace System.Windows
{
    public class StartupEventArgs : System.EventArgs
    {
    }

}

namespace System.Windows.Controls
{
    public class DataGridCellEditEndingEventArgs : System.EventArgs
    {
    }

    /// <summary>
    /// A struct, declared in this later group of names.
    /// </summary>
    public struct DataGridCellInfo
    {
    }

    public class DataGridRowEventArgs : System.EventArgs
    {
    }

    /// <summary>
    /// Derives from Control, which is declared in the first System.Windows.Controls block of this
    /// file.
    /// </summary>
    public class DatePicker : System.Windows.Controls.Control
    {
    }

}

namespace System.Windows.Controls.Primitives
{
    public class DataGridColumnHeader : System.Windows.Controls.Primitives.ButtonBase
    {
    }

}

namespace System.Windows.Data
{
    /// <summary>
    /// Derives from DependencyObject directly.
    /// </summary>
    public class CollectionViewSource : System.Windows.DependencyObject
    {
    }

}

namespace System.Windows.Media
{
    /// <summary>
    /// Abstract, with no base named, so it derives from object.
    /// </summary>
    public abstract class TextOptions
    {
    }

}

// Names the temperature bases (294, 338) added; same form as above.
namespace System.Windows.Controls
{
    /// <summary>
    /// Derives from ContentControl, declared earlier in this file.
    /// </summary>
    public class ListBoxItem : System.Windows.Controls.ContentControl
    {
    }

}

namespace System.Windows.Documents
{
    /// <summary>
    /// Derives from Decorator, so its chain continues through FrameworkElement.
    /// </summary>
    public class AdornerLayer : System.Windows.Controls.Decorator
    {
    }

}
