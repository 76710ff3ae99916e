/*
 * Models a dial pressure gauge under test with an optional scale multiplier, active only when the
 * global dial gauge setting allows it and the UUT type is a dial pressure gauge. Range bounds and
 * resolution are kept both as shown values (Range, Resolution) and as unscaled values, where shown
 * = unscaled × multiplier. Getters derive missing unscaled values from shown ones, and setters
 * push scaled values back. The constructor and ParseUUT reset that cache, then set the multiplier
 * before the unscaled values, and ConvertToUUT stores them again. Verification-level tolerance
 * uses global grade coefficients that differ for the top 10% of the range.
 */
using System;
using System.Linq.Expressions;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    ///// <summary>
    ///// 被测托表设置
    ///// </summary>
    [Serializable]
    public class DialPressureGaugeInfo : PressureGaugeInfo
    {
        /// <summary>
        /// 是否可以启用适配器
        /// </summary>
        /// <remarks>可以使用适配器同时满足：适配器在配置文件中打开，被测为压力表
        /// </remarks>
        public bool EnableScaleMultiplier => GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier && UUTType?.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;

        /// <summary>
        /// 比例=量程重新指定单位下的值/标准器量程 需要有区分是否有适配器 没有适配器默认为1整体进行计算 有适配器则按实际比例进行调整
        /// </summary>
        private double _ScaleMultiplier = 1.0;
        /// <summary>
        /// Reads 1 whenever scaling is disabled, and a stored 0 also reads as 1, so callers can
        /// always divide by it.
        /// </summary>
        public double ScaleMultiplier
        {
            get
            {
                if (EnableScaleMultiplier)
                {
                    return _ScaleMultiplier == 0 ? 1.0 : _ScaleMultiplier;
                }
                else
                {
                    return 1;
                }
            }
            set
            {
                if (EnableScaleMultiplier)
                {
                    // A zero multiplier is ignored. Otherwise the shown range and resolution are
                    // recomputed from whichever unscaled values exist; for example, unscaled upper
                    // bound 10 with multiplier 100 makes Range.Up.P 1000. The multiplier itself is
                    // stored afterwards.
                    if (value != 0)
                    {
                        if (_RangeDownNoMultiplier != null)
                        {
                            Range.Down.P = _RangeDownNoMultiplier.Value * value;
                        }

                        if (_RangeUpNoMultiplier != null)
                        {
                            Range.Up.P = _RangeUpNoMultiplier.Value * value;
                        }

                        if (_ResolutionNoMultiplier != null)
                        {
                            Resolution = _ResolutionNoMultiplier.Value * value;
                        }

                        SetPropertyValue(ref _ScaleMultiplier, value, () => ScaleMultiplier);
                    }
                }
                else
                {
                    // When disabled, the field is reset to 1 directly, bypassing SetPropertyValue
                    // and leaving the range alone.
                    _ScaleMultiplier = 1.0;
                }
            }
        }

        /// <summary>
        /// Unscaled lower bound; null means it is not known yet.
        /// </summary>
        private double? _RangeDownNoMultiplier = null;
        public double? RangeDownNoMultiplier
        {
            get
            {
                if (EnableScaleMultiplier)
                {
                    // Derived lazily from the shown bound: Range.Down.P 1000 with multiplier 100
                    // gives 10, rounded to 7 decimals and cached. Once cached, later range changes
                    // do not refresh it.
                    if ((_RangeDownNoMultiplier is null || double.IsNaN(_RangeDownNoMultiplier.Value))
                        && ScaleMultiplier != 0 && Range?.Down != null)
                    {
                        _RangeDownNoMultiplier = Math.Round(Range.Down.P / ScaleMultiplier, 7); ////如果量程没有适配器的值没有记录的话 自动将适配器的值生成 保留7位
                    }
                    return _RangeDownNoMultiplier;
                }
                else
                {
                    // With scaling disabled, every read clears the cache, so a later enable
                    // derives fresh values.
                    _RangeDownNoMultiplier = null;
                    return _RangeDownNoMultiplier;
                }

            }
            set
            {
                if (EnableScaleMultiplier)
                {
                    // Rewrites the shown bound as value × multiplier, rounded to 7 decimals. Null
                    // only clears the cache and leaves Range as is.
                    if (value != null)
                        Range.Down.P = Math.Round(value.Value * ScaleMultiplier, 7);

                    SetPropertyValue(ref _RangeDownNoMultiplier, value, () => RangeDownNoMultiplier);
                }
                else
                {
                    _RangeDownNoMultiplier = null;
                }
            }
        }

        private double? _RangeUpNoMultiplier = null;
        public double? RangeUpNoMultiplier
        {
            get
            {
                if (EnableScaleMultiplier)
                {
                    // Same lazy derivation as the lower bound, taken from Range.Up.P.
                    if ((_RangeUpNoMultiplier is null || double.IsNaN(_RangeUpNoMultiplier.Value))
                        && ScaleMultiplier != 0 && Range?.Up != null)
                    {
                        _RangeUpNoMultiplier = Math.Round(Range.Up.P / ScaleMultiplier, 7); //如果量程没有适配器的值没有记录的话 自动将适配器的值生成 保留7位
                    }
                    return _RangeUpNoMultiplier;
                }
                else
                {
                    _RangeUpNoMultiplier = null;
                    return _RangeUpNoMultiplier;
                }
            }
            set
            {
                if (EnableScaleMultiplier)
                {
                    // Mirrors the lower bound: 10 with multiplier 100 sets Range.Up.P to 1000.
                    if (value != null)
                        Range.Up.P = Math.Round(value.Value * ScaleMultiplier, 7);

                    SetPropertyValue(ref _RangeUpNoMultiplier, value, () => RangeUpNoMultiplier);
                }
                else
                {
                    _RangeUpNoMultiplier = null;
                }
            }
        }

        //被测分辨率 不带适配器开单位下的值
        private double? _ResolutionNoMultiplier = null;
        public double? ResolutionNoMultiplier
        {
            get
            {
                if (EnableScaleMultiplier)
                {
                    // Derived only from a real Resolution; a NaN Resolution leaves the cache null.
                    if ((_ResolutionNoMultiplier is null || double.IsNaN(_ResolutionNoMultiplier.Value))
                       && !double.IsNaN(Resolution) && !(ScaleMultiplier == 0))//正常计算
                    {
                        _ResolutionNoMultiplier = Math.Round(Resolution / ScaleMultiplier, 7);
                    }

                    return _ResolutionNoMultiplier;
                }
                else
                {
                    _ResolutionNoMultiplier = null;
                    return _ResolutionNoMultiplier;
                }
            }
            set
            {
                if (EnableScaleMultiplier)
                {
                    // Setting it rescales Resolution; for example, 0.01 with multiplier 100 gives
                    // 1.
                    if (value != null)
                        Resolution = Math.Round(value.Value * ScaleMultiplier, 7);

                    SetPropertyValue(ref _ResolutionNoMultiplier, value, () => ResolutionNoMultiplier);
                }
                else
                {
                    _ResolutionNoMultiplier = null;
                }
            }
        }

        public DialPressureGaugeInfo()
        {
            // The parameterless path gets the transmitter type, so EnableScaleMultiplier stays
            // false until UUTType changes. CreateInstance replaces it with the dial gauge type.
            UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_TRANSMITTER);// 100300
        }

        public DialPressureGaugeInfo(UUT uut) : base(uut)
        {
            ////刷新开单位下的信息
            _ScaleMultiplier = 1;
            _RangeDownNoMultiplier = null;
            _RangeUpNoMultiplier = null;
            _ResolutionNoMultiplier = null;
            // The enable flag is recomputed and written onto the record before any scaling value
            // is read from it.
            uut.EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier && UUTType?.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;

            // The multiplier is set before the unscaled values so their setters multiply by the
            // record's multiplier. With the cache empty, this assignment itself leaves Range
            // unchanged.
            ScaleMultiplier = uut.ScaleMultiplier;

            // Each non-null unscaled value then rewrites the matching shown value. A null one
            // leaves it as is, and it is later derived from Range on read.
            RangeDownNoMultiplier = uut.InputSignalLRVNoMultiplier;
            RangeUpNoMultiplier = uut.InputSignalURVNoMultiplier;
            ResolutionNoMultiplier = uut.UUTResolutionNoMultiplier;
        }

        public override double GetTolerance(double setPoint, double refValue)
        {
            // Only verification-level accuracy uses the dial gauge grade settings; other types
            // fall through to the base rule.
            if (Accuracy.Type == AccuracyType.VerificationLevel)
            {
                //表示当前计算的压力点是在量程的90%~100%范围内时false  如果在0%~90%内则true
                bool isWithin90 = false;
                isWithin90 = Range.IsWithin90(setPoint);
                //级定义表示量程90%之内的精度绝对值;0~90%情况下的精度系数
                DialAccuracyGradesSetting accuracyGrades = GlobalParam.Instance.DialPressureGauge.Accuracy;
                //获取0%~90%情况下的精度绝对值
                double accuracyTolerance0_90 = accuracyGrades.GetAccuracyTolerance0_90(Accuracy.FSPercent, this); //当前值满量程的百分比
                // A global switch makes the top 10% use the 0–90% coefficient instead of its own.
                double accuracyTolerance90_100 = GlobalParam.Instance.RangeOf90To100PercentNotDownGradeCalculate ? accuracyTolerance0_90 :
                    accuracyGrades.GetAccuracyTolerance90_100(Accuracy.FSPercent);//精度
                //compTolerance表示当前计算的压力点的压力值精度绝对值
                double compTolerance = isWithin90 ? accuracyTolerance0_90 : accuracyTolerance90_100;

                // The coefficient is a percent of the full span: a coefficient of 1.0 on 0–100 kPa
                // gives 1.0 kPa.
                return compTolerance * (Math.Abs(Range.Up.P - Range.Down.P)) * 0.01;
            }
            else
            {
                return base.GetTolerance(setPoint, refValue);
            }

        }

        public static DialPressureGaugeInfo CreateInstance(Cal2.DomainModel.TestConfiguration.UUTConfiguration uutProfile)
        {
            // A cached instance is reused. Otherwise defaults are sensor type G, 0–100 kPa, the
            // profile's first accuracy type at 1.00, and resolution 0.1.
            UUTType uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIAL_PRESSURE_GAUGE);
            if (!(CacheLoad(uutType) is DialPressureGaugeInfo obj))
            {
                obj = new DialPressureGaugeInfo();
                obj.UUTType = uutType;
                obj.SensorType = PressureSensorType.G;
                obj.Range = new PressureRange(0, 100, PressureUnit.kPa);
                obj.Accuracy = new PressureAccuracy { Type = uutProfile.GetAccuracyTypeList()[0], FSPercent = 1.00 };
                //压力精度
                obj.Resolution = 0.1;

            }
            //为了解决多线程访问同一个数据库的对象
            obj.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return obj;
        }

        public override double GetResolution()
        {
            //如果检测精度类型和满量程百分比为空 则计算出的分辨力为NaN
            if (Accuracy == null)
                return double.NaN;
            // A NaN FSPercent or a missing or invalid range also gives NaN, and nothing is
            // written.
            if (double.IsNaN(Accuracy.FSPercent) || Range == null || !Range.IsValidRange())
                return double.NaN;
            if (EnableScaleMultiplier)
            {
                // With scaling on, the helper's default resolution comes from the unscaled span
                // and is stored through ResolutionNoMultiplier, which also sets the scaled
                // Resolution. The returned value is in unscaled units.
                if (RangeUpNoMultiplier is null)
                {
                    return double.NaN;
                }
                if (RangeDownNoMultiplier is null)
                {
                    return double.NaN;
                }
                double temp = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                    Math.Abs(RangeUpNoMultiplier.Value - RangeDownNoMultiplier.Value), Accuracy.FSPercent);
                if (!double.IsNaN(temp))
                    ResolutionNoMultiplier = temp;
                return temp;
            }
            else
            {
                // Without scaling, the shown span is used, and a non-NaN result overwrites
                // Resolution.
                var res = DialPressureGaugeResolutionHelper.Instance.GetDefaultResolutionByRangeMaxAndAccuracy(
                    Math.Abs(Range.Up.P - Range.Down.P), Accuracy.FSPercent);
                if (!double.IsNaN(res))
                    Resolution = res;
                return res;
            }
        }

        /// <summary>
        /// After the base conversion, the current flag, multiplier and unscaled values are stored.
        /// Reading them through the getters first derives any missing unscaled value from Range.
        /// </summary>
        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            UUT.EnableScaleMultiplier = EnableScaleMultiplier;
            UUT.ScaleMultiplier = ScaleMultiplier;
            UUT.InputSignalLRVNoMultiplier = RangeDownNoMultiplier;
            UUT.InputSignalURVNoMultiplier = RangeUpNoMultiplier;
            UUT.UUTResolutionNoMultiplier = ResolutionNoMultiplier;
            return UUT;
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            // Clearing the cached unscaled values before setting the multiplier keeps its setter
            // from rescaling Range with values from a previous record. The remaining steps follow
            // the same order as the UUT constructor.
            _ScaleMultiplier = 1;
            _RangeDownNoMultiplier = null;
            _RangeUpNoMultiplier = null;
            _ResolutionNoMultiplier = null;
            uut.EnableScaleMultiplier = GlobalParam.Instance.DialPressureGauge.EnableScaleMultiplier && UUTType?.UUTTypeID == UUTTypeConstant.P_DIAL_PRESSURE_GAUGE;

            ScaleMultiplier = uut.ScaleMultiplier;

            RangeDownNoMultiplier = uut.InputSignalLRVNoMultiplier;
            RangeUpNoMultiplier = uut.InputSignalURVNoMultiplier;
            ResolutionNoMultiplier = uut.UUTResolutionNoMultiplier;

        }

        public override string GetUUTToolTip()
        {
            // Three localized lines: factory number, name, and resolution followed by the record's
            // input signal unit.
            return string.Format("{0}:{1}\r\n{2}:{3}\r\n{4}:{5}{6}",
                LanguageHelper.Instance.GetString("LANG_UUT_FACTORYNO"),
                FactoryNo,
                LanguageHelper.Instance.GetString("LANG_UUT_UUTNAME"),
                UUTName,
                LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_RESOULATIONORDIVISION"),
                Resolution,
                UUT.InputSignalUnit);
        }

        //压力值修约
        public override double PressureRound(double value)
        {
            // Rounding follows the current Resolution and EstimatedAccuracy, so it shifts whenever
            // the multiplier rescales Resolution.
            return DecimalDigitsRound.RoundDoubleDataByResolution(value, Resolution, EstimatedAccuracy);
        }

        public override string PressureRoundToString(double value)
        {
            // String form of the same resolution-based rounding as PressureRound.
            return DecimalDigitsRound.RoundDataByResolution(value, Resolution, EstimatedAccuracy);
        } 
    }
}
