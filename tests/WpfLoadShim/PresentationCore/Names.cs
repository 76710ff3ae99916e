// Load-only names, generated from the net48 reference assemblies: every PresentationCore type that the
// test output's assemblies (Cal2 and the stand-ins) name, bare, with its kind (enums with their
// underlying type) and its nearest base that is named here or lies outside WPF. Entity Framework
// loads every type of Cal2 when it builds Cal2Context's model, so under Mono each of them must load.
namespace System.Windows
{
    /// <summary>
    /// An empty body with no base: only the type name resolves, and the type derives straight from
    /// object.
    /// </summary>
    public class Clipboard
    {
    }

    /// <summary>
    /// The base DependencyObject is kept, so code that treats this type as a DependencyObject still
    /// sees that relation at load time.
    /// </summary>
    public class ContentElement : System.Windows.DependencyObject
    {
    }

    public class ContentOperations
    {
    }

    /// <summary>
    /// Declared as a struct, because value types and reference types are encoded differently in
    /// signatures, and a field or parameter of this type fails to load if the kind differs.
    /// </summary>
    public struct Duration
    {
    }

    public class EventManager
    {
    }

    /// <summary>
    /// An enum keeps the underlying type named in the header, here int, so fields of this type keep
    /// a 4-byte layout.
    /// </summary>
    public enum FlowDirection : int
    {
    }

    public struct FontWeight
    {
    }

    public class FontWeights
    {
    }

    /// <summary>
    /// The single type parameter makes the metadata name FreezableCollection`1, so references with
    /// one type argument resolve to it.
    /// </summary>
    public abstract class FreezableCollection<T> : System.Windows.Media.Animation.Animatable
    {
    }

    /// <summary>
    /// An empty interface, so a type that lists it among its interfaces loads without any member to
    /// implement.
    /// </summary>
    public interface IInputElement
    {
    }

    /// <summary>
    /// Abstract with no members; it serves only as a base, here for HwndSource.
    /// </summary>
    public abstract class PresentationSource : System.Windows.Threading.DispatcherObject
    {
    }

    public class RoutedEvent
    {
    }

    public class RoutedEventArgs : System.EventArgs
    {
    }

    /// <summary>
    /// An abstract class with no members, so a reference to it resolves only as a type name and
    /// nothing on it can be called.
    /// </summary>
    public abstract class RoutedEventHandler
    {
    }

    public enum RoutingStrategy : int
    {
    }

    public enum SizeToContent : int
    {
    }

    public enum TextAlignment : int
    {
    }

    public enum TextWrapping : int
    {
    }

    /// <summary>
    /// Derives from PropertyMetadata, so the chain of metadata types stays intact.
    /// </summary>
    public class UIPropertyMetadata : System.Windows.PropertyMetadata
    {
    }

    /// <summary>
    /// Unlike the int enums around it, the underlying type is byte, which sets the size of every
    /// field of this type.
    /// </summary>
    public enum Visibility : byte
    {
    }

}

namespace System.Windows.Input
{
    /// <summary>
    /// Derives from RoutedEventArgs above, which in turn derives from System.EventArgs, so each
    /// event-args chain here ends at a type from the base class library.
    /// </summary>
    public class CanExecuteRoutedEventArgs : System.Windows.RoutedEventArgs
    {
    }

    public abstract class CanExecuteRoutedEventHandler
    {
    }

    public class CommandBinding
    {
    }

    public class CommandBindingCollection
    {
    }

    public class Cursor
    {
    }

    public class Cursors
    {
    }

    public class ExecutedRoutedEventArgs : System.Windows.RoutedEventArgs
    {
    }

    public abstract class ExecutedRoutedEventHandler
    {
    }

    public class Keyboard
    {
    }

    public class KeyboardFocusChangedEventArgs : System.Windows.RoutedEventArgs
    {
    }

    public abstract class KeyboardFocusChangedEventHandler
    {
    }

    public class KeyEventArgs : System.Windows.RoutedEventArgs
    {
    }

    public abstract class KeyEventHandler
    {
    }

    public class Mouse
    {
    }

    /// <summary>
    /// Two levels deep: MouseEventArgs and then RoutedEventArgs. C# lets a base be declared later
    /// in the same namespace.
    /// </summary>
    public class MouseButtonEventArgs : System.Windows.Input.MouseEventArgs
    {
    }

    public abstract class MouseButtonEventHandler
    {
    }

    public enum MouseButtonState : int
    {
    }

    public class MouseEventArgs : System.Windows.RoutedEventArgs
    {
    }

    public abstract class MouseEventHandler
    {
    }

    public class RoutedCommand
    {
    }

    /// <summary>
    /// Derives from RoutedCommand, so a RoutedUICommand value can still be passed where a
    /// RoutedCommand is expected.
    /// </summary>
    public class RoutedUICommand : System.Windows.Input.RoutedCommand
    {
    }

    public class TextCompositionEventArgs : System.Windows.RoutedEventArgs
    {
    }

    public abstract class TextCompositionEventHandler
    {
    }

}

namespace System.Windows.Interop
{
    /// <summary>
    /// Its base PresentationSource is declared above in System.Windows, which in turn derives from
    /// DispatcherObject.
    /// </summary>
    public abstract class HwndSource : System.Windows.PresentationSource
    {
    }

    public class Imaging
    {
    }

}

namespace System.Windows.Markup
{
    public interface IAddChild
    {
    }

    public class XmlLanguage
    {
    }

}

namespace System.Windows.Media
{
    /// <summary>
    /// Brush reaches Freezable through Animatable, and TileBrush and VisualBrush further down build
    /// on it.
    /// </summary>
    public abstract class Brush : System.Windows.Media.Animation.Animatable
    {
    }

