// Stand-in for Cal2.Metro.Controls.TransitioningContentControl: a content control that fades
// each new content in.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Cal2.Metro.Controls
{
    /// <summary>
    /// A content control that animates the change of its content.
    /// </summary>
    public class TransitioningContentControl : ContentControl
    {
        private static readonly Duration TransitionDuration = new Duration(TimeSpan.FromMilliseconds(400));

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (newContent != null)
            {
                BeginAnimation(OpacityProperty, new DoubleAnimation(0d, 1d, TransitionDuration));
            }
        }
    }
}
