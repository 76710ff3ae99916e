/*
 * Describes a bimetal thermometer under test. It measures through the auto-range switch gear only
 * and requires estimated readings. When the accuracy is a regular level, the indication-error
 * tolerance comes from the measuring span. Other accuracy types use the base thermometer logic.
 */
using System;
using System.Collections.Generic;
using Cal2.Device.Base;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase.Temperatures.Conversions;
using Cal2.Util;
using Cal2.DomainModel.Temperatures;
using Cal2.Device.Base.Multimeters;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class BimetalThermometerInfo : ThermometerInfo
    {
        /// <summary>
        /// A new list is built on each read, so a caller that changes it affects nothing else; its
        /// one entry is the auto-range switch gear.
        /// </summary>
        public override List<MeasuringGearBase> MeasuringItem
        {
            get
            {
                return new List<MeasuringGearBase>() { SwitchMeasuringGear.AutoRange };
            }
        }

        public override MeasuringGearBase PresentMeasuringGear
        {
            get { return SwitchMeasuringGear.AutoRange; }
        }

        public override bool IsNeedEstimateReading
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 双金属温度计
        /// </summary>
        public BimetalThermometerInfo()
        {

        }

        public BimetalThermometerInfo(UUT uut)
            : base(uut)
        {
        }

        /// <summary>
        /// 获取示值误差的公差范围
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override TemperatureRange GetTolerance(Cal2.MetrologyBase.Temperatures.Temperature t)
        {
            // Example: a range of 0 to 100 with a level value of 1.5 gives an offset of 100 × 1.5
            // × 0.01 = 1.5, so the tolerance is −1.5 to +1.5 in the range's unit. Math.Abs keeps
            // the offset positive if the span comes out negative. The temperature t is not used
            // here, so the band is the same at every point.
            if (this.Accuracy.Type == TemperatureAccuracyType.RegularLevel)
            {
                double offset = Math.Abs(this.MeasureRange.GetSpan()) * this.Accuracy.Value * 0.01;
                return new TemperatureRange(-offset, offset, this.MeasureRange.Unit);
            }
            else
            {
                return base.GetTolerance(t);
            }
        }
    }
}
