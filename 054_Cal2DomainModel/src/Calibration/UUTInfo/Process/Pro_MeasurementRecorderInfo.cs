/*
 * Models two process-instrument variants on top of the temperature gauge base. The first is a
 * measurement recorder whose indication and record tolerances come from accuracy, span, resolution
 * or a fixed value. The second is a moving-coil indicator that only adds a sub-type selection.
 * Both move data the same way: Initialization fills defaults, ParseUUT copies present values after
 * the base has read its own, and ConvertToUUT writes them back after the base has written its
 * fields. The recorder's tolerance getters cache their results in private fields that the
 * hysteresis and repeatability getters read, computing them first only while still NaN.
 */
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.TestConfiguration;
using System.Linq;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    [Serializable]
    public class Pro_MeasurementRecorderInfo : Pro_TemperatureGaugeInfoBase
    {
        /// <summary>
        /// NaN means not yet computed. GetReadingErrorTolerance and GetSetPointErrorTolerance store
        /// into it, and the hysteresis and repeatability getters read it. Property changes do not
        /// reset it, so after changing accuracy or range the reading tolerance must be recomputed
        /// for those getters to follow.
        /// </summary>
        private double _readingErrorTolerance = double.NaN;
        /// <summary>
        /// Record-side counterpart with the same NaN-means-uncomputed rule. It is filled only by
        /// GetRecordErrorTolerance and read only by GetRecordHysteresisErrorTolerance.
        /// </summary>
        private double _recordReadingErrorTolerance = double.NaN;

        public Pro_MeasurementRecorderInfo(UUT uut)
            : base(uut)
        {
           
        }
        public Pro_MeasurementRecorderInfo()
            : base()
        {
        }

        private ProcessRecordDataType _SelectedRecordDataType = ProcessRecordDataType.SimulatedRecord;
        /// <summary>
        /// The setter notifies only this property; IsSimulateRecord,
        /// IsRecordCalUsingElectricalValue and RecordDataUnit depend on it and are announced by
        /// RefreshUI.
        /// </summary>
        public ProcessRecordDataType SelectedRecordDataType
        {
            get { return _SelectedRecordDataType; }
            set { SetPropertyValue(ref _SelectedRecordDataType, value, () => SelectedRecordDataType); }
        }

        private Pro_BaseErrorCalType _BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;
        /// <summary>
        /// 引用误差计算选项
        /// </summary>
        public Pro_BaseErrorCalType BaseErrorCalType
        {
            get { return _BaseErrorCalType; }
            set { SetPropertyValue(ref _BaseErrorCalType, value, () => BaseErrorCalType); }
        }

        /// <summary>
        /// Used as the tolerance itself when BaseErrorCalType is CalWithFixedValue; it defaults to
        /// 0, and ConvertToUUT skips it when NaN.
        /// </summary>
        private double _FixedErrorValue;
        public double FixedErrorValue
        {
            get { return _FixedErrorValue; }
            set { SetPropertyValue(ref _FixedErrorValue, value, () => FixedErrorValue); }
        }

        public bool IsSimulateIndicator
        {
            get
            {
                // True only for sub-type ID 40005020. Initialization selects 40005010, so a
                // freshly initialized recorder is not a simulated indicator.
                return SubUUTType != null && SubUUTType.UUTTypeID == 40005020;
            }
        }

        public bool IsSimulateRecord
        {
            get
            {
                return SelectedRecordDataType == ProcessRecordDataType.SimulatedRecord;
            }
        }

        private ProcessScaleType _ScaleType = ProcessScaleType.LinearScale;
        /// <summary>
        /// The setter notifies only this property, although both electrical flags and both unit
        /// strings depend on it; RefreshUI announces those.
        /// </summary>
        public ProcessScaleType ScaleType
        {
            get { return _ScaleType; }
            set { SetPropertyValue(ref _ScaleType, value, () => ScaleType); }
        }
        
        public bool IsCalUsingElectricalValue
        {
            get
            {
                // Same condition as the conversion flag in GetReadingErrorTolerance, so the
                // displayed unit matches the unit of the computed tolerance.
                return IsSimulateIndicator && ScaleType == ProcessScaleType.NonlinearScale;
            }
        }

        public string IndicationDataUnit
        {
            get
            {
                // When calibrating electrically this gives mV or Ω from the input signal type;
                // otherwise it gives the temperature unit's text.
                return IsCalUsingElectricalValue ? InputSignalElectricUnit : InputSignalUnit.ToString();
            }
        }

        public bool IsRecordCalUsingElectricalValue
        {
            get
            {
                // Same condition as the conversion flag in GetRecordErrorTolerance.
                return IsSimulateRecord && ScaleType == ProcessScaleType.NonlinearScale;
            }
        }

        public string RecordDataUnit
        {
            get
            {
                return IsRecordCalUsingElectricalValue ? InputSignalElectricUnit : InputSignalUnit.ToString();
            }
        }

        /// <summary>
        /// These defaults give 0.5 % of a 0–100 °C span with resolution 1, so
        /// GetReadingErrorTolerance returns 0.5 under CalWithAccurate.
        /// </summary>
        public override void Initialization()
        {
            base.Initialization();
            FullScaleAccuracy = 0.5;
            Resolution = 1;
            InputSignalLRV = 0;
            InputSignalURV = 100;
            InputSignalUnit = TemperatureUnit.C;
            UUTType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_MEASUREMENTRECORDER);
            // FirstOrDefault leaves SubUUTType null when the list lacks that ID;
            // IsSimulateIndicator then stays false.
            SubUUTType = UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == 40005010);
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);

            // The NaN and null checks keep current values when the record lacks a field, so
            // defaults from Initialization survive parsing.
            if (!double.IsNaN(uut.FixedErrorValue))
            {
                FixedErrorValue = uut.FixedErrorValue;
            }           
            
            if (uut.RecordDataType != null)
            {
                SelectedRecordDataType = uut.RecordDataType;
            }

            if (uut.SelectedBaseErrorCalType != null)
            {
                BaseErrorCalType = uut.SelectedBaseErrorCalType;
            }
                     
            if (uut.ScaleType != null)
            {
                ScaleType = uut.ScaleType;
            }
            // Needed because the setters above notify only their own properties, not the flags and
            // units derived from them.
            RefreshUI();
        }

        public override UUT  ConvertToUUT()
        {
            // The base writes the shared input-signal and accuracy fields into UUT first; these
            // lines then add the recorder-only fields to the same object.
            base.ConvertToUUT();
            if (!double.IsNaN(FixedErrorValue))
            {
                UUT.FixedErrorValue = FixedErrorValue;
            }
            
            if (SelectedRecordDataType != null)
            {
                UUT.RecordDataType = SelectedRecordDataType;
            }

            if (BaseErrorCalType != null)
            {
                UUT.SelectedBaseErrorCalType = BaseErrorCalType;
            }
           
            if (ScaleType != null)
            {
                UUT.ScaleType = ScaleType;
            }            

            return UUT;
        }

        public double GetReadingErrorTolerance()
        {
            double z = double.NaN;
            // b selects electrical conversion. Spans then become |E(URV) − E(LRV)| from
            // TemperatureToEMF, which returns NaN when no input signal type is set.
            bool b = ScaleType == ProcessScaleType.NonlinearScale && IsSimulateIndicator;
            // For example, accuracy 0.5 over 0–100 gives 0.5 under CalWithAccurate;
            // CalWithAccurateAndResolution with resolution 1 gives 0.5 + 1 = 1.5.
            if (BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate)
            {
                z = FullScaleAccuracy * Math.Abs(InputSignalURV - InputSignalLRV) * 0.01;
                if (b)
                    z = FullScaleAccuracy * Math.Abs(TemperatureToEMF(InputSignalURV) - TemperatureToEMF(InputSignalLRV)) * 0.01;
            }
            else if (BaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
            {
                // Under conversion, a fixed temperature width becomes an electrical width measured
                // from zero, |E(fixed) − E(0)|; resolution is converted the same way below.
                z = FixedErrorValue;
                if (b)
                    z = Math.Abs(TemperatureToEMF(FixedErrorValue)-TemperatureToEMF(0));
            }
            else if (BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                z = FullScaleAccuracy * Math.Abs(InputSignalURV - InputSignalLRV) / 100 + Resolution;
                if (b)
                    z = FullScaleAccuracy * Math.Abs(TemperatureToEMF(InputSignalURV) - TemperatureToEMF(InputSignalLRV)) * 0.01 +
                        Math.Abs(TemperatureToEMF(Resolution) - TemperatureToEMF(0));
            }
            // Any other BaseErrorCalType leaves z NaN, which is cached too, so the dependent
            // getters recompute on their next call.
            _readingErrorTolerance = z;            
            return z;
        }

        /// <summary>
        /// Analog records use 1 % of span when accuracy is below 1, else 1.5 %; e.g. 0 to 100 with
        /// 0.5 gives 1.0. Those branches convert only for simulated records on a nonlinear scale.
        /// </summary>
        public double GetRecordErrorTolerance()
        {
            double z = double.NaN;
            bool b = ScaleType == ProcessScaleType.NonlinearScale && IsSimulateRecord;
            if (BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate)
            {                
                // Numeric records use the stated accuracy and are never converted to electrical
                // units; for example, 0.5 over 0–100 gives 0.5.
                if (SelectedRecordDataType == ProcessRecordDataType.NumericRecord)
                {
                    z = Math.Abs(FullScaleAccuracy * Math.Abs(InputSignalURV - InputSignalLRV) * 0.01);
                }
                else
                {
                    if (FullScaleAccuracy < 1.0)
                    {
                        z = Math.Abs(1 * Math.Abs(InputSignalURV - InputSignalLRV) * 0.01);
                        if (b)
                            z = 1 * Math.Abs(TemperatureToEMF(InputSignalURV) - TemperatureToEMF(InputSignalLRV)) * 0.01;
                    }                       
                    else
                    {
                        z = Math.Abs(1.5 * Math.Abs(InputSignalURV - InputSignalLRV) * 0.01);
                        if (b)
                            z = 1.5 * Math.Abs(TemperatureToEMF(InputSignalURV) - TemperatureToEMF(InputSignalLRV)) * 0.01;
                    }                        
                }
            }
            else if (BaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
            {
                // The fixed-value and accuracy-plus-resolution rules match
                // GetReadingErrorTolerance, except that the conversion flag depends on the record
                // data type rather than the indicator sub-type.
                z = FixedErrorValue;
                if (b)
                    z = Math.Abs(TemperatureToEMF(FixedErrorValue) - TemperatureToEMF(0));
            }
            else if (BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                z = FullScaleAccuracy * Math.Abs(InputSignalURV - InputSignalLRV) * 0.01 + Resolution;
                if (b)
                    z = FullScaleAccuracy * Math.Abs(TemperatureToEMF(InputSignalURV) - TemperatureToEMF(InputSignalLRV)) * 0.01 +
                        Math.Abs(TemperatureToEMF(Resolution) - TemperatureToEMF(0));
            }
            _recordReadingErrorTolerance = z;
            return z;
        }

        public double GetHysteresisErrorTolerance()
        {
            double z = double.NaN;

            // The reading tolerance is computed only when nothing is cached. A value cached
            // earlier, including one stored by GetSetPointErrorTolerance, is reused as is.
            if (double.IsNaN(_readingErrorTolerance))
                GetReadingErrorTolerance();

            // A first calibration allows half the reading tolerance and other service conditions
            // allow 80 %; with a 0.5 tolerance that is 0.25 or 0.4. ServiceCondition must be
            // non-null here.
            if (ServiceCondition.ID == ServiceConditionType.FirstCalibration.ID)
            {
                z = _readingErrorTolerance * 0.5;
            }
            else
            {
                z = _readingErrorTolerance * 0.8;
            }
            return z;
        }

        public double GetRecordHysteresisErrorTolerance()
        {
            double z = double.NaN;

            if (double.IsNaN(_recordReadingErrorTolerance))
                GetRecordErrorTolerance();

            if (ServiceCondition.ID == ServiceConditionType.FirstCalibration.ID)
            {
                // Unlike the indicator rule, a first calibration keeps the full record tolerance.
                // The analog default of 1.0 gives 1.0 here and 0.8 otherwise.
                z = _recordReadingErrorTolerance;
            }
            else
            {
                z = _recordReadingErrorTolerance * 0.8;
            }
            return z;
        }

        public double GetRepeatabilityErrorTolerance(int digital)
        {
            double z = double.NaN;

            if (double.IsNaN(_readingErrorTolerance))
                GetReadingErrorTolerance();

            // One third of the cached reading tolerance; for example, 0.5 / 3 ≈ 0.167.
            z = _readingErrorTolerance / 3;

            return z;
        }

        /// <summary>
        /// 设定值误差总量
        /// </summary>
        public double GetSetPointErrorTolerance()
        {
            double z = double.NaN;

            // No electrical conversion happens in any branch, so the result stays in the
            // temperature unit; the three rules are otherwise the same as in
            // GetReadingErrorTolerance.
            if (BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurate)
            {
                z = Math.Abs(FullScaleAccuracy * Math.Abs(InputSignalURV - InputSignalLRV) * 0.01);
            }
            else if (BaseErrorCalType == Pro_BaseErrorCalType.CalWithFixedValue)
            {
                z = FixedErrorValue;
            }
            else if (BaseErrorCalType == Pro_BaseErrorCalType.CalWithAccurateAndResolution)
            {
                z = FullScaleAccuracy * Math.Abs(InputSignalURV - InputSignalLRV) / 100 + Resolution;
            }

            // Overwrites the cached reading tolerance with this temperature-unit value only when
            // the indicator is not calibrated in electrical units.
            if (!IsCalUsingElectricalValue)
                _readingErrorTolerance = z;

            return z;
        }

        /// <summary>
        /// Raises change notification for each derived flag and unit of this class. ParseUUT calls
        /// it, and other code that changes ScaleType or SelectedRecordDataType needs it too,
        /// because those setters notify only themselves.
        /// </summary>
        public void RefreshUI()
        {
            RaisePropertyChanged(() => IsCalUsingElectricalValue);
            RaisePropertyChanged(() => IsRecordCalUsingElectricalValue);
            RaisePropertyChanged(() => IndicationDataUnit);
            RaisePropertyChanged(() => RecordDataUnit);
            RaisePropertyChanged(() => IsSimulateRecord);
            RaisePropertyChanged(() => IsSimulateIndicator);
        }
    }

    [Serializable]
    public class Pro_MovingCoilIndicatorGaugeInfo : Pro_TemperatureGaugeInfoBase
    {
        public Pro_MovingCoilIndicatorGaugeInfo(UUT uut)
            : base(uut)
        {

        }
        public Pro_MovingCoilIndicatorGaugeInfo()
            : base()
        {
        }

        /// <summary>
        /// Mirrors UUT.UUTSubType. ConvertToUUT writes it after the base has written SubUUTType to
        /// the same field, so when both are set this value wins.
        /// </summary>
        private UUTType _IndicatorGaugeType;
        public UUTType IndicatorGaugeType
        {
            get { return _IndicatorGaugeType; }
            set { SetPropertyValue(ref _IndicatorGaugeType, value, () => IndicatorGaugeType); }
        }
    

        public override void Initialization()
        {
            base.Initialization();
            FullScaleAccuracy = 1;
            InputSignalLRV = 0;
            InputSignalURV = 100;
            InputSignalUnit = TemperatureUnit.C;
            // IndicatorGaugeType and SubUUTType both default to sub-type ID 40007010; the first is
            // looked up directly and the second from the type's own list.
            IndicatorGaugeType = UUTTypeHelper.GetUUTSubType(40007010);
            UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_MOVINGCOIL_INDIATOR);
            SubUUTType = UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == 40007010);
        }

        public override void ParseUUT(UUT uut)
        {
            // The base also copies uut.UUTSubType into SubUUTType, so both properties end up with
            // the same parsed value.
            base.ParseUUT(uut);
            if (uut.UUTSubType != null)
            {
                IndicatorGaugeType = uut.UUTSubType;
            }
        }

        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            if (IndicatorGaugeType != null)
            {
                UUT.UUTSubType = IndicatorGaugeType;
            }
            return UUT;
        }
    }
}
