/*
 * Defines a serializable, change-notifying template for generating calibration points. It holds
 * the point list, the auto-division range entries, a pressure measurement range, a temperature
 * auto-division range with a text copy of it, and default counts of negative and ordinary set
 * points. The selection properties and ID are marked non-serialized, so they are dropped whenever
 * the object is serialized. Clone relies on this: it copies the object by a binary
 * serialize-then-deserialize round trip, so a clone comes back with no selection and an ID of 0.
 */
using System;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
namespace Cal2.DomainModel.Calibration.CalibrationPointProfile
{
    /// <summary>
    /// [CALB_PROFILE_BASE]
    /// 调校点模版
    /// </summary>
    [Serializable()]
    public class CalibrationPointProfileBase : Cal2.Windows.Mvvm.SimpleViewModel, ICloneable
    {

        //calibration point 
        private ObservableCollection<CalibrationPointInfo> _Points = new ObservableCollection<CalibrationPointInfo>();
        /// <summary>
        /// 调校点集合
        /// </summary>
        public ObservableCollection<CalibrationPointInfo> Points
        {
            get
            {
                return this._Points;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<CalibrationPointInfo>>(ref this._Points, value, "Points");
            }
        }

        [NonSerialized]
        private CalibrationPointInfo _SelectedPoint;
        /// <summary>
        /// 选中的调校点
        /// </summary>
        public CalibrationPointInfo SelectedPoint
        {
            get
            {
                return this._SelectedPoint;
            }
            set
            {
                this.SetPropertyValue<CalibrationPointInfo>(ref this._SelectedPoint, value, "SelectedPoint");
            }
        }

        /// <summary>
        /// Unlike Points, this has no initial collection and stays null until assigned.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<CalibrationPointInfo> _SelectedPoints;
        /// <summary>
        /// 选中的一组调校点
        /// </summary>
        /// <remarks>
        /// 一般用于生成新的调校点
        /// </remarks>
        public ObservableCollection<CalibrationPointInfo> SelectedPoints
        {
            get
            {
                return this._SelectedPoints;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<CalibrationPointInfo>>(ref this._SelectedPoints, value, "SelectedPoints");
            }
        }

       
        /// <summary>
        /// Starts as an empty collection and is serialized, so Clone carries it over.
        /// </summary>
        private ObservableCollection<AutoDividRangeInfo> _AutoDividRangeInfos = new ObservableCollection<AutoDividRangeInfo>();
        /// <summary>
        /// 自动分段信息列表
        /// </summary>
        public ObservableCollection<AutoDividRangeInfo> AutoDividRangeInfos
        {
            get
            {
                return this._AutoDividRangeInfos;
            }
            set
            {
                this.SetPropertyValue<ObservableCollection<AutoDividRangeInfo>>(ref this._AutoDividRangeInfos, value, "AutoDividRangeInfos");
            }
        }

        [NonSerialized]
        private AutoDividRangeInfo _SelectedInfo;

        public AutoDividRangeInfo SelectedInfo
        {
            get
            {
                return this._SelectedInfo;
            }
            set
            {
                this.SetPropertyValue<AutoDividRangeInfo>(ref this._SelectedInfo, value, "SelectedInfo");
            }
        }

        /// <summary>
        /// Both ends start as Pressure.Empty instead of null.
        /// </summary>
        private PressureRange _Range = new PressureRange(Pressure.Empty, Pressure.Empty);
        /// <summary>
        /// 测量范围
        /// </summary>
        public PressureRange Range
        {
            get
            {
                return this._Range;
            }
            set
            {
                this.SetPropertyValue<PressureRange>(ref this._Range, value, "Range");
            }
        }

        /// <summary>
        /// Null until set; the text copy below is then also null, not empty, until the setter first
        /// runs.
        /// </summary>
        private TemperatureRange _AutoDivideSetPointRange;
        /// <summary>
        /// 调校点自动分段范围
        /// </summary>
        public TemperatureRange AutoDivideSetPointRange
        {
            get
            {
                return _AutoDivideSetPointRange;
            }
            set
            {
                SetPropertyValue(ref _AutoDivideSetPointRange, value, () => AutoDivideSetPointRange);
                // Keeps the text copy in step with the range, using an empty string when the range
                // is null.
                AutoDivideSetPointRangeString = value != null ? value.ToString() : string.Empty;
            }
        }

        private string _AutoDivideSetPointRangeString;
        /// <summary>
        /// Holds the text form of AutoDivideSetPointRange. Setting it directly does not change the
        /// range.
        /// </summary>
        public string AutoDivideSetPointRangeString {
            get
            {
                return _AutoDivideSetPointRangeString;
            }
            set
            {
                SetPropertyValue(ref _AutoDivideSetPointRangeString, value, () => AutoDivideSetPointRangeString);
            }
        }

        /// <summary>
        /// Not serialized, so a clone or deserialized copy has ID 0.
        /// </summary>
        [NonSerialized]
        private long _ID;

        public long ID
        {
            get
            {
                return _ID;
            }
            set
            {
                SetPropertyValue(ref _ID, value, () => ID);
            }
        }


        /// <summary>
        /// Both set-point counts default to 3.
        /// </summary>
        private int _NegativeSetPointNumber = 3;

        public int NegativeSetPointNumber
        {
            get {
                return _NegativeSetPointNumber;
            }
            set {
                SetPropertyValue(ref _NegativeSetPointNumber, value, "NegativeSetPointNumber");
            }
        }

        private int _SetPointNumber = 3;

        public int SetPointNumber
        {
            get {
                return _SetPointNumber;
            }
            set {
                SetPropertyValue(ref _SetPointNumber, value, "SetPointNumber");
            }
        }
        #region IClone 成员

        /// <summary>
        /// Deep-copies by serializing this object to a binary stream and deserializing its buffer
        /// as CalibrationProfileBase. Returns null when serialization yields no stream or an empty
        /// one. Non-serialized fields come back with default values.
        /// </summary>
        public object Clone()
        {
            using (var stream = SerializerFactory.BinarySerialize(this))
            {
                if (stream == null || stream.Length <= 0)
                    return null;

                return SerializerFactory.BinaryDeserialize(typeof(CalibrationProfileBase), stream.GetBuffer());
            }
        }

        #endregion
     
    }
}
