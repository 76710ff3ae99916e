/*
 * Holds the sampling settings for a multimeter reading: how many samples, the acquisition rate,
 * soft filtering, the DataCollectorFilteringMethod and a delay. A profile can be copied from
 * another one. It can also be turned into Base64 text through a binary serialization of the whole
 * object.
 */
namespace Cal2.MetrologyBase
{
    using System;
    using System.IO;
    using Cal2.Util;
    using Cal2.Windows.Mvvm;

    [Serializable]
    public class MultimeterDataCollectProfile : SimpleViewModel
    {
        private byte _DataCollectTimes = 3;
        private DataAcquisitionRate _Rate = DataAcquisitionRate.Unknown;
        private bool _EnableSoftFilter = false;
        private DataCollectorFilteringMethod _FilteringMethod = DataCollectorFilteringMethod.Median;
        private ushort _CollectDelayTime = 1;

        public byte DataCollectTimes
        {
            get { return _DataCollectTimes; }
            set { SetPropertyValue(ref _DataCollectTimes, value, () => DataCollectTimes); }
        }

        public DataAcquisitionRate Rate
        {
            get { return _Rate; }
            set
            {
                SetPropertyValue(ref _Rate, value, "Rate");
            }
        }

        public bool EnableSoftFilter
        {
            get { return _EnableSoftFilter; }
            set { SetPropertyValue(ref _EnableSoftFilter, value, () => EnableSoftFilter); }
        }

        public DataCollectorFilteringMethod FilteringMethod
        {
            get { return _FilteringMethod; }
            set { SetPropertyValue(ref _FilteringMethod, value, () => FilteringMethod); }
        }

        public ushort CollectDelayTime
        {
            get { return _CollectDelayTime; }
            set { SetPropertyValue(ref _CollectDelayTime, value, () => CollectDelayTime); }
        }

        public MultimeterDataCollectProfile()
        {
        }

        /// <summary>
        /// Copies four settings through the setters; Rate is not copied and stays at its
        /// initializer value, Unknown.
        /// </summary>
        public MultimeterDataCollectProfile(MultimeterDataCollectProfile profile)
        {
            this.CollectDelayTime = profile.CollectDelayTime;
            this.DataCollectTimes = profile.DataCollectTimes;
            this.EnableSoftFilter = profile.EnableSoftFilter;
            this.FilteringMethod = profile.FilteringMethod;
        }

        public string Serialize()
        {
            using (MemoryStream stream = SerializerFactory.BinarySerialize(this))
            {
                // Yields an empty string when the serializer returns null or no bytes.
                if (stream == null || stream.Length == 0)
                    return "";
                // GetBuffer returns the stream's whole internal buffer, which can be longer than
                // the data, so only Length bytes are encoded; 3 bytes become 4 Base64 characters.
                return Convert.ToBase64String(stream.GetBuffer(), 0, (int)stream.Length);
            }
        }
    }
}
