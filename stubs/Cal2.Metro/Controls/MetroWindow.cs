// Stand-in for Cal2.Metro.Controls.MetroWindow (a MahApps.Metro-style window): a Window whose
// own title bar (Themes/Generic.xaml) shows the title, an extra buttons region and the
// minimise/maximise/close buttons, and which the user drags by that title bar.
using System.Windows;
using System.Windows.Input;

namespace Cal2.Metro.Controls
{
    /// <summary>
    /// A window with a flat title bar drawn by its template.
    /// </summary>
    [TemplatePart(Name = PART_TitleBar, Type = typeof(UIElement))]
    public class MetroWindow : Window
    {
        private const string PART_TitleBar = "PART_TitleBar";

        private UIElement _titleBar;

        public static readonly DependencyProperty ShowTitleBarProperty =
            DependencyProperty.Register("ShowTitleBar", typeof(bool), typeof(MetroWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowIconOnTitleBarProperty =
            DependencyProperty.Register("ShowIconOnTitleBar", typeof(bool), typeof(MetroWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowMinButtonProperty =
            DependencyProperty.Register("ShowMinButton", typeof(bool), typeof(MetroWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowMaxRestoreButtonProperty =
            DependencyProperty.Register("ShowMaxRestoreButton", typeof(bool), typeof(MetroWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty IsWindowDraggableProperty =
            DependencyProperty.Register("IsWindowDraggable", typeof(bool), typeof(MetroWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty TitlebarHeightProperty =
            DependencyProperty.Register("TitlebarHeight", typeof(int), typeof(MetroWindow), new PropertyMetadata(30));

        public static readonly DependencyProperty ButtonsRegionProperty =
            DependencyProperty.Register("ButtonsRegion", typeof(object), typeof(MetroWindow), new PropertyMetadata(null));

        static MetroWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MetroWindow), new FrameworkPropertyMetadata(typeof(MetroWindow)));
        }

        public MetroWindow()
        {
            CommandBindings.Add(new CommandBinding(SystemCommands.MinimizeWindowCommand, (s, e) => SystemCommands.MinimizeWindow(this)));
            CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand, (s, e) =>
            {
                if (WindowState == WindowState.Maximized)
                    SystemCommands.RestoreWindow(this);
                else
                    SystemCommands.MaximizeWindow(this);
            }));
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (s, e) => SystemCommands.CloseWindow(this)));
        }

        public bool ShowTitleBar
        {
            get { return (bool)GetValue(ShowTitleBarProperty); }
            set { SetValue(ShowTitleBarProperty, value); }
        }

        public bool ShowIconOnTitleBar
        {
            get { return (bool)GetValue(ShowIconOnTitleBarProperty); }
            set { SetValue(ShowIconOnTitleBarProperty, value); }
        }

        public bool ShowMinButton
        {
            get { return (bool)GetValue(ShowMinButtonProperty); }
            set { SetValue(ShowMinButtonProperty, value); }
        }

        public bool ShowMaxRestoreButton
        {
            get { return (bool)GetValue(ShowMaxRestoreButtonProperty); }
            set { SetValue(ShowMaxRestoreButtonProperty, value); }
        }

        /// <summary>
        /// Whether a left-button press on the title bar starts moving the window.
        /// </summary>
        public bool IsWindowDraggable
        {
            get { return (bool)GetValue(IsWindowDraggableProperty); }
            set { SetValue(IsWindowDraggableProperty, value); }
        }

        public int TitlebarHeight
        {
            get { return (int)GetValue(TitlebarHeightProperty); }
            set { SetValue(TitlebarHeightProperty, value); }
        }

        /// <summary>
        /// Content shown at the right of the title bar, before the window buttons.
        /// </summary>
        public object ButtonsRegion
        {
            get { return GetValue(ButtonsRegionProperty); }
            set { SetValue(ButtonsRegionProperty, value); }
        }

        /// <summary>
        /// Brings the window to the front; a window that keeps a focus element overrides this to
        /// put the keyboard focus there.
        /// </summary>
        public virtual void SetWindowFocus()
        {
            Activate();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_titleBar != null)
                _titleBar.MouseLeftButtonDown -= TitleBar_MouseLeftButtonDown;
            _titleBar = GetTemplateChild(PART_TitleBar) as UIElement;
            if (_titleBar != null)
                _titleBar.MouseLeftButtonDown += TitleBar_MouseLeftButtonDown;
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsWindowDraggable || e.ButtonState != MouseButtonState.Pressed)
                return;
            e.Handled = true;
            if (e.ClickCount == 2)
            {
                if (ShowMaxRestoreButton && ResizeMode != ResizeMode.NoResize)
                    WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
                return;
            }
            DragMove();
        }
    }
}
