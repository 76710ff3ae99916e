/*
 * Describes a standard platinum resistance thermometer as a unit under test and supplies the
 * lookup tables used to calibrate it. Two classification values, a high-range type and a low-range
 * type, are stored as change-notifying properties. ConvertToUUT and ParseUUT copy them to and from
 * a UUT record, and GetFixedPointValue turns them into a list of fixed-point temperatures. The
 * static GetSPRTType works the other way, deriving both types from a list of set points. Most
 * tolerance, correction and digit-count methods pick their values from the accuracy level and the
 * calibration temperature, mostly in mK. SetChannelInfo writes the wire type and sensor name into
 * a data acquisition channel.
 */
namespace Cal2.DomainModel.Calibration.UUTInfo
{
    using Cal2.DomainModel.Temperatures;
    using Cal2.Device.Base.Multimeters;
    using Cal2.MetrologyBase.Temperatures;
    using Cal2.MetrologyBase.Temperatures.Conversions;
    using Selbera.Domain.Thermology;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cal2.Device.Base.TemperatureMultipexSwitch;
    using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

    /// <summary>
    /// 标准铂电阻温度计
    /// 数据采集接口
    /// </summary>
    [Serializable]
    public class SPRTInfo : TemperatureUUTInfo
    {
        /// <summary>
        /// 低温型分度类型
        /// </summary>
        private SPRT_LR_Type _LRType;

        /// <summary>
        /// 高温型分度类型
        /// </summary>
        private SPRT_HR_Type _HRType;

        /// <summary>
        /// 配线方式
        /// </summary>
        private RTDWireType _WireType = RTDWireType.Wire4;

        /// <summary>
        /// Initializes a new instance of the SPRTInfo class.
        /// </summary>
        public SPRTInfo()
        {

        }

        /// <summary>
        /// Initializes a new instance of the SPRTInfo class.
        /// </summary>
        /// <param name="uut">The UUT object.</param>
        public SPRTInfo(UUT uut)
            : base(uut)
        {
        }

        /// <summary>
        /// 分度号
        /// </summary>
        public override string Graduation
        {
            // A fixed label for every instance; it does not depend on the high-range or low-range
            // type.
            get
            { return "SPRT"; }
        }

        /// <summary>
        /// 是否需要配置路数
        /// </summary>
        public override bool IsNeedConfigChannel
        {
            get 
            {
                // A constant true for every instance, whatever its configuration.
                return true;
            }
        }

        public override MeasuringGearBase PresentMeasuringGear
        {
            get
            {
                // A fixed 100 ohm resistance gear that does not change with wire type, range or
                // level.
                return ResistanceMeasuringGear.R100ohm;
            }
        }

        public override List<MeasuringGearBase> MeasuringItem
        {
            get
            {
                // A new list is built on each read, so a caller that changes the result does not
                // affect later reads.
                return new List<MeasuringGearBase>()
                {
                    RTDMeasuringGear.AutoRange
                };
            }
        }

        /// <summary>
        /// Gets or sets the type of the wire.
        /// </summary>
        /// <value>The type of the wire.</value>
        public RTDWireType WireType
        {
            get { return this._WireType; }
            // Goes through SetPropertyValue so the change is reported under the name given here.
            set { SetPropertyValue(ref this._WireType, value, "WireType"); }
        }

        /// <summary>
        /// 低温型分度类型
        /// </summary>
        public SPRT_LR_Type LRType
        {
            get { return this._LRType; }
            set { SetPropertyValue(ref this._LRType, value, "LRType"); }
        }
        /// <summary>
        /// 高温型分度类型
        /// </summary>
        public SPRT_HR_Type HRType
        {
            get { return this._HRType; }
            set { SetPropertyValue(ref this._HRType, value, "HRType"); }
        }

        /// <summary>
        /// 获取探头测量电流最大允许值
        /// </summary>
        /// <returns>The SesorMaxEValue.</returns>
        public double GetSensorMaxEValue()
        {
            // A constant that does not vary with level, wire type or measuring range.
            return 400.0;
        }

