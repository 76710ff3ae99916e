/*
 * Models a unit under test whose temperature field, and optionally humidity, is calibrated. It
 * holds the measuring ranges, data digit counts, accuracy type, a fixed tolerance, and managers
 * for the temperature and humidity tolerances. ParseUUT fills these from a UUT record and
 * ConvertToUUT writes them back, reusing generic slots on the record. Temperature goes in the
 * input signal range, humidity in the second input range, and the digit counts in the two
 * resolutions. NaN marks an unset humidity bound or fixed tolerance and is stored as null. The
 * tolerance getters return null when data is missing, and they are virtual so subclasses can
 * compute a band instead.
 */
using System;
using System.Text;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.SpaceTemperatureField;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class SpaceTemperatureFieldUUTInfo : UUTBaseInfo
    {
        /// <summary>
        /// Shows the sub-type's name, or "---" when no sub-type is set.
        /// </summary>
        public virtual string Graduation
        {
            get
            {
                if (SubUUTType != null)
                {
                    return SubUUTType.Name;
                }
                else
                {
                    return "---";
                }
            }
        }

        /// <summary>
        /// Starts empty; while it stays empty, ConvertToUUT writes no range, humidity bounds or
        /// tolerance managers.
        /// </summary>
        private TemperatureRange _TemperatureMeasureRange = TemperatureRange.Empty;
        public TemperatureRange TemperatureMeasureRange
        {
            get
            {
                return _TemperatureMeasureRange;
            }
            set
            {
                this.SetPropertyValue(ref _TemperatureMeasureRange, value, "TemperatureMeasureRange");
            }
        }

        /// <summary>
        /// Empty unless both bounds are set. For example, lower 20 and upper 80 give "(20~80%RH)",
        /// which UUTRangeStr appends after the temperature range.
        /// </summary>
        public string HumidityRangeString
        {
            get
            {
                string strTmp = "";
                if (!double.IsNaN(HumidityRangeUpper) && (!double.IsNaN(HumidityRangeLower)))
                    strTmp = string.Format("({0}~{1}%RH)", HumidityRangeLower.ToString(), HumidityRangeUpper.ToString());
                return strTmp;
            }
        }
                
        /// <summary>
        /// NaN means unset; ConvertToUUT stores NaN as null, and ParseUUT only replaces it when the
        /// record has both bounds.
        /// </summary>
        private double _HumidityRangeUpper = double.NaN;
        public double HumidityRangeUpper
        {
            get { return _HumidityRangeUpper; }
            set { this.SetPropertyValue(ref _HumidityRangeUpper, value, "HumidityRangeUpper"); }
        }

        private double _HumidityRangeLower = double.NaN;
        public double HumidityRangeLower
        {
            get { return _HumidityRangeLower; }
            set { this.SetPropertyValue(ref _HumidityRangeLower, value, "HumidityRangeLower"); }
        }

        /// <summary>
        /// Kept in the record's UUTResolution slot and cast back to int on parse, so any fractional
        /// part on the record is dropped.
        /// </summary>
        private int _TemperatureDataDigits;
        public int TemperatureDataDigits
        {
            get { return _TemperatureDataDigits; }
            set { this.SetPropertyValue(ref _TemperatureDataDigits, value, "TemperatureDataDigits"); }
        }

        /// <summary>
        /// Kept in the record's UUTResolution2 slot, with the same int truncation on parse as the
        /// temperature digits.
        /// </summary>
        private int _HumidityDataDigits;
        public int HumidityDataDigits
        {
            get { return _HumidityDataDigits; }
            set { this.SetPropertyValue(ref _HumidityDataDigits, value, "HumidityDataDigits"); }
        }

        /// <summary>
        /// Both constructors load defaults, but ParseUUT replaces them with the record's managers,
        /// which may be null.
        /// </summary>
        private TemperatureToleranceManager _TemperatureTolerances;
        public TemperatureToleranceManager TemperatureTolerances
        {
            get { return _TemperatureTolerances; }
            set { this.SetPropertyValue(ref _TemperatureTolerances, value, "TemperatureTolerances"); }
        }

        private HumidityToleranceManager _HumidityTolerances;
        public HumidityToleranceManager HumidityTolerances
        {
            get { return _HumidityTolerances; }
            set { this.SetPropertyValue(ref _HumidityTolerances, value, "HumidityTolerances"); }
        }
        
        private TemperatureAccuracyType _AccuracyType;
        public TemperatureAccuracyType AccuracyType
        {
            get { return _AccuracyType; }
            set { this.SetPropertyValue(ref _AccuracyType, value, "AccuracyType"); }
        }

        /// <summary>
        /// Written to ToleranceFullSpan, with NaN stored as null. The furnace subclass uses it as a
        /// symmetric ± band when the accuracy type is a fixed value.
        /// </summary>
        private double _FixedToleranceValue;
        public double FixedToleranceValue
        {
            get { return _FixedToleranceValue; }
            set { this.SetPropertyValue(ref _FixedToleranceValue, value, "FixedToleranceValue"); }
        }

        public SpaceTemperatureFieldUUTInfo()
            : base()
        {
            TemperatureTolerances = TemperatureToleranceManager.GetDefaultTemperatureTolerances();
            HumidityTolerances = HumidityToleranceManager.GetDefaultHumidityTolerances();
        }

        /// <summary>
        /// The defaults are assigned after base(uut) has run, so they replace any tolerance
        /// managers set during base construction.
        /// </summary>
        public SpaceTemperatureFieldUUTInfo(UUT uut)
            : base(uut)
        {
            TemperatureTolerances = TemperatureToleranceManager.GetDefaultTemperatureTolerances();
            HumidityTolerances = HumidityToleranceManager.GetDefaultHumidityTolerances();
        }

        public override string UUTRangeStr
        {
            get
            {
                // Example: a temperature range followed by ",(20~80%RH)" when humidity bounds
                // exist, otherwise the temperature range alone.
                if (!string.IsNullOrEmpty(HumidityRangeString))
                    return string.Format("{0},{1}", TemperatureMeasureRange.ToString(), HumidityRangeString);
                else
                    return TemperatureMeasureRange.ToString();
            }
        }

        /// <summary>
        /// 将模型对象转换为UUT对象，以便保存到数据库
        /// </summary>
        public override UUT ConvertToUUT()
        {
            UUT _uut = base.ConvertToUUT();
            _uut.UUTSubType = SubUUTType;
            _uut.UUTResolution = TemperatureDataDigits;
            _uut.UUTResolution2 = HumidityDataDigits;

            _uut.SelectedTemperatureAccuracyType = AccuracyType;
            // A NaN fixed tolerance is stored as null rather than as a number.
            _uut.ToleranceFullSpan = double.IsNaN(FixedToleranceValue) ? null : FixedToleranceValue;

            // The temperature range, the humidity bounds and both tolerance managers are written
            // only when a non-empty temperature range exists. Otherwise those record fields stay
            // as the base conversion left them.
            if (TemperatureMeasureRange != null && !TemperatureMeasureRange.IsEmpty())
            {
                _uut.InputSignalTypeID = 0;
                _uut.InputSignalLRV = TemperatureMeasureRange.Lower.Value;
                _uut.InputSignalURV = TemperatureMeasureRange.Upper.Value;
                _uut.TemperatureUnitObject = TemperatureMeasureRange.Unit;
                _uut.InputSignalString = TemperatureMeasureRange.ToString();

                // Each humidity bound is mapped on its own, so a NaN bound is stored as null while
                // the other may still be a number.
                _uut.InputSignalLRV2 = double.IsNaN(HumidityRangeLower) ? null : HumidityRangeLower;
                _uut.InputSignalURV2 = double.IsNaN(HumidityRangeUpper) ? null : HumidityRangeUpper;

                _uut.TemperatureTolerances = TemperatureTolerances;
                _uut.HumidityTolerances = HumidityTolerances;
            }

            return _uut;
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);

            this.SubUUTType = uut.UUTSubType;

            // The fixed tolerance is only replaced when the record has one; otherwise the current
            // value stays.
            this.AccuracyType = uut.SelectedTemperatureAccuracyType;
            if (uut.ToleranceFullSpan.HasValue)
                this.FixedToleranceValue = uut.ToleranceFullSpan.Value;

            // The range is rebuilt only when both bounds and a non-empty unit exist; otherwise the
            // current range is kept.
            if (uut.InputSignalLRV.HasValue && uut.InputSignalURV.HasValue && !uut.TemperatureUnitObject.IsEmpty())
                TemperatureMeasureRange = new TemperatureRange(uut.InputSignalLRV.Value, uut.InputSignalURV.Value,
                    uut.TemperatureUnitObject);
            // Both humidity bounds must be present; a record with only one leaves both unchanged.
            if (uut.InputSignalLRV2.HasValue && uut.InputSignalURV2.HasValue)
            {
                HumidityRangeLower = uut.InputSignalLRV2.Value;
                HumidityRangeUpper = uut.InputSignalURV2.Value;
            }

            if (uut.UUTResolution.HasValue)
                this.TemperatureDataDigits = (int)uut.UUTResolution.Value;

            if (uut.UUTResolution2.HasValue)
                this.HumidityDataDigits = (int)uut.UUTResolution2.Value;
            
            // Assigned whether or not the record has them, so a record without managers leaves
            // these null and the getters below return null.
            this.TemperatureTolerances = uut.TemperatureTolerances;
            this.HumidityTolerances = uut.HumidityTolerances;
        }

        public override string GetUUTToolTip()
        {
            // Three localized "label:value" lines separated by CRLF: graduation, factory number
            // and name. A missing sub-type shows an empty graduation.
            return string.Format("{0}:{1}\r\n{2}:{3}\r\n{4}:{5}",
                 Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_GRADUATION"), 
                 this.SubUUTType != null ? this.SubUUTType.Name : "",
                 Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"), FactoryNo,
                 Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"), UUTName);
        }

        /// <summary>
        /// 获取温度示值误差公差范围
        /// </summary>
        /// <returns></returns>
        public virtual TemperatureRange GetTemperatureTolerance()
        {
            // Returns null, not an empty range, when the manager or its entry is missing, so
            // callers must check for null.
            if (TemperatureTolerances == null || TemperatureTolerances.TemperatureTolerance == null)
                return null;
            return TemperatureTolerances.TemperatureTolerance;
        }

        /// <summary>
        /// 获取温度波动度公差范围
        /// </summary>
        /// <returns></returns>
        public virtual TemperatureRange GetTemperatureToleranceOfStability()
        {
            // Null when the manager or its stability entry is missing.
            if (TemperatureTolerances == null || TemperatureTolerances.TemperatureToleranceOfStability == null)
                return null;
            return TemperatureTolerances.TemperatureToleranceOfStability;
        }

        /// <summary>
        /// 获取温度偏差公差范围
        /// </summary>
        /// <returns></returns>
        public virtual TemperatureRange GetTemperatureToleranceOfUniformity()
        {
            // Null when the manager or its uniformity entry is missing; the furnace subclass
            // replaces this with a computed band.
            if (TemperatureTolerances == null || TemperatureTolerances.TemperatureToleranceOfUniformity == null)
                return null;
            return TemperatureTolerances.TemperatureToleranceOfUniformity;
        }

        /// <summary>
        /// 获取湿度示值误差公差范围
        /// </summary>
        /// <returns></returns>
        public virtual HumidityRange GetHumidityTolerance()
        {
            // Null when the humidity manager or its entry is missing.
            if (HumidityTolerances == null || HumidityTolerances.HumidityTolerance == null)
                return null;
            return HumidityTolerances.HumidityTolerance;
        }

        /// <summary>
        /// 获取湿度偏差公差范围
        /// </summary>
        /// <returns></returns>
        public virtual HumidityRange GetHumidityToleranceOfUniformity()
        {
            // Null when the humidity manager or its uniformity entry is missing.
            if (HumidityTolerances == null || HumidityTolerances.HumidityToleranceOfUniformity == null)
                return null;
            return HumidityTolerances.HumidityToleranceOfUniformity;
        }

        /// <summary>
        /// 获取湿度波动度公差范围
        /// </summary>
        /// <returns></returns>
        public virtual HumidityRange GetHumidityToleranceOfStability()
        {
            // Null when the humidity manager or its stability entry is missing.
            if (HumidityTolerances == null || HumidityTolerances.HumidityToleranceOfStability == null)
                return null;
            return HumidityTolerances.HumidityToleranceOfStability;
        }
    }
}
