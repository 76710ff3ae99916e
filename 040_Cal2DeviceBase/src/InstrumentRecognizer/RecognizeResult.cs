/*
 * Collects one recognition reply: a response flag, raw image bytes, the reading as a number and as
 * text, device information, the detected device region, recognized areas, scale arcs and a
 * timestamp. Until these are filled, Value and RawValue are NaN and StrValue is empty. Reference
 * members are null, HasResponse is false and TimeStamp holds DateTime's default.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Base.AutoCamera;

namespace Cal2.Device.Base.InstrumentRecognizer
{
    public class RecognizeResult
    {
        private bool _HasResponse;

        private byte[] _ImageData;


        /// <summary>
        /// NaN means no reading; check it with double.IsNaN, because NaN never equals itself, not
        /// even double.NaN.
        /// </summary>
        private double _Value = double.NaN;

        private string _StrValue = string.Empty;

        private double _RawValue = double.NaN;

        private AutoReaderDutInfo _DutInfo;

        /// <summary>
        /// Public as a field and also exposed through DUTRegion, so a write through either one
        /// changes the same value.
        /// </summary>
        public RecognizeDUTRegion _DUTRegion;

        private List<RecognizeAreaInfo> _Areas;

        private List<RecognizeScalArc> _ScalArcs;

        private DateTime _Timestamp;

        #region Properties

        public bool HasResponse
        {
            get { return _HasResponse; }
            set { _HasResponse = value; }
        }

        public byte[] ImageData
        {
            get { return _ImageData; }
            set { _ImageData = value; }
        }

        public double Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public string StrValue
        {
            get { return _StrValue; }
            set { _StrValue = value; }
        }

        /// <summary>
        /// 读基识别到的原始示值
        /// </summary>
        public double RawValue
        {
            get { return _RawValue; }
            set { _RawValue = value; }
        }



        public AutoReaderDutInfo DutInfo
        {
            get { return _DutInfo; }
            set { _DutInfo = value; }
        }

        public RecognizeDUTRegion DUTRegion
        {
            get { return _DUTRegion; }
            set { _DUTRegion = value; }
        }

        public List<RecognizeAreaInfo> Areas
        {
            get { return _Areas; }
            set { _Areas = value; }
        }

        public List<RecognizeScalArc> ScalArcs
        {
            get { return _ScalArcs; }
            set { _ScalArcs = value; }
        }

        public DateTime TimeStamp
        {
            get { return _Timestamp; }
            set { _Timestamp = value; }
        }

        #endregion 
    }
}