        /// <summary>
        /// Sets the channel info.
        /// </summary>
        /// <param name="channelInfo">The channel info.</param>
        public override void SetChannelInfo(DataAcquisitionChannelInfoBase channelInfo)
        {
            // The base call runs first, so the wire type and sensor name set below replace any
            // values it wrote to those fields.
            base.SetChannelInfo(channelInfo);
            // GetWireTypeValue converts the enum into the channel's wire type value; the field
            // defaults to four-wire.
            channelInfo.RTDWireType = this.WireType.GetWireTypeValue();
            // Uses the UUT type's name as the sensor name, while STDSTCInfo writes a fixed label.
            channelInfo.SensorName = this.UUTType.Name;
        }

        public override UUT ConvertToUUT()
        {
            // Copies both range types onto the record the base built, so they survive a round trip
            // through ParseUUT.
            UUT uut = base.ConvertToUUT();
            uut.HRType = HRType;
            uut.LRType = LRType;
            return uut;
        }

        public override void ParseUUT(UUT uut)
        {
            // Base fields are parsed first; the two types are then assigned through their setters,
            // which raises change notifications.
            base.ParseUUT(uut);
            this.HRType = uut.HRType;
            this.LRType = uut.LRType;
        }

        /// <summary>
        /// 获取标准铂电阻定点值列表
        /// </summary>
        /// <returns></returns>
        public List<double> GetFixedPointValue()
        {
            // High-range points are collected first, in descending order, and low-range points are
            // appended after them; a type that no case matches adds nothing, so the list can be
            // empty.
            List<double> list = new List<double>();
            switch (this.HRType)
            {
                case SPRT_HR_Type.I:
                    list.Add(961.78);
                    list.Add(660.323);
                    list.Add(419.527);
                    list.Add(231.928);
                    break;
                case SPRT_HR_Type.II:
                    list.Add(660.323);
                    list.Add(419.527);
                    list.Add(231.928);
                    break;
                case SPRT_HR_Type.III:
                    list.Add(419.527);
                    list.Add(231.928);
                    break;
                case SPRT_HR_Type.IV:
                    list.Add(231.928);
                    list.Add(156.599);
                    break;
                case SPRT_HR_Type.V:
                    list.Add(156.599);
                    break;
                case SPRT_HR_Type.V_1:
                    list.Add(29.765);
                    break;
                default:
                    break;
            }
            // There is no default case: any low-range value other than A or B, including the -1
            // that GetSPRTType sets when nothing matches, adds no points.
            switch (this.LRType)
            {
                case SPRT_LR_Type.A:
                    list.Add(-189.344);
                    list.Add(-38.834);
                    break;

                case SPRT_LR_Type.B:
                    // V_1 has already added 29.765, so the Contains check keeps it from appearing
                    // twice. Example: HR V_1 with LR B gives {29.765, -38.834}, and HR IV with LR
                    // B gives {231.928, 156.599, 29.765, -38.834}.
                    if (!list.Contains(29.765))
                        list.Add(29.765);
                    list.Add(-38.834);
                    break;
            }
            return list;
        }

