/*
 * Holds tapper settings as a bindable profile: tap count, interval, reading delay, strength,
 * collect count, a venting flag and an image transfer mode. Setters go through SetPropertyValue.
 * Two deserialization hooks work as a pair. The first puts the initializer defaults back before
 * stored values arrive, and the second repairs zero, negative or null values after they have been
 * applied.
 */
namespace Cal2.MetrologyBase
{
    using Cal2.Windows.Mvvm;
    using System.Runtime.Serialization;

    [System.Serializable]
    public class IntegratedTapperProfile : SimpleViewModel
    {
        private int _TappingCount = 1;
        private int _TappingInterval = 500;
        private int _ReadingDelay = 1;
        private int _TappingStrength = 0;
        private int _CollectCount = 1;
        private bool? _VentEnabled = true;
        private ImageTransferMode _ImageTransferMode = ImageTransferMode.Default;

        public int TappingCount
        {
            get { return _TappingCount; }
            set
            {
                SetPropertyValue(ref _TappingCount, value, () => TappingCount);
            }
        }

        public int TappingInterval
        {
            get { return _TappingInterval; }
            set
            {
                SetPropertyValue(ref _TappingInterval, value, () => TappingInterval);
            }
        }

        public int ReadingDelay
        {
            get { return _ReadingDelay; }
            set
            {
                SetPropertyValue(ref _ReadingDelay, value, () => ReadingDelay);
            }
        }

        public int TappingStrength
        {
            get { return _TappingStrength; }
            set
            {
                SetPropertyValue(ref _TappingStrength, value, () => TappingStrength);
            }
        }

        public int CollectCount
        {
            get { return _CollectCount; }
            set
            {
                SetPropertyValue(ref _CollectCount, value, () => CollectCount);
            }
        }

        public bool? VentEnabled
        {
            // A read turns null into true by writing the field directly, without SetPropertyValue,
            // so a null passed to the setter reads back as true.
            get
            {
                if (!_VentEnabled.HasValue)
                {
                    _VentEnabled = true;
                }
                return _VentEnabled;
            }
            set
            {
                SetPropertyValue(ref _VentEnabled, value, () => VentEnabled);
            }
        }

        public ImageTransferMode ImageTransferMode
        {
            get { return _ImageTransferMode; }
            set
            {
                SetPropertyValue(ref _ImageTransferMode, value, "ImageTransferMode");
            }
        }

        /// <summary>
        /// Deserialization does not run field initializers, so these lines restore the same
        /// defaults. A field the stream leaves unset keeps its default instead of falling to 0,
        /// false or null.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            this._TappingCount = 1;
            this._TappingInterval = 500;
            this._ReadingDelay = 1;
            this._TappingStrength = 0;
            this._CollectCount = 1;
            this._VentEnabled = true;
            this._ImageTransferMode = ImageTransferMode.Default;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Only an exact zero is replaced: a stored TappingInterval of 0 becomes 500, while a
            // negative count, interval, delay or collect count is kept as is.
            if (_TappingCount == 0)
            {
                _TappingCount = 1;
            }

            if (_TappingInterval == 0)
            {
                _TappingInterval = 500;
            }

            if (_ReadingDelay == 0)
            {
                _ReadingDelay = 1;
            }

            // Strength is the one value clamped from below: -3 becomes 0, and 0 itself is
            // accepted.
            if (_TappingStrength < 0)
            {
                _TappingStrength = 0;
            }

            if (_CollectCount == 0)
            {
                _CollectCount = 1;
            }

            if (!_VentEnabled.HasValue)
            {
                _VentEnabled = true;
            }

            if (_ImageTransferMode == ImageTransferMode.Default)
            {
                _ImageTransferMode = ImageTransferMode.Default;
            }
        }
    }
}
