/*
 * Stands in for the camera by replaying a folder of dial gauge samples, each a PNG with an XML
 * file of the same name whose real value is reported as the reading. InitialCameras loads the
 * samples once per process and creates a timer, so it must run before StartRecognizer enables that
 * timer. Each tick takes the next sample, parses its value and publishes the image as BMP bytes.
 * The overridden members work on this class's own count, image bytes, reading and start flag,
 * while members that are not overridden still use the base class's state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using System.Windows.Forms;


namespace Cal2.Device.AutoCameraFirstBase
{
    public class AutoCameraFirstBaseSimulation : AutoCameraFirstBase
    {
        /// <summary>
        /// Read only when InitialCameras creates the timer; later changes do not reach an existing
        /// timer.
        /// </summary>
        public TimeSpan ImageReceivedInterval { get; set; } = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Relative to the current directory; resolved when the samples are first loaded.
        /// </summary>
        public string SampleImagesFolder { get; set; } = @".\ConST700A";

        /// <summary>
        /// With no synchronizing object, System.Timers.Timer raises Elapsed on a thread-pool
        /// thread, so the reading and image fields are written from that thread.
        /// </summary>
        System.Timers.Timer _ImageReceivedTimer;

        int _Count = 1;
        public override int Count
        {
            get { return _Count; }
        }

        /// <summary>
        /// Static, so the samples load once and are shared by all instances, using the folder of
        /// the first instance to initialise.
        /// </summary>
        private static DialPressureGaugeImageFactory _SampleImages;

        #region override methods
        public override int InitialCameras()
        {
            if (_SampleImages == null)
            {
                string path = Path.GetFullPath(SampleImagesFolder);
                _SampleImages = new DialPressureGaugeImageFactory();
                _SampleImages.Initialize(path);
            }

            _ImageReceivedTimer = new System.Timers.Timer();
            _ImageReceivedTimer.Elapsed += OnImageDataReceived;
            _ImageReceivedTimer.Interval = ImageReceivedInterval.TotalMilliseconds;
            _ImageReceivedTimer.AutoReset = true;

            _Count = 1;
            return _Count;
        }

        private byte[] _ShowingMapData;
        public override byte[] ShowingMapData
        {
            get { return _ShowingMapData; }
        }

        bool _IsStartReading = false;
        public override bool IsStartReading
        {
            get { return _IsStartReading; }
        }


        List<double> _Values = new List<double>();
        double _MeterValue = 0;
        /// <summary>
        /// A tick without a sample, or with a value that does not parse in invariant culture,
        /// leaves the previous reading and image in place. Thousands separators are accepted, so
        /// "1,234.5" reads as 1234.5.
        /// </summary>
        private void OnImageDataReceived(object sender, System.Timers.ElapsedEventArgs e)
        {

            var result = _SampleImages.GetNextOne();
            if (result == null)
            {
                return;
            }


            double doubleValue;
            if (!double.TryParse(result.MetaData.Real_Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out doubleValue))
            {
                return;
            }

            _MeterValue = doubleValue;
            _ShowingMapData = BitmapToBytes(result.Image);
        }

        /// <summary>
        /// Needs InitialCameras to have created the timer.
        /// </summary>
        public override void StartRecognizer()
        {
            _IsStartReading = true;
            _ImageReceivedTimer.Enabled = true;
            return;
        }

        public override void StopRecognizer()
        {
            _ImageReceivedTimer.Enabled = false;
            _IsStartReading = false;
        }

        /// <summary>
        /// Latest sample value, with no averaging.
        /// </summary>
        public override double ReadValue()
        {

            return _MeterValue;
        }

        public override void SetCameraExposure(bool isUp)
        {

        }
        #endregion

        #region 图片管理
        /// <summary>
        /// One sample, keyed by its file name without extension, joining its image and metadata
        /// files.
        /// </summary>
        private class DialPressureGaugeImageValueInfo
        {
            public string FileName;

            public string ImageFileName;
            public Bitmap Image;

            public string MetaDataFileName;
            public DialPressureGaugeImageMetaData MetaData;
        }

        /// <summary>
        /// XmlSerializer maps each public field to an element of the same name under a Dataset
        /// root, and every value is kept as text.
        /// </summary>
        [XmlRoot("Dataset")]
        public struct DialPressureGaugeImageMetaData
        {
            public string Hash;
            public string Extension;
            public string Class;
            public string Range_Low;
            public string Range_High;
            public string Division;
            public string Real_Value;
            public string Accuracy;
            public string ScaleOcclude;
            public string PointerOcclude;
            public string IncompleteDial;
            public string TiltedDial;
            public string WrongDialDirection;
            public string ImgPhantom;
            public string UserName;
        }

        private class DialPressureGaugeImageFactory
        {
            private List<DialPressureGaugeImageValueInfo> _Infos;
            private List<DialPressureGaugeImageValueInfo>.Enumerator _InfoEnumerator;

            private const string IMAGE_EXTENSION = ".png";
            private const string IMAGE_META_DATA_EXTENSION = ".xml";


            /// <summary>
            /// Pairs files by name without extension and compares extensions case-insensitively;
            /// other files add only empty entries, which are filtered out. A folder that does not
            /// exist loads nothing.
            /// </summary>
            public void Initialize(string sourceImageFolder)
            {
                if (!Directory.Exists(sourceImageFolder))
                {
                    return;
                }


                var dict = new Dictionary<string, DialPressureGaugeImageValueInfo>();
                var xmlSerializer = new XmlSerializer(typeof(DialPressureGaugeImageMetaData));
                foreach (var imageFile in Directory.GetFiles(sourceImageFolder))
                {


                    var fileName = Path.GetFileNameWithoutExtension(imageFile);
                    var lowerCaseExt = Path.GetExtension(imageFile).ToLower();


                    DialPressureGaugeImageValueInfo info;
                    if (!dict.TryGetValue(fileName, out info))
                    {
                        info = new DialPressureGaugeImageValueInfo();
                        dict.Add(fileName, info);
                    }

                    switch (lowerCaseExt)
                    {
                        case IMAGE_EXTENSION:
                            info.FileName = fileName;
                            info.ImageFileName = imageFile;
                            // The bitmap is copied from one built on a stream that is closed straight
                            // after, so later use of the image does not depend on that stream.
                            using (var fsImage = new FileStream(imageFile, FileMode.Open, FileAccess.Read))
                            using (var loadedImage = new Bitmap(fsImage))
                            {
                                info.Image = new Bitmap(loadedImage);
                            }
                            break;
                        case IMAGE_META_DATA_EXTENSION:
                            info.FileName = fileName;
                            info.MetaDataFileName = imageFile;
                            using (var fsImage = new FileStream(imageFile, FileMode.Open, FileAccess.Read))
                            {
                                info.MetaData = (DialPressureGaugeImageMetaData)(xmlSerializer.Deserialize(fsImage));
                            }
                            break;
                    }
                }

                _Infos = new List<DialPressureGaugeImageValueInfo>();
                foreach (var info in dict.Values)
                {
                    // A sample without XML still holds default metadata with a null Hash, so this
                    // check drops it.
                    if (info != null && info.Image != null && info.MetaData.Hash != null)
                    {
                        _Infos.Add(info);
                    }
                }
                _InfoEnumerator = _Infos.GetEnumerator();
            }

            /// <summary>
            /// Returns the current element before advancing, so the first call, and the first call
            /// after each wrap, returns null. With samples A and B the calls give null, A, B, null,
            /// A, and so on.
            /// </summary>
            public DialPressureGaugeImageValueInfo GetNextOne()
            {
                var info = _InfoEnumerator.Current;
                if (!_InfoEnumerator.MoveNext())
                {
                    _InfoEnumerator = _Infos.GetEnumerator();
                }
                return info;
            }


        }
        #endregion
    }
}
