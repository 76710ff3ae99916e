// Stand-in for the ToastNotification library: a small notification window (header, text, image)
// shown in the lower right corner of the screen, closing itself after a time when asked to, with
// an optional "do not notify again" link.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotification.Base;
using ToastNotification.ViewModel;

namespace ToastNotification.ViewModel
{
    /// <summary>
    /// What a notification shows.
    /// </summary>
    public class NotifierViewModel
    {
        public NotifierViewModel()
        {
            Opacity = 1d;
        }

        public string Header { get; set; }

        /// <summary>
        /// The message text.
        /// </summary>
        public string Context { get; set; }

        public ImageSource ImageSource { get; set; }

        public double Opacity { get; set; }

        /// <summary>
        /// The text of the "do not notify again" link.
        /// </summary>
        public string NotNotifyContext { get; set; }
    }
}

namespace ToastNotification.Base
{
    /// <summary>
    /// How a notification is shown.
    /// </summary>
    public class ShowOptions
    {
        public ShowOptions()
        {
            Width = 320;
            Height = 120;
            AutoCloseShowTimeMS = 5000;
        }

        /// <summary>
        /// True: the window has Width and Height; false: it takes the size of its content.
        /// </summary>
        public bool IsFixedSizeOrContentToWH { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public bool IsAutoClose { get; set; }

        /// <summary>
        /// How long an auto-closing notification stays, in milliseconds.
        /// </summary>
        public int AutoCloseShowTimeMS { get; set; }

        /// <summary>
        /// Whether the "do not notify again" link is shown.
        /// </summary>
        public bool IsShowNotNotify { get; set; }
    }

    /// <summary>
    /// Shows notification windows.
    /// </summary>
    public static class Notifier
    {
        /// <summary>
        /// Shows the notification in the lower right corner of the work area.
        /// </summary>
        /// <param name="waitUntilClosed">True: returns only when the notification has closed.</param>
        public static void ShowView(View.NotifierView view, ShowOptions options, bool waitUntilClosed)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            options = options ?? new ShowOptions();
            view.Apply(options);
            if (options.IsAutoClose)
            {
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(Math.Max(0, options.AutoCloseShowTimeMS)) };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    view.Close();
                };
                view.Loaded += (s, e) => timer.Start();
                view.Closed += (s, e) => timer.Stop();
            }
            view.Loaded += (s, e) =>
            {
                Rect area = SystemParameters.WorkArea;
                view.Left = area.Right - view.ActualWidth - 8;
                view.Top = area.Bottom - view.ActualHeight - 8;
            };
            if (waitUntilClosed)
                view.ShowDialog();
            else
                view.Show();
        }
    }
}

namespace ToastNotification.View
{
    /// <summary>
    /// The notification window.
    /// </summary>
    public class NotifierView : Window
    {
        private readonly NotifierViewModel _viewModel;
        private readonly TextBlock _notNotify;

        public NotifierView(NotifierViewModel viewModel)
        {
            _viewModel = viewModel ?? new NotifierViewModel();
            DataContext = _viewModel;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            AllowsTransparency = true;
            Background = Brushes.White;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            Opacity = _viewModel.Opacity;

            var close = new Button { Content = "\u2715", Width = 22, Height = 22, BorderThickness = new Thickness(0), Background = Brushes.Transparent };
            close.Click += (s, e) => Close();
            var header = new DockPanel { Margin = new Thickness(8, 4, 4, 4) };
            DockPanel.SetDock(close, Dock.Right);
            header.Children.Add(close);
            header.Children.Add(new TextBlock { Text = _viewModel.Header, FontWeight = FontWeights.Bold, VerticalAlignment = VerticalAlignment.Center });

            var body = new DockPanel { Margin = new Thickness(8, 0, 8, 8) };
            if (_viewModel.ImageSource != null)
            {
                var image = new Image { Source = _viewModel.ImageSource, Width = 32, Height = 32, Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Top };
                DockPanel.SetDock(image, Dock.Left);
                body.Children.Add(image);
            }
            var link = new Hyperlink(new Run(_viewModel.NotNotifyContext ?? string.Empty));
            link.Click += (s, e) =>
            {
                Action handler = NotNotifyClick;
                if (handler != null)
                    handler();
                Close();
            };
            _notNotify = new TextBlock(link) { Visibility = Visibility.Collapsed, Margin = new Thickness(0, 6, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            DockPanel.SetDock(_notNotify, Dock.Bottom);
            body.Children.Add(_notNotify);
            body.Children.Add(new TextBlock { Text = _viewModel.Context, TextWrapping = TextWrapping.Wrap, MaxWidth = 400 });

            var root = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            root.Children.Add(header);
            root.Children.Add(body);
            Content = root;
        }

        /// <summary>
        /// Raised when the user chooses not to be notified again.
        /// </summary>
        public event Action NotNotifyClick;

        internal void Apply(ShowOptions options)
        {
            if (options.IsFixedSizeOrContentToWH)
            {
                SizeToContent = SizeToContent.Manual;
                Width = options.Width;
                Height = options.Height;
            }
            else
            {
                SizeToContent = SizeToContent.WidthAndHeight;
            }
            _notNotify.Visibility = options.IsShowNotNotify ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
