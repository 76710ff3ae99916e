/*
 * Collects the round-trip cycle measurements of one pressure-switch set point and holds the
 * results derived from them. These results are the average switching values, set-point deviation
 * and its limits, repeatability errors, differential gap, and uncertainty objects. Cycle readings
 * live in SetPointDataList and are reached by position through GetSetPointData, the indexer and
 * the three CycleData shortcuts. Nothing in this class computes the results; each number and its
 * display string are assigned separately from outside. The three pass flags combine in IsPass, and
 * ClearTestData resets the differential-gap results together with those flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Cal2.Util;
using System.Xml.Serialization;
using Cal2.DomainModel.Utils.TestData;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.Uncertainty;
using System.Linq.Expressions;

namespace Cal2.DomainModel.Calibration.SetPointData
{
    /// <summary>
    /// 评测点结果
    /// </summary>
    [Serializable()]
    public class PressureSwitchSetPointFinalResult : SetPointDataBase
    {
        /// <summary>
        /// Holds one entry per measurement cycle, with index 0 as the first cycle. The constructor
        /// starts the list empty.
        /// </summary>
        private ObservableCollection<RoundTripPressureSwitchSetPointData> _SetPointDataList;
        
        private double _HighSwitchingAverageValue;
        private string _HighSwitchingAverageValueString;

        private double _LowSwitchingAverageValue;
        private string _LowSwitchingAverageValueString;

        private double _SetPointTolerance;
        /// <summary>
        /// NaN marks a result not yet calculated. Fields without an initializer, such as the
        /// averages, tolerance and repeatability errors, start at 0 instead.
        /// </summary>
        private double _SetPointDeviation = double.NaN;
        private string _SetPointDeviationString;
        private double _SetPointDeviationPercent = double.NaN;

        private double _SetPointDevistionMaxValue;
        private string _SetPointDevistionMaxValueString;
        /// <summary>
        /// Created on the first read of SetPointDevistionMaxValueSymbolHandler, not in the
        /// constructor.
        /// </summary>
        private NumericWithSymbolHandler _SetPointDevistionMaxValueSymbolHandler;

        private double _SetPointDeviationMaxPercent = double.NaN;

        private double _HighSwitchingRepeatabilityError;
        private string _HighSwitchingRepeatabilityErrorString;
        private double _HighSwitchingRepeatabilityErrorPercent;
        private double _LowSwitchingRepeatabilityError;
        private string _LowSwitchingRepeatabilityErrorString;
        private double _LowSwitchingRepeatabilityErrorPercent;

        /// <summary>
        /// All four differential-gap numbers start as NaN. ClearTestData returns them to NaN and
        /// empties their strings.
        /// </summary>
        private double _DifferentialGapMin = double.NaN;
        private string _DifferentialGapMinString;
        private double _DifferentialGapPercentMin = double.NaN;
        private string _DifferentialGapPercentMinStr;
        private double _DifferentialGapMax = double.NaN;
        private string _DifferentialGapMaxString;
        private double _DifferentialGapPercentMax = double.NaN;
        private string _DifferentialGapPercentMaxStr;

        private bool _IsSetPointDeviationPass;

        /// <summary>
        /// Neither this uncertainty nor its model ID is set or read by anything else in this class;
        /// both are filled from outside through their properties.
        /// </summary>
        private Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty _SetPointUncertainty;
        private string _SetPointUncertaintyModelID;
        private bool _IsRepeatabilityErrorPass;
        private bool _IsSwitchingErrorPass;
        //跳转阈不确定度
        private Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty _DifferentialGapUncertainty;
        private string _DifferentialGapUncertaintyModelID;

        /// <summary>
        /// Starts with an empty cycle list, so GetSetPointData and the CycleData shortcuts return
        /// null until cycles are added rather than meeting a null list.
        /// </summary>
        public PressureSwitchSetPointFinalResult()
        {
            SetPointDataList = new ObservableCollection<RoundTripPressureSwitchSetPointData>();
        }

        public ObservableCollection<RoundTripPressureSwitchSetPointData> SetPointDataList
        {
            get
            {
                return _SetPointDataList;
            }
            set
            {
                SetPropertyValue<ObservableCollection<RoundTripPressureSwitchSetPointData>>(ref _SetPointDataList, value, "SetPointDataList");
            }
        }

        /// <summary>
        /// Shortcut for cycle index 0; it returns null while the list is empty.
        /// </summary>
        public RoundTripPressureSwitchSetPointData CycleData1
        {
            get
            {
                return GetSetPointData(0);
            }
        }

        /// <summary>
        /// Shortcut for cycle index 1; it returns null while fewer than two cycles are stored.
        /// </summary>
        public RoundTripPressureSwitchSetPointData CycleData2
        {
            get
            {
                return GetSetPointData(1);
            }
        }

        /// <summary>
        /// Shortcut for cycle index 2; it returns null while fewer than three cycles are stored.
        /// </summary>
        public RoundTripPressureSwitchSetPointData CycleData3
        {
            get
            {
                return GetSetPointData(2);
            }
        }

        /// <summary>
        /// Same lookup as GetSetPointData, for callers that index the result object by cycle
        /// number.
        /// </summary>
        public RoundTripPressureSwitchSetPointData this[int cycleIndex]
        {
            get
            {
                return GetSetPointData(cycleIndex);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the list is null or the index is past its end.
        /// With two cycles stored, index 2 gives null and index 1 gives the second cycle.
        /// </summary>
        public RoundTripPressureSwitchSetPointData GetSetPointData(int cycleIndex)
        {
            if (SetPointDataList == null
                || cycleIndex >= SetPointDataList.Count)
                return null;

            return SetPointDataList[cycleIndex];
        }

        /// <summary>
        /// Assigned directly, without SetPropertyValue, and without touching
        /// HighSwitchingAverageValueString. The number and its string stay in step only if whoever
        /// assigns one also assigns the other.
        /// </summary>
        public double HighSwitchingAverageValue
        {
            get
            {
                return _HighSwitchingAverageValue;
            }
            set
            {
                _HighSwitchingAverageValue = value;
            }
        }

        public string HighSwitchingAverageValueString
        {
            get
            {
                return _HighSwitchingAverageValueString;
            }
            set
            {
                _HighSwitchingAverageValueString = value;
            }
        }

        /// <summary>
        /// Same as the high average: the number is stored as given and
        /// LowSwitchingAverageValueString is never derived from it.
        /// </summary>
        public double LowSwitchingAverageValue
        {
            get
            {
                return _LowSwitchingAverageValue;
            }
            set
            {
                _LowSwitchingAverageValue = value;
            }
        }

        public string LowSwitchingAverageValueString
        {
            get
            {
                return _LowSwitchingAverageValueString;
            }
            set
            {
                _LowSwitchingAverageValueString = value;
            }
        }

        /// <summary>
        /// Plain stored value. Nothing in this class compares it with the deviation or sets
        /// IsSetPointDeviationPass from it.
        /// </summary>
        public double SetPointTolerance
        {
            get
            {
                return _SetPointTolerance;
            }
            set
            {
                _SetPointTolerance = value;
            }
        }

        /// <summary>
        /// Starts as NaN, and ClearTestData leaves both it and SetPointDeviationString as they are.
        /// </summary>
        public double SetPointDeviation
        {
            get
            {
                return _SetPointDeviation;
            }
            set
            {
                _SetPointDeviation = value;
            }
        }

        public string SetPointDeviationString
        {
            get
            {
                return _SetPointDeviationString;
            }
            set
            {
                _SetPointDeviationString = value;
            }
        }

        public double SetPointDevistionMaxValue
        {
            get
            {
                return _SetPointDevistionMaxValue;
            }
            set
            {
                _SetPointDevistionMaxValue = value;
                // Every assignment also sets IsAvailable to false on the symbol handler. Because
                // this goes through the getter, the handler is created and bound first if needed.
                this.SetPointDevistionMaxValueSymbolHandler.IsAvailable = false;
            }
        }
        public string SetPointDevistionMaxValueString
        {
            get
            {
                return _SetPointDevistionMaxValueString;
            }
            set
            {
                _SetPointDevistionMaxValueString = value;
            }
        }

        /// <summary>
        /// The getter builds the handler lazily. Whenever the handler's Source is null, the getter
        /// binds it to this object and registers SetPointDevistionMaxValueString with it. A handler
        /// assigned through the setter without a Source is bound the same way on its next read.
        /// </summary>
        public NumericWithSymbolHandler SetPointDevistionMaxValueSymbolHandler
        {
            get
            {
                if (_SetPointDevistionMaxValueSymbolHandler == null)
                {
                    _SetPointDevistionMaxValueSymbolHandler = new NumericWithSymbolHandler();
                }
                if (_SetPointDevistionMaxValueSymbolHandler.Source == null)
                {
                    _SetPointDevistionMaxValueSymbolHandler.Source = this;
                    _SetPointDevistionMaxValueSymbolHandler.AddProperty(() => SetPointDevistionMaxValueString);
                }
                return _SetPointDevistionMaxValueSymbolHandler;
            }
            set
            {
                // Calls the SetPropertyValue overload that names the property by a lambda rather
                // than by a string.
                SetPropertyValue<NumericWithSymbolHandler>(ref _SetPointDevistionMaxValueSymbolHandler, value, () => SetPointDevistionMaxValueSymbolHandler);
            }
        }

        public double SetPointDeviationPercent
        {
            get
            {
                return _SetPointDeviationPercent;
            }
            set
            {
                _SetPointDeviationPercent = value;
            }
        }

        public double SetPointDeviationMaxPercent
        {
            get
            {
                return _SetPointDeviationMaxPercent;
            }
            set
            {
                _SetPointDeviationMaxPercent = value;
            }
        }

        /// <summary>
        /// Like the other results, the repeatability errors, their percents and their strings are
        /// stored independently, and ClearTestData does not reset them.
        /// </summary>
        public double HighSwitchingRepeatabilityError
        {
            get
            {
                return _HighSwitchingRepeatabilityError;
            }
            set
            {
                _HighSwitchingRepeatabilityError = value;
            }
        }

        public string HighSwitchingRepeatabilityErrorString
        {
            get
            {
                return _HighSwitchingRepeatabilityErrorString;
            }
            set
            {
                _HighSwitchingRepeatabilityErrorString = value;
            }
        }

        public double HighSwitchingRepeatabilityErrorPercent
        {
            get
            {
                return _HighSwitchingRepeatabilityErrorPercent;
            }
            set
            {
                _HighSwitchingRepeatabilityErrorPercent = value;
            }
        }
        
        public double LowSwitchingRepeatabilityError
        {
            get
            {
                return _LowSwitchingRepeatabilityError;
            }
            set
            {
                _LowSwitchingRepeatabilityError = value;
            }
        }
        
        public string LowSwitchingRepeatabilityErrorString
        {
            get
            {
                return _LowSwitchingRepeatabilityErrorString;
            }
            set
            {
                _LowSwitchingRepeatabilityErrorString = value;
            }
        }
        
        public double LowSwitchingRepeatabilityErrorPercent
        {
            get
            {
                return _LowSwitchingRepeatabilityErrorPercent;
            }
            set
            {
                _LowSwitchingRepeatabilityErrorPercent = value;
            }
        }

        /// <summary>
        /// Stays NaN until assigned and returns to NaN after ClearTestData.
        /// DifferentialGapMinString is assigned separately and emptied by the same reset.
        /// </summary>
        public double DifferentialGapMin
        {
            get
            {
                return _DifferentialGapMin;
            }
            set
            {
                _DifferentialGapMin = value;
            }
        }
        
        public string DifferentialGapMinString
        {
            get
            {
                return _DifferentialGapMinString;
            }
            set
            {
                _DifferentialGapMinString = value;
            }
        }
        
        public double DifferentialGapPercentMin
        {
            get
            {
                return _DifferentialGapPercentMin;
            }
            set
            {
                _DifferentialGapPercentMin = value;
            }
        }

        public string DifferentialGapPercentMinStr
        {
            get
            {
                return _DifferentialGapPercentMinStr;
            }
            set
            {
                _DifferentialGapPercentMinStr = value;
            }
        }

        public double DifferentialGapMax
        {
            get
            {
                return _DifferentialGapMax;
            }
            set
            {
                _DifferentialGapMax = value;
            }
        }
        
        public string DifferentialGapMaxString
        {
            get
            {
                return _DifferentialGapMaxString;
            }
            set
            {
                _DifferentialGapMaxString = value;
            }
        }

        public double DifferentialGapPercentMax
        {
            get
            {
                return _DifferentialGapPercentMax;
            }
            set
            {
                _DifferentialGapPercentMax = value;
            }
        }

        public string DifferentialGapPercentMaxStr
        {
            get
            {
                return _DifferentialGapPercentMaxStr;
            }
            set
            {
                _DifferentialGapPercentMaxStr = value;
            }
        }

        /// <summary>
        /// True only when all three flags are true. It has no setter and is recomputed from the
        /// flags on every read.
        /// </summary>
        public bool IsPass
        {
            get
            {
                if (IsSetPointDeviationPass
                    && IsRepeatabilityErrorPass
                    && IsSwitchingErrorPass)
                    return true;
                else
                    return false;

            }
        }

        /// <summary>
        /// One of the three flags IsPass requires. It is set through SetPropertyValue by name,
        /// unlike the numeric results above.
        /// </summary>
        public bool IsSetPointDeviationPass
        {
            get
            {
                return _IsSetPointDeviationPass;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsSetPointDeviationPass, value, "IsSetPointDeviationPass");
            }
        }
        
        /// <summary>
        /// Resets only the differential-gap values to NaN, their four strings to empty and all
        /// three pass flags to false. Cycle data, averages, deviation, tolerance and repeatability
        /// fields keep their values.
        /// </summary>
        public override void ClearTestData()
        {
            // Each chained assignment passes the assigned value leftward. DifferentialGapMin, then
            // DifferentialGapPercentMin, then tempValue all receive NaN before it is copied to the
            // Max pair.
            double tempValue = DifferentialGapPercentMin = DifferentialGapMin = double.NaN;
            DifferentialGapMax = DifferentialGapPercentMax = tempValue;
            // The same chaining empties the Min strings first and then copies the empty string to
            // both Max strings.
            string tempString = DifferentialGapPercentMinStr = DifferentialGapMinString = string.Empty;
            DifferentialGapMaxString = tempString;
            DifferentialGapPercentMaxStr = tempString;

            // Sets IsSetPointDeviationPass first and IsRepeatabilityErrorPass second, then
            // IsSwitchingErrorPass, so IsPass reads false after the reset whatever the flags held
            // before.
            bool tempPass = IsRepeatabilityErrorPass = IsSetPointDeviationPass = false;
            IsSwitchingErrorPass = tempPass;
        }

        #region 不确定度属性相关
        /// <summary>
        /// 设定点误差不确定度
        /// </summary>
        public Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty SetPointUncertainty
        {
            get
            {
                return _SetPointUncertainty;
            }
            set
            {
                SetPropertyValue(ref _SetPointUncertainty, value, () => SetPointUncertainty);
            }
        }
        /// <summary>
        /// 设定点误差不确定度公式
        /// </summary>
        public string SetPointUncertaintyModelID
        {
            get
            {
                return _SetPointUncertaintyModelID;
            }
            set
            {
                SetPropertyValue(ref _SetPointUncertaintyModelID, value, () => SetPointUncertaintyModelID);
            }
        }

        /// <summary>
        /// Second flag IsPass requires; ClearTestData resets it to false.
        /// </summary>
        public bool IsRepeatabilityErrorPass
        {
            get
            {
                return _IsRepeatabilityErrorPass;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsRepeatabilityErrorPass, value, "IsRepeatabilityErrorPass");
            }
        }

        /// <summary>
        /// Third flag IsPass requires; ClearTestData also resets it to false.
        /// </summary>
        public bool IsSwitchingErrorPass
        {
            get
            {
                return _IsSwitchingErrorPass;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsSwitchingErrorPass, value, "IsSwitchingErrorPass");
            }
        }

        /// <summary>
        /// 跳变阈不确定度
        /// </summary>
        public Cal2.DomainModel.Calibration.Uncertainty.SetPointUncertainty DifferentialGapUncertainty
        {
            get
            {
                return _DifferentialGapUncertainty;
            }
            set
            {
                // Set through the lambda overload of SetPropertyValue, like SetPointUncertainty;
                // nothing in this class assigns it.
                SetPropertyValue(ref _DifferentialGapUncertainty, value, () => DifferentialGapUncertainty);
            }
        }
        /// <summary>
        /// 跳变阈不确定度公式
        /// </summary>
        public string DifferentialGapUncertaintyModelID
        {
            get
            {
                return _DifferentialGapUncertaintyModelID;
            }
            set
            {
                SetPropertyValue(ref _DifferentialGapUncertaintyModelID, value, () => DifferentialGapUncertaintyModelID);
            }
        }
        #endregion
    }
}
