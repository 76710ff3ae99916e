// Stand-in for Cal2.Metro.Controls.Flyout (a MahApps.Metro-style slide-out panel): a headered
// content control that is shown while IsOpen is true and hidden otherwise.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Cal2.Metro.Controls
{
    /// <summary>
    /// A panel laid over its container while open.
    /// </summary>
    public class Flyout : HeaderedContentControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(Flyout),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        static Flyout()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Flyout), new FrameworkPropertyMetadata(typeof(Flyout)));
            VisibilityProperty.OverrideMetadata(typeof(Flyout), new FrameworkPropertyMetadata(Visibility.Collapsed));
        }

        /// <summary>
        /// Raised each time IsOpen changes, opening or closing.
        /// </summary>
        public event EventHandler IsOpenChanged;

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var flyout = (Flyout)d;
            flyout.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            EventHandler handler = flyout.IsOpenChanged;
            if (handler != null)
            {
                handler(flyout, EventArgs.Empty);
            }
        }
    }
}
