/*
 * Shows live video from an IVideoCapture in a WPF control. Setting VideoCapture moves the NewFrame
 * subscription from the old source to the new one. Each frame is cloned and decoded into a frozen
 * BitmapImage on the thread that raised the event, then handed to the UI thread, which stores it
 * in VideoPreviewFrame and the private VideoPreviewSource. The frame's cancellation token is
 * checked before that work and again on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using System.Timers;
using System.IO;
using System.Windows.Media;

namespace Cal2.Device.Interfaces.MultiMedia.Controls
{
    /// <summary>
    /// UcVideoCapturePlayer.xaml 的交互逻辑
    /// </summary>
    public partial class UcVideoCapturePlayer : UserControl
    {
        /// <summary>
        /// Changing this value runs VideoCapturePropertyChanged, which rewires the frame handler.
        /// </summary>
        public static readonly DependencyProperty VideoCaptureProperty =
            DependencyProperty.Register("VideoCapture", typeof(IVideoCapture), typeof(UcVideoCapturePlayer), new PropertyMetadata(null, VideoCapturePropertyChanged));

        public static readonly DependencyProperty VideoPreviewFrameProperty =
            DependencyProperty.Register("VideoPreviewFrame", typeof(FrameInfo), typeof(UcVideoCapturePlayer), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to 1 ms, and changes are pushed to the update timer only once that timer
        /// exists.
        /// </summary>
        public static readonly DependencyProperty VideoUpdateIntervalProperty =
            DependencyProperty.Register("VideoUpdateInterval", typeof(TimeSpan), typeof(UcVideoCapturePlayer), new PropertyMetadata(TimeSpan.FromMilliseconds(1), VideoUpdateIntervalPropertyChanged));

        private static readonly DependencyProperty VideoPreviewSourceProperty =
            DependencyProperty.Register("VideoPreviewSource", typeof(ImageSource), typeof(UcVideoCapturePlayer), new PropertyMetadata(null));

        private Timer _VideoUpdateTimer;
        private bool _ShouldUpdateVideo = true;

        /// <summary>
        /// The longest wait for the UI thread to run the frame update before Dispatcher.Invoke
        /// gives up.
        /// </summary>
        private TimeSpan _HandleNewFrameTimeout = TimeSpan.FromMilliseconds(1000); 

        public UcVideoCapturePlayer()
        {
            InitializeComponent();

            // Makes bindings inside the root grid resolve against this control's own properties,
            // including the private preview source.
            grdRoot.DataContext = this;
        }

        #region Dependency Properties

        public IVideoCapture VideoCapture
        {
            get { return (IVideoCapture)GetValue(VideoCaptureProperty); }
            set { SetValue(VideoCaptureProperty, value); }
        }

        public static void VideoCapturePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcVideoCapturePlayer sender = d as UcVideoCapturePlayer;

            IVideoCapture newVideoCapture = null;
            if (e.NewValue is IVideoCapture)
            {
                newVideoCapture = e.NewValue as IVideoCapture;
            }
            IVideoCapture oldVideoCapture = e.OldValue as IVideoCapture;

            if (oldVideoCapture != null)
            {
                oldVideoCapture.NewFrame -= sender.Video_NewFrame;
            }
            if (newVideoCapture != null)
            {
                // Removing before adding keeps one subscription even if this control was already
                // attached to the same source.
                newVideoCapture.NewFrame -= sender.Video_NewFrame;
                newVideoCapture.NewFrame += sender.Video_NewFrame;
            }
        }

        public FrameInfo VideoPreviewFrame
        {
            get { return (FrameInfo)GetValue(VideoPreviewFrameProperty); }
            set { SetValue(VideoPreviewFrameProperty, value); }
        }

        public TimeSpan VideoUpdateInterval
        {
            get { return (TimeSpan)GetValue(VideoUpdateIntervalProperty); }
            set { SetValue(VideoUpdateIntervalProperty, value); }
        }

        public static void VideoUpdateIntervalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UcVideoCapturePlayer sender = d as UcVideoCapturePlayer;
            // MinValue marks a value that is not a TimeSpan, so the timer is left unchanged; a 40
            // ms value sets Interval to 40.
            TimeSpan interval = TimeSpan.MinValue;

            if (e.NewValue is TimeSpan)
            {
                interval = (TimeSpan)e.NewValue;
            }

            if (interval != TimeSpan.MinValue && sender != null && sender._VideoUpdateTimer != null)
            {
                sender._VideoUpdateTimer.Interval = interval.TotalMilliseconds;
            }
        }

        private ImageSource VideoPreviewSource
        {
            get { return (ImageSource)GetValue(VideoPreviewSourceProperty); }
            set { SetValue(VideoPreviewSourceProperty, value); }
        }

        #endregion



        #region Private Methods

        private void Initialize()
        {
            _VideoUpdateTimer = new Timer();
            // Each tick sets the update flag again, and AutoReset keeps the ticks repeating.
            _VideoUpdateTimer.Elapsed += (s, e) => _ShouldUpdateVideo = true;
            _VideoUpdateTimer.Interval = this.VideoUpdateInterval.TotalMilliseconds;
            _VideoUpdateTimer.AutoReset = true;
        }

        private void Video_NewFrame(object sender, CaptureFrameEventArgs eventArgs)
        {
            if (eventArgs.Token.IsCancellationRequested)
            {
                return;
            }

            // Copies the frame so the stored preview does not share data with a frame the source
            // may reuse.
            var frame = (FrameInfo)eventArgs.Frame.Clone();
            // Decodes before the UI call, keeping the image work off the dispatcher thread.
            var bitmapImage = Bytes2BitmapImage(frame.ImageData);
            this.Dispatcher.Invoke(new Action(() =>
            {
                // Checked again because cancellation may arrive while the call waits for the
                // dispatcher.
                if (eventArgs.Token.IsCancellationRequested)
                {
                    return;
                }

                VideoPreviewFrame = frame;
                VideoPreviewSource = bitmapImage;
            }), _HandleNewFrameTimeout);
        }

        /// <summary>
        /// Bitmaps to bitmap source.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>BitmapSource.</returns>
        private static BitmapImage Bytes2BitmapImage(byte[] data)
        {
            // With no data there is nothing to decode, so the preview gets a null source.
            if (data == null) return null;

            BitmapImage img = new BitmapImage();
            img.BeginInit();
            // OnLoad reads the whole stream during EndInit, so the image does not need the stream
            // after that.
            img.CacheOption = BitmapCacheOption.OnLoad;
            img.StreamSource = new MemoryStream(data);
            img.EndInit();
            // Freezing makes the image read-only, so it can be built on one thread and used on the
            // UI thread.
            img.Freeze();

            return img;
        }

        #endregion
    }
}
