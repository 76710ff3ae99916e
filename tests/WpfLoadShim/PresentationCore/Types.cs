// Load-only shim of PresentationCore for the tests under Mono (see the project file): bare base
// types and field types of the library's WPF classes, so that examining the library's types works.
namespace System.Windows
{
    public class UIElement : DependencyObject { }
    public class RoutedEvent { }
    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public enum FlowDirection { LeftToRight, RightToLeft }
    public enum Visibility { Visible, Hidden, Collapsed }
}

namespace System.Windows.Input
{
    public class CommandBinding { }
}

namespace System.Windows.Media
{
    public class TransformGroup { }
    public class Brush : Animation.Animatable { }
    public class Pen : Animation.Animatable { }
    public class ImageSource : Animation.Animatable { }
    public class ScaleTransform : Animation.Animatable { }
    public class RotateTransform : Animation.Animatable { }
    public class TranslateTransform : Animation.Animatable { }
    public class Typeface { }
}

namespace System.Windows.Media.Animation
{
    public class Animatable : DependencyObject { }
    public class ObjectAnimationUsingKeyFrames : Animatable { }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapFrame : ImageSource { }
    public class BitmapImage : ImageSource { }
    public class BitmapSource : ImageSource { }
}
