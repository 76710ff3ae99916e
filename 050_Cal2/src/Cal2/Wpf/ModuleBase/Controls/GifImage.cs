using System;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Cal2.Wpf.ModuleBase
{
    /// <summary>
    /// Shows an animated GIF file: the first frame at once, the others in turn while animating.
    /// </summary>
    public class GifImage : Image
    {
        /// <summary>
        /// Frame time used when the file gives none, in milliseconds.
        /// </summary>
        private const int DefaultFrameDelay = 100;

        private readonly BitmapFrame[] _Frames;
        private readonly DispatcherTimer _Timer;
        private int _FrameIndex;

        public GifImage(string gifFilePath)
        {
            var decoder = new GifBitmapDecoder(new Uri(gifFilePath, UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            _Frames = new BitmapFrame[decoder.Frames.Count];
            decoder.Frames.CopyTo(_Frames, 0);
            Source = _Frames.Length > 0 ? _Frames[0] : null;

            _Timer = new DispatcherTimer(DispatcherPriority.Render);
            _Timer.Interval = TimeSpan.FromMilliseconds(GetFrameDelay(_Frames.Length > 0 ? _Frames[0] : null));
            _Timer.Tick += OnTimerTick;
        }

        /// <summary>
        /// Starts cycling the frames from the one shown now; a single-frame file stays still.
        /// </summary>
        public void StartAnimate()
        {
            if (_Frames.Length > 1)
                _Timer.Start();
        }

        /// <summary>
        /// Stops on the frame shown now.
        /// </summary>
        public void StopAnimate()
        {
            _Timer.Stop();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            _FrameIndex = (_FrameIndex + 1) % _Frames.Length;
            Source = _Frames[_FrameIndex];
        }

        /// <summary>
        /// The GIF graphic control extension gives the delay in hundredths of a second.
        /// </summary>
        private static int GetFrameDelay(BitmapFrame frame)
        {
            try
            {
                var metadata = frame == null ? null : frame.Metadata as BitmapMetadata;
                if (metadata != null && metadata.ContainsQuery("/grctlext/Delay"))
                {
                    int delay = Convert.ToInt32(metadata.GetQuery("/grctlext/Delay")) * 10;
                    if (delay > 0)
                        return delay;
                }
            }
            catch (NotSupportedException)
            {
            }
            return DefaultFrameDelay;
        }
    }
}
