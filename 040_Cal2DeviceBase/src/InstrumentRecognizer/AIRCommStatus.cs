/*
 * Bindable snapshot of the recognizer link: whether it is open, whether it answered, the image
 * quality and the image elapsed time. Each setter writes through the SimpleViewModel base's
 * SetPropertyValue.
 */
using Cal2.Windows.Mvvm;

namespace Cal2.Device.Base.InstrumentRecognizer
{
    public class AIRCommStatus : SimpleViewModel
    {
        private bool _IsOpen;

        private bool _HasResponse;

        private int _ImageQuality;

        private long _ImageElapsedTime;

        public bool IsOpen
        {
            get { return _IsOpen; }
            set { SetPropertyValue(ref _IsOpen, value, () => IsOpen); }
        }

        public bool HasResponse
        {
            get { return _HasResponse; }
            set { SetPropertyValue(ref _HasResponse, value, () => HasResponse); }
        }

        public int ImageQuality
        {
            get { return _ImageQuality; }
            set { SetPropertyValue(ref _ImageQuality, value, () => ImageQuality); }
        }

        public long ImageElapsedTime
        {
            get { return _ImageElapsedTime; }
            set { SetPropertyValue(ref _ImageElapsedTime, value, () => ImageElapsedTime); }
        }

        /// <summary>
        /// Sets three of the four values through their setters; ImageQuality stays at 0 until it is
        /// assigned.
        /// </summary>
        public AIRCommStatus(bool isOpen, bool hasResponse, long imageElapsedTime)
        {
            IsOpen = isOpen;
            HasResponse = hasResponse;
            ImageElapsedTime = imageElapsedTime;
        }
    }
}
