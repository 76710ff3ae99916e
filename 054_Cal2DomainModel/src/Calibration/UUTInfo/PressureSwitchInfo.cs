/*
 * Models a pressure switch under test on top of PressureGaugeInfo. It adds switch type, normal
 * state, trip direction, a set-point range, regulate settings and two tolerances stored in the
 * record's ToleranceFullSpan2 and ToleranceReading2 fields. The UUT-based constructor fills
 * missing tolerances on the record and derives a set-point range at 15% to 95% of the instrument
 * range. ParseUUT and ConvertToUUT copy the switch fields between this object and the record after
 * the base class handles its own. CreateInstance returns a cached or default instance, and
 * GetResolution derives the resolution from the larger magnitude of the range ends.
 */
using System;
using System.Text;
using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.Wpf.ModuleBase;
using Cal2.Device.Base.Multimeters;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 压力开关UUT
    /// </summary>
    [Serializable]
    public class PressureSwitchInfo : PressureGaugeInfo
    {
        /// <summary>
        /// Defaults to BourdonTubeType. ParseUUT and ConvertToUUT in this class copy neither
        /// SwitchType nor NormalState.
        /// </summary>
        PressureSwitchType _SwitchType = PressureSwitchType.BourdonTubeType;
        public PressureSwitchType SwitchType
        {
            get { return this._SwitchType; }
            set
            {
                SetPropertyValue<PressureSwitchType>("SwitchType", ref this._SwitchType, value);
            }
        }

        PressureSwitchNormalState _NormalState = PressureSwitchNormalState.NormalClose;
        public PressureSwitchNormalState NormalState
        {
            get { return this._NormalState; }
            set
            {
                this.SetPropertyValue("NormalState", ref this._NormalState, value);
            }
        }

        /// <summary>
        /// Leaves switch settings to the field initializers, so SetPointRange is derived lazily on
        /// its first read.
        /// </summary>
        public PressureSwitchInfo()
            : base()
        {
        }

        public PressureSwitchInfo(UUT uut)
            : base(uut)
        {
            if (uut != null)
            {
                // Missing or NaN tolerances are written back into the caller's UUT object as 10
                // and 30, the same fallbacks the DifferentGapTolerance getters use.
                if (!uut.ToleranceFullSpan2.HasValue || double.IsNaN(uut.ToleranceFullSpan2.Value))
                {
                    uut.ToleranceFullSpan2 = 10;
                }

                if (!uut.ToleranceReading2.HasValue || double.IsNaN(uut.ToleranceReading2.Value))
                {
                    uut.ToleranceReading2 = 30;
                }
            }

            // Runs after the base constructor, so these replace any values it assigned to
            // resolution, trip type and set-point regulation.
            this.Resolution = 0.1;
            this.TripType = PressureSwitchTripType.High;
            this.RegulateSetPoint = RegulateType.Regulate;

            if (Range != null)
            {
                double span = Range.GetSpan();
                // A 0 to 100 kPa range gives 15 to 95 kPa. Unlike the SetPointRange getter, this
                // path does not round.
                this.SetPointRange = new PressureRange(this.Range.Down.P + span * 0.15, this.Range.Down.P + span * 0.95, this.Range.Unit);
            }
            this.RegulateDifferentGap = RegulateType.Regulate;
        }

        RegulateType _RegulateSetPoint = RegulateType.Regulate;
        public RegulateType RegulateSetPoint
        {
            get { return this._RegulateSetPoint; }
            set
            {
                base.SetPropertyValue("RegulateSetPoint", ref this._RegulateSetPoint, value);
            }
        }

        PressureRange _SetPointRange;
        public PressureRange SetPointRange
        {
            get
            {
                // Computed only while the field is null and a Range exists, then kept, so a later
                // Range change does not move it. Ends are rounded to 4 decimals, and span is the
                // absolute difference: -100 to 100 gives -70 to 90.
                if (this._SetPointRange == null)
                {
                    if (Range != null)
                    {
                        var span = Math.Abs(Range.Up.P - Range.Down.P);
                        this._SetPointRange = new PressureRange(Math.Round(Range.Down.P + span * 0.15, 4), Math.Round(Range.Down.P + span * 0.95, 4), Range.Unit.ToString());
                    }
                }
                return this._SetPointRange;

            }
            set
            {
                base.SetPropertyValue("SetPointRange", ref this._SetPointRange, value);
            }
        }

        RegulateType _RegulateDifferentGap = RegulateType.Regulate;
        public RegulateType RegulateDifferentGap
        {
            get { return this._RegulateDifferentGap; }
            set
            {
                base.SetPropertyValue("RegulateDifferentGap", ref this._RegulateDifferentGap, value);
            }
        }

        double _DifferentGapToleranceMin = 10;
        public double DifferentGapToleranceMin
        {
            get 
            {
                // NaN, negative and values below 0.000001, including 0, are replaced by 10 on read
                // and stored back without change notification.
                if (double.IsNaN(this._DifferentGapToleranceMin) || this._DifferentGapToleranceMin < 0.000001)
                {
                    this._DifferentGapToleranceMin = 10;
                }
                return this._DifferentGapToleranceMin; 
            
            }
            set
            {
                base.SetPropertyValue("DifferentGapToleranceMin", ref this._DifferentGapToleranceMin, value);
            }
        }

        double _DifferentGapToleranceMax = 30;
        public double DifferentGapToleranceMax
        {
            get 
            {
                // Same repair as the minimum, with 30 as the fallback.
                if (double.IsNaN(this._DifferentGapToleranceMax) || this._DifferentGapToleranceMax < 0.000001)
                {
                    this._DifferentGapToleranceMax = 30;
                }
                return this._DifferentGapToleranceMax; 
            }
            set
            {
                base.SetPropertyValue("DifferentGapToleranceMax", ref this._DifferentGapToleranceMax, value);
            }
        }

        PressureSwitchTripType _TripType = PressureSwitchTripType.High;
        public PressureSwitchTripType TripType
        {
            get { return this._TripType; }
            set
            {
                base.SetPropertyValue("TripType", ref this._TripType, value);
            }
        }

        public override bool IsNeedConfigChannel
        {
            get
            {
                return true;
            }
        }

        public SwitSubtype GetSwitchType
        {
            get
            {
                // Any sub-type ID other than the three listed falls back to Electric.
                switch (this.SubUUTType.UUTTypeID)
                {
                    case PressureSwitchSubtype.Electric:
                        return SwitSubtype.Electric;
                    case PressureSwitchSubtype.Electronic:
                        return SwitSubtype.Electronic;
                    case PressureSwitchSubtype.Process:
                        return SwitSubtype.Process;
                    default:
                        return SwitSubtype.Electric;
                }
            }
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            this.RegulateSetPoint = uut.SwitchSetPointRegulateType;
            this.RegulateDifferentGap = uut.SwitchDeadbandRegulateType;
            this.TripType = uut.SwitchTripType;
            // The sub-type is taken from the record here and written back by ConvertToUUT.
            this.SubUUTType = uut.UUTSubType;
            // Only present values are copied; NaN or zero passes through the setter and is
            // replaced on the next read.
            if(uut.ToleranceFullSpan2.HasValue)
                this.DifferentGapToleranceMin = uut.ToleranceFullSpan2.Value;
            if(uut.ToleranceReading2.HasValue)
                this.DifferentGapToleranceMax = uut.ToleranceReading2.Value;
            
        }

        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            this.UUT.SwitchSetPointRegulateType = this.RegulateSetPoint;
            this.UUT.SwitchDeadbandRegulateType = this.RegulateDifferentGap;
            this.UUT.SwitchTripType = this.TripType;
            this.UUT.UUTSubType = this.SubUUTType;
            // Written through the getters, so the record receives 10 or 30 instead of NaN or a
            // non-positive value.
            this.UUT.ToleranceFullSpan2 = this.DifferentGapToleranceMin;
            this.UUT.ToleranceReading2 = this.DifferentGapToleranceMax;
            return this.UUT;
        }

        public override string GetUUTToolTip()
        {
            // Same layout as the sensor tooltip without the output-signal line; it also reads
            // this.UUT.
            return string.Format("{0}:{1}\r\n{2}:{3}\r\n{4}:{5}\r\n{6}:{7}",
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"), this.FactoryNo,
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"), this.UUTName,
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_COMMON_INSTRUMENTRANGE"), this.UUT.InputSignalString,
                    Cal2.Wpf.ModuleBase.Localization.LanguageHelper.Instance.GetString("LANG_UUT_ACCURACY"), this.AccuracyStr);
        }

        #region 常用压开实例
        /// <summary>
        /// 生成一个常用的压力开关实例
        /// </summary>
        /// <returns></returns>
        public static PressureSwitchInfo CreateInstance(Cal2.DomainModel.TestConfiguration.UUTConfiguration uutProfile)
        {
            // A cached instance is returned with only ServiceCondition refreshed. A new one gets a
            // fixed 15 to 95 set-point range in the range's unit rather than one derived from the
            // span. Needs at least one accuracy type in the profile.
            UUTType uutType = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(PressureSwitchSubtype.PressureSwitchType);
            PressureSwitchInfo pswInfo = UUTBaseInfo.CacheLoad(uutType) as PressureSwitchInfo;
            if (pswInfo == null)
            {
                pswInfo = new PressureSwitchInfo();
                pswInfo.UUTType = uutType;
                //产品系列---压力类型
                pswInfo.SensorType = Cal2.MetrologyBase.PressureSensorType.G;
                //量程
                pswInfo.Range = new PressureRange(0, 100, PressureUnit.kPa);
                //精度
                pswInfo.Accuracy = new PressureAccuracy()
                {
                    Type = uutProfile.GetAccuracyTypeList()[0],
                    FSPercent = 0.5
                };

                //分辨率
                pswInfo.Resolution = 0.1;
                //触点形式
                pswInfo.TripType = PressureSwitchTripType.High;
                //整定值方向
                pswInfo.RegulateSetPoint = RegulateType.Regulate;
                //整定值
                pswInfo.SetPointRange = new PressureRange(15, 95, pswInfo.Range.Unit);
                //差动值方向
                pswInfo.RegulateDifferentGap = RegulateType.Regulate;
            }
            pswInfo.ServiceCondition = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            return pswInfo;
        }
        #endregion

        public override double GetResolution()
        {
            // Returns NaN and leaves Resolution unchanged when the range is missing or invalid.
            if (Range == null || !Range.IsValidRange()) return double.NaN;

            // Takes the larger absolute end, e.g. 100 for -50 to 100, and asks
            // DataLengthRound.GetDigits for a digit count with 6 as the second argument.
            int digits = Cal2.Util.DataLengthRound.GetDigits(System.Math.Abs(Range.Down.P) < System.Math.Abs(Range.Up.P) ? System.Math.Abs(Range.Up.P) : System.Math.Abs(Range.Down.P), 6);
            // Stores the result into Resolution as a side effect; a digit count of 2 gives 0.01.
            return Resolution = (double)(1.0 / Math.Pow(10.0, digits));
        }
    }

}
