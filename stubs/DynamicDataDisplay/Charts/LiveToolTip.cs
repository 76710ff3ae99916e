// Stand-in for DynamicDataDisplay's LiveToolTip and LiveToolTipService: a tooltip whose content
// may change while it is shown (a dragged point's value), opened while the mouse is over its owner
// or while the owner is being dragged.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    /// <summary>
    /// A tooltip box.
    /// </summary>
    public class LiveToolTip : ContentControl
    {
        public LiveToolTip()
        {
            Background = new SolidColorBrush(Color.FromRgb(0xFF, 0xFF, 0xE1));
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            Padding = new Thickness(4, 2, 4, 2);
            IsHitTestVisible = false;
        }
    }

    /// <summary>
    /// Attaches live tooltips to elements.
    /// </summary>
    public static class LiveToolTipService
    {
        public static readonly DependencyProperty ToolTipProperty =
            DependencyProperty.RegisterAttached("ToolTip", typeof(object), typeof(LiveToolTipService),
                new PropertyMetadata(null, OnToolTipChanged));

        private static readonly DependencyProperty PopupProperty =
            DependencyProperty.RegisterAttached("Popup", typeof(Popup), typeof(LiveToolTipService), new PropertyMetadata(null));

        public static object GetToolTip(DependencyObject element)
        {
            return element.GetValue(ToolTipProperty);
        }

        public static void SetToolTip(DependencyObject element, object value)
        {
            element.SetValue(ToolTipProperty, value);
        }

        private static void OnToolTipChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var owner = d as FrameworkElement;
            if (owner == null)
                return;
            var popup = (Popup)owner.GetValue(PopupProperty);
            if (popup == null)
            {
                popup = new Popup
                {
                    PlacementTarget = owner,
                    Placement = PlacementMode.Right,
                    AllowsTransparency = true,
                    IsHitTestVisible = false
                };
                owner.SetValue(PopupProperty, popup);
                owner.MouseEnter += (s, args) => popup.IsOpen = popup.Child != null;
                owner.MouseLeave += (s, args) => popup.IsOpen = popup.Child != null && owner.IsMouseCaptured;
                owner.LostMouseCapture += (s, args) => popup.IsOpen = popup.Child != null && owner.IsMouseOver;
            }
            var content = e.NewValue as UIElement;
            popup.Child = content ?? (e.NewValue != null ? new LiveToolTip { Content = e.NewValue } : null);
        }
    }
}