    /// <summary>
    /// Derives from System.ComponentModel.TypeConverter, a base class library type, so it inherits
    /// that class's real members even though it declares none.
    /// </summary>
    public class BrushConverter : System.ComponentModel.TypeConverter
    {
    }

    public enum BrushMappingMode : int
    {
    }

    public class Colors
    {
    }

    public abstract class CombinedGeometry : System.Windows.Media.Geometry
    {
    }

    public abstract class DashStyle : System.Windows.Media.Animation.Animatable
    {
    }

    public class DashStyles
    {
    }

    public abstract class DoubleCollection : System.Windows.Freezable
    {
    }

    public abstract class DrawingContext : System.Windows.Threading.DispatcherObject
    {
    }

    public class DrawingVisual : System.Windows.Media.Visual
    {
    }

    public abstract class EllipseGeometry : System.Windows.Media.Geometry
    {
    }

    public class FontFamily
    {
    }

    public class FormattedText
    {
    }

    public abstract class Geometry : System.Windows.Media.Animation.Animatable
    {
    }

    public enum GeometryCombineMode : int
    {
    }

    public abstract class ImageMetadata : System.Windows.Freezable
    {
    }

    public abstract class ImageSource : System.Windows.Media.Animation.Animatable
    {
    }

    /// <summary>
    /// A struct like Duration, so value-type signatures that use it keep matching.
    /// </summary>
    public struct PixelFormat
    {
    }

    public class PixelFormats
    {
    }

    public abstract class RotateTransform : System.Windows.Media.Transform
    {
    }

    public abstract class ScaleTransform : System.Windows.Media.Transform
    {
    }

    public abstract class StreamGeometry : System.Windows.Media.Geometry
    {
    }

    public abstract class StreamGeometryContext : System.Windows.Threading.DispatcherObject
    {
    }

    public enum Stretch : int
    {
    }

    public enum SweepDirection : int
    {
    }

    public abstract class TileBrush : System.Windows.Media.Brush
    {
    }

    public abstract class Transform : System.Windows.Media.Animation.Animatable
    {
    }

    public abstract class TransformCollection : System.Windows.Media.Animation.Animatable
    {
    }

    public abstract class TransformGroup : System.Windows.Media.Transform
    {
    }

    public abstract class TranslateTransform : System.Windows.Media.Transform
    {
    }

    public class Visual : System.Windows.DependencyObject
    {
    }

    public abstract class VisualBrush : System.Windows.Media.TileBrush
    {
    }

    public class VisualTreeHelper
    {
    }

}

namespace System.Windows.Media.Animation
{
    /// <summary>
    /// Most abstract Media types reach Freezable through this class; changing its base would change
    /// every one of those chains.
    /// </summary>
    public abstract class Animatable : System.Windows.Freezable
    {
    }

    public abstract class AnimationTimeline : System.Windows.Media.Animation.Timeline
    {
    }

    public abstract class DiscreteObjectKeyFrame : System.Windows.Media.Animation.ObjectKeyFrame
    {
    }

    public abstract class DoubleAnimation : System.Windows.Media.Animation.AnimationTimeline
    {
    }

    public abstract class EasingFunctionBase : System.Windows.Freezable
    {
    }

    public enum EasingMode : int
    {
    }

    public enum FillBehavior : int
    {
    }

    public interface IEasingFunction
    {
    }

    public abstract class ObjectAnimationUsingKeyFrames : System.Windows.Media.Animation.AnimationTimeline
    {
    }

    public abstract class ObjectKeyFrame : System.Windows.Freezable
    {
    }

    public abstract class ObjectKeyFrameCollection : System.Windows.Freezable
    {
    }

    public abstract class PowerEase : System.Windows.Media.Animation.EasingFunctionBase
    {
    }

    public abstract class Timeline : System.Windows.Media.Animation.Animatable
    {
    }

}

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// Written on one line with no base, so it derives from object, unlike the bitmap types below.
    /// </summary>
    public class WriteableBitmap { }

    public enum BitmapCacheOption : int
    {
    }

    public enum BitmapCreateOptions : int
    {
    }

    public abstract class BitmapDecoder : System.Windows.Threading.DispatcherObject
    {
    }

    public abstract class BitmapMetadata : System.Windows.Media.ImageMetadata
    {
    }

    public class BitmapSizeOptions
    {
    }

    public abstract class BitmapSource : System.Windows.Media.ImageSource
    {
    }

    public abstract class GifBitmapDecoder : System.Windows.Media.Imaging.BitmapDecoder
    {
    }

    public abstract class RenderTargetBitmap : System.Windows.Media.Imaging.BitmapSource
    {
    }

}


// Names the joined WPF modules (162, 264, 281, ...) added; same form as above.
namespace System.Windows.Input
{
    /// <summary>
    /// The base for KeyboardEventArgs in this group; it derives from RoutedEventArgs in
    /// System.Windows.
    /// </summary>
    public class InputEventArgs : System.Windows.RoutedEventArgs
    {
    }

    public abstract class KeyboardDevice
    {
    }

    public class KeyboardEventArgs : System.Windows.Input.InputEventArgs
    {
    }

    /// <summary>
    /// An int enum, like MouseButtonState above.
    /// </summary>
    public enum MouseButton : int
    {
    }

    public abstract class MouseDevice
    {
    }

    public class MouseWheelEventArgs : System.Windows.Input.MouseEventArgs
    {
    }

    public abstract class MouseWheelEventHandler
    {
    }

}

namespace System.Windows.Media
{
    /// <summary>
    /// An int enum, added on its own to System.Windows.Media.
    /// </summary>
    public enum TextFormattingMode : int
    {
    }

}