        /// <summary>
        /// 获取自热效应引起的示值误差
        /// </summary>
        /// <returns></returns>
        public TemperatureRange GetToleranceOfSelfHeatingEffect()
        {
            // Returns null when no accuracy level is set. A level other than the three handled
            // below returns this default-constructed range.
            TemperatureRange trange = new TemperatureRange();
            if (this.Accuracy.Level == null)
                return null;
            // The limits are 0 to 2, 3 and 4 mK for working standard, class one and class two.
            if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
            {
                trange = new TemperatureRange(0, 2, TemperatureUnit.mK);
            }
            else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassOne.LevelID)
            {
                trange = new TemperatureRange(0, 3, TemperatureUnit.mK);
            }
            else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassTwo.LevelID)
            {
                trange = new TemperatureRange(0, 4, TemperatureUnit.mK);
            }
            return trange;
        }

        /// <summary>
        /// 获取易失性=|测量值Rt-校准点温度下容差值|【mK】
        /// </summary>
        /// <returns></returns>
        public TemperatureRange GetToleranceOfVolatility(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            var trange = new TemperatureRange();
            // Returns null without a level. A level outside the three handled leaves the
            // default-constructed range at exactly 0.01.
            if (this.Accuracy.Level == null)
                return null;
            // True only for a working standard; used below to pick the smaller of each pair of
            // limits away from 0.01.
            var wlevel = this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID;
            // This uses exact floating equality, so only a value of exactly 0.01 takes this
            // branch; 0.0100001 falls to the banded table.
            if (t.Value == 0.01)
            {
                if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
                {
                    trange = new TemperatureRange(0, 2, TemperatureUnit.mK);
                }
                else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassOne.LevelID)
                {
                    trange = new TemperatureRange(0, 2.5, TemperatureUnit.mK);
                }
                else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassTwo.LevelID)
                {
                    trange = new TemperatureRange(0, 5, TemperatureUnit.mK);
                }
            }
            else
            {
                // Bands are tested from the top down, so each limit holds from its threshold up to
                // the next one. Example: t = 300 at class one is below 419.527 but at least
                // 231.928, giving 0 to 0.4 mK. At or above 961.78 the limit is 0.4 mK for every
                // level, and the three lowest bands share the same values.
                if (t.Value >= 961.78) trange = new TemperatureRange(0, 0.4, TemperatureUnit.mK);
                else if (t.Value >= 660.323) trange = new TemperatureRange(0, wlevel ? 0.4 : 0.6, TemperatureUnit.mK);
                else if (t.Value >= 419.527) trange = new TemperatureRange(0, wlevel ? 0.3 : 0.5, TemperatureUnit.mK);
                else if (t.Value >= 231.928) trange = new TemperatureRange(0, wlevel ? 0.3 : 0.4, TemperatureUnit.mK);
                else if (t.Value >= 156.599) trange = new TemperatureRange(0, wlevel ? 0.3 : 0.5, TemperatureUnit.mK);
                else if (t.Value >= 29.765) trange = new TemperatureRange(0, wlevel ? 0.2 : 0.3, TemperatureUnit.mK);
                else if (t.Value >= -38.834) trange = new TemperatureRange(0, wlevel ? 0.2 : 0.3, TemperatureUnit.mK);
                else trange = new TemperatureRange(0, wlevel ? 0.2 : 0.3, TemperatureUnit.mK);
            }
            return trange;
        }

        /// <summary>
        /// 获取易失性（统一的分度公式计算）
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public TemperatureRange GetDefaultToleranceOfVolatility(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            // Reuses the mK table and rescales its result to °C.
            var trange = GetToleranceOfVolatility(t);
            if (trange != null)
            {
                // Divides the mK upper limit by 1000, so 2 mK becomes 0 to 0.002 °C; the lower
                // limit is set to zero again.
                trange = new TemperatureRange(0, trange.Upper.Value / 1000.0, TemperatureUnit.C);
            }
            return trange;
        }

        /// <summary>
        /// 获取差异=|校准点温度下差值-测量中差值|【mK】
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public TemperatureRange GetToleranceOfDifference(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            var trange = new TemperatureRange();
            if (this.Accuracy.Level == null)
                return null;
            
            // This 4.5 mK value survives only when the level matches none of the three branches
            // below, because each branch's 660.323 test also covers t at or above 961.78 and
            // replaces it.
            if (t.Value >= 961.78) trange = new TemperatureRange(0, 4.5, TemperatureUnit.mK);

            if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
            {
                // The exact value 0.01 is tested first, then the bands from the highest threshold
                // down. Example: a working standard at t = 100 gives 0 to 1 mK. Below -189.344 no
                // band matches, and the default-constructed range is returned.
                if (t.Value == 0.01) trange = new TemperatureRange(0, 2, TemperatureUnit.mK);
                else if (t.Value >= 660.323) trange = new TemperatureRange(0, 2, TemperatureUnit.mK);
                else if (t.Value >= 419.527) trange = new TemperatureRange(0, 1.5, TemperatureUnit.mK);
                else if (t.Value >= 231.928) trange = new TemperatureRange(0, 1.2, TemperatureUnit.mK);
                else if (t.Value >= 156.599) trange = new TemperatureRange(0, 1.2, TemperatureUnit.mK);
                else if (t.Value >= 29.765) trange = new TemperatureRange(0, 1, TemperatureUnit.mK);
                else if (t.Value >= -38.834) trange = new TemperatureRange(0, 1.2, TemperatureUnit.mK);
                else if (t.Value >= -189.344) trange = new TemperatureRange(0, 1.5, TemperatureUnit.mK);
            }
            else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassOne.LevelID)
            {
                if (t.Value == 0.01) trange = new TemperatureRange(0, 2.5, TemperatureUnit.mK);
                else if (t.Value >= 660.323) trange = new TemperatureRange(0, 4, TemperatureUnit.mK);
                else if (t.Value >= 419.527) trange = new TemperatureRange(0, 2, TemperatureUnit.mK);
                else if (t.Value >= 231.928) trange = new TemperatureRange(0, 1.8, TemperatureUnit.mK);
                else if (t.Value >= 156.599) trange = new TemperatureRange(0, 1.8, TemperatureUnit.mK);
                else if (t.Value >= 29.765) trange = new TemperatureRange(0, 1.5, TemperatureUnit.mK);
                else if (t.Value >= -38.834) trange = new TemperatureRange(0, 1.8, TemperatureUnit.mK);
                else if (t.Value >= -189.344) trange = new TemperatureRange(0, 3, TemperatureUnit.mK);
            }
            else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassTwo.LevelID)
            {
                if (t.Value == 0.01) trange = new TemperatureRange(0, 5, TemperatureUnit.mK);
                else if (t.Value >= 660.323) trange = new TemperatureRange(0, 6, TemperatureUnit.mK);
                else if (t.Value >= 419.527) trange = new TemperatureRange(0, 4, TemperatureUnit.mK);
                else if (t.Value >= 231.928) trange = new TemperatureRange(0, 3.6, TemperatureUnit.mK);
                else if (t.Value >= 156.599) trange = new TemperatureRange(0, 3.6, TemperatureUnit.mK);
                else if (t.Value >= 29.765) trange = new TemperatureRange(0, 3, TemperatureUnit.mK);
                else if (t.Value >= -38.834) trange = new TemperatureRange(0, 3, TemperatureUnit.mK);
                else if (t.Value >= -189.344) trange = new TemperatureRange(0, 6, TemperatureUnit.mK);
            }
            return trange;
        }

        /// <summary>
        /// 获取静水压力对测量影响的修正参数
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public double GetHydrostaticCorrectionParameter(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            double k = 0.0;
            // The coefficient depends only on temperature, not on level, and every input gets a
            // value. Here 0.01 is a lower bound rather than an exact match. Example: t = 100 falls
            // in the 29.765 band, so k = 3.63e-8; below -38.834, k = -1.33e-7.
            if (t.Value >= 660.323) k = -5.13 * Math.Pow(10, -8);
            else if (t.Value >= 419.527) k = -9.44 * Math.Pow(10, -8);
            else if (t.Value >= 231.928) k = -8.17 * Math.Pow(10, -8);
            else if (t.Value >= 156.599) k = -1.25 * Math.Pow(10, -7);
            else if (t.Value >= 29.765) k = 3.63 * Math.Pow(10, -8);
            else if (t.Value >= 0.01) k = 2.92 * Math.Pow(10, -8);
            else if (t.Value >= -38.834) k = -2.84 * Math.Pow(10, -7);
            else k = -1.33 * Math.Pow(10, -7);
            
            return k;
        }

        /// <summary>
        /// 获取小数点后几位
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public int GetWDecimalDigits(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            int n = 0;
            // Precondition: Accuracy.Level must be set, because its LevelID is read directly.
            // Exactly 0.01 gets fewer digits than any other temperature; class one, for example,
            // gives 4 at 0.01 and 6 elsewhere. An unmatched level returns 0.
            if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
            {
                n = t.Value == 0.01 ? 5 : 7;
            }
            else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassOne.LevelID)
            {
                n = t.Value == 0.01 ? 4 : 6;
            }
            else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassTwo.LevelID)
            {
                n = t.Value == 0.01 ? 4 : 5;
            }
            return n;
        }

        /// <summary>
        /// 获取ABCD小数点后几位
        /// </summary>
        /// <returns></returns>
        public int GetABCDecimalDigits()
        {
            int n = 0;
            // The same precondition on Accuracy.Level applies. Gives 8, 7 or 6 digits from working
            // standard down to class two, and 0 for any other level.
            if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
            {
                n = 8;
            }
            else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassOne.LevelID)
            {
                n = 7;
            }
            else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassTwo.LevelID)
            {
                n = 6;
            }
            return n;
        }

        /// <summary>
        /// 稳定性
        /// </summary>
        /// <param name="rtprange"></param>
        /// <param name="wrange"></param>
        public void GetToleranceOfStability(out TemperatureRange rtprange,out TemperatureRange wrange)
        {
            // Every path assigns both out parameters, and the final else covers class two and any
            // other level. The wrange limit grows when the measuring range's upper value reaches
            // 600. Example: class one with an upper value of 660 gives rtprange 0 to 4 mK and
            // wrange 0 to 10 mK.
            if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
            {
                rtprange = new TemperatureRange(0, 3, TemperatureUnit.mK);
                if (this.MeasureRange.Upper.Value >= 600)
                    wrange = new TemperatureRange(0, 5, TemperatureUnit.mK);
                else
                    wrange = new TemperatureRange(0, 4, TemperatureUnit.mK);
            }
            else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassOne.LevelID)
            {
                rtprange = new TemperatureRange(0, 4, TemperatureUnit.mK);
                if (this.MeasureRange.Upper.Value >= 600)
                    wrange = new TemperatureRange(0, 10, TemperatureUnit.mK);
                else
                    wrange = new TemperatureRange(0, 8, TemperatureUnit.mK);
            }
            else
            {
                rtprange = new TemperatureRange(0, 8, TemperatureUnit.mK);
                if (this.MeasureRange.Upper.Value >= 600)
                    wrange = new TemperatureRange(0, 20, TemperatureUnit.mK);
                else
                    wrange = new TemperatureRange(0, 16, TemperatureUnit.mK);
            }
        }

        /// <summary>
        /// 获取周期内是否符合稳定性允差值要求
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public TemperatureRange GetToleranceOfPeriodicStability(double t)
        {
            TemperatureRange trange = new TemperatureRange();
            // Takes a plain double rather than a Temperature. A missing level returns null; values
            // below -189.344, or an unmatched level, return the default-constructed range.
            if (this.Accuracy.Level == null)
                return null;
            if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.WorkingStandard.LevelID)
            {
                // At several bands the class one and class two limits are double those of the
                // level above, e.g. 660.323 and above gives 6, 12 and 24 mK.
                if (t == 0.01)
                    trange = new TemperatureRange(0, 3, TemperatureUnit.mK);
                else if (t >= 660.323)
                    trange = new TemperatureRange(0, 6, TemperatureUnit.mK);
                else if (t >= 419.527)
                    trange = new TemperatureRange(0, 4.5, TemperatureUnit.mK);
                else if (t >= 231.928)
                    trange = new TemperatureRange(0, 3.5, TemperatureUnit.mK);
                else if (t >= 156.599)
                    trange = new TemperatureRange(0, 3.5, TemperatureUnit.mK);
                else if (t >= 29.765)
                    trange = new TemperatureRange(0, 2, TemperatureUnit.mK);
                else if (t >= -38.834)
                    trange = new TemperatureRange(0, 2, TemperatureUnit.mK);
                else if (t >= -189.344)
                    trange = new TemperatureRange(0, 4, TemperatureUnit.mK);
            }
            else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassOne.LevelID)
            {
                if (t == 0.01)
                    trange = new TemperatureRange(0, 5, TemperatureUnit.mK);
                else if (t >= 660.323)
                    trange = new TemperatureRange(0, 12, TemperatureUnit.mK);
                else if (t >= 419.527)
                    trange = new TemperatureRange(0, 9, TemperatureUnit.mK);
                else if (t >= 231.928)
                    trange = new TemperatureRange(0, 7, TemperatureUnit.mK);
                else if (t >= 156.599)
                    trange = new TemperatureRange(0, 7, TemperatureUnit.mK);
                else if (t >= 29.765)
                    trange = new TemperatureRange(0, 4, TemperatureUnit.mK);
                else if (t >= -38.834)
                    trange = new TemperatureRange(0, 5, TemperatureUnit.mK);
                else if (t >= -189.344)
                    trange = new TemperatureRange(0, 8, TemperatureUnit.mK);
            }
            else if (this.Accuracy.Level.LevelID == TemperatureUUTCalibrationLevel.ClassTwo.LevelID)
            {
                if (t == 0.01)
                    trange = new TemperatureRange(0, 10, TemperatureUnit.mK);
                else if (t >= 660.323)
                    trange = new TemperatureRange(0, 24, TemperatureUnit.mK);
                else if (t >= 419.527)
                    trange = new TemperatureRange(0, 18, TemperatureUnit.mK);
                else if (t >= 231.928)
                    trange = new TemperatureRange(0, 14, TemperatureUnit.mK);
                else if (t >= 156.599)
                    trange = new TemperatureRange(0, 14, TemperatureUnit.mK);
                else if (t >= 29.765)
                    trange = new TemperatureRange(0, 8, TemperatureUnit.mK);
                else if (t >= -38.834)
                    trange = new TemperatureRange(0, 10, TemperatureUnit.mK);
                else if (t >= -189.344)
                    trange = new TemperatureRange(0, 16, TemperatureUnit.mK);
            }
            return trange;
        }

        /// <summary>
        /// Gets the type of the SPRT.
        /// </summary>
        /// <param name="setPoints">The set points.</param>
        /// <param name="hrType">Type of the hr.</param>
        /// <param name="lrType">Type of the lr.</param>
        public static void GetSPRTType(List<double> setPoints, out SPRT_HR_Type hrType, out SPRT_LR_Type lrType)
        {
            // Splits the set points into a positive list and a non-positive list, rounded to three
            // decimals; 0.01 is skipped, so it never enters the count checks.
            List<double> listHR = new List<double>();
            List<double> listLR = new List<double>();
            foreach (var item in setPoints)
            {
                if (item == 0.01)
                    continue;
                // Both 29.765 and -38.834 share one table entry, so positive points go to the high
                // list. This means type B's 29.765 lands in listHR and never in listLR, so the B
                // pattern check below looks for it in listHR.
                if (item > 0)
                    listHR.Add(Math.Round(item, 3));
                else
                    listLR.Add(Math.Round(item, 3));
            }
            // These are the results when no pattern matches: high-range type II, and the low-range
            // value -1, which GetFixedPointValue turns into no low points.
            hrType = SPRT_HR_Type.II;
            lrType = (SPRT_LR_Type)(-1);
            // Each test needs an exact count and also a nearby set point for every listed fixed
            // point, so an extra or duplicated point rejects the pattern; III is tried before IV.
            // Example: {0.01, 29.765, -38.834} gives listHR {29.765} and listLR {-38.834}, so
            // hrType is V_1 and lrType is B.
            if (listHR.Count == 4 && HasFixedCalPoints(listHR, new List<double>() { 961.78, 660.323, 419.527, 231.928 }))
                hrType = SPRT_HR_Type.I;
            else if (listHR.Count == 3 && HasFixedCalPoints(listHR, new List<double>() { 660.323, 419.527, 231.928 }))
                hrType = SPRT_HR_Type.II;
            else if (listHR.Count == 2 && HasFixedCalPoints(listHR, new List<double>() { 419.527, 231.928 }))
                hrType = SPRT_HR_Type.III;
            else if (listHR.Count == 2 && HasFixedCalPoints(listHR, new List<double>() { 231.928, 156.599 }))
                hrType = SPRT_HR_Type.IV;
            else if (listHR.Count == 1 && HasFixedCalPoints(listHR, new List<double>() { 156.599 }))
                hrType = SPRT_HR_Type.V;
            else if (listHR.Count == 1 && HasFixedCalPoints(listHR, new List<double>() { 29.765 }))
                hrType = SPRT_HR_Type.V_1;
            // Runs whatever the high-range result was; A needs exactly two non-positive points.
            if (listLR.Count == 2 && HasFixedCalPoints(listLR, new List<double>() { -38.834, -189.344 }))
                lrType = SPRT_LR_Type.A;
            else if (listLR.Count == 1 && HasFixedCalPoints(listLR, new List<double>() { -38.834 }) && HasFixedCalPoints(listHR, new List<double>() { 29.765 }))
                lrType = SPRT_LR_Type.B;
        }

        public static bool HasFixedCalPoints(List<double> setpoints, List<double> fixedpoints)
        {
            foreach (var fixedpoint in fixedpoints)
            {
                // A fixed point counts as present when some set point lies between one degree
                // below it and the point itself. For example, 660.0 matches 660.323 but 660.5 does
                // not. One set point can satisfy several fixed points, and an empty fixedpoints
                // list returns true.
                if (!setpoints.Any(t => (t <= fixedpoint && t >= fixedpoint - 1)))
                {
                    return false;
                }
            }
            return true;
        }

        public override string GetOutputRangeUnit()
        {
            // A resistance unit, matching the resistance gear reported by PresentMeasuringGear.
            return "Ω";
        }


    }
}
