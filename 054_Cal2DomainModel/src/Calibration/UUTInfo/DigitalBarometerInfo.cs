/*
 * Models a digital barometer under test, supplying cached or default settings and deriving its
 * resolution from the size of the range.
 */
using System;
using System.Linq.Expressions;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class DigitalBarometerInfo : PressureGaugeInfo
    {
        public DigitalBarometerInfo()
        {

        }

        public DigitalBarometerInfo(UUT uut) : base(uut)
        {

        }

        public static DigitalBarometerInfo CreateInstance(Cal2.DomainModel.TestConfiguration.UUTConfiguration uutProfile)
        {
            // A cached instance is reused. Otherwise defaults are sensor type A, 0–100 kPa, the
            // profile's first accuracy type at 0.01, and resolution 0.1. The service condition is
            // refreshed on both paths.
            UUTType uutType = UUTTypeHelper.GetUUTType(UUTTypeConstant.P_DIGITAL_BAROMETER);
            if (!(CacheLoad(uutType) is DigitalBarometerInfo digitalBarometerInfo))
            {
                digitalBarometerInfo = new DigitalBarometerInfo();
                digitalBarometerInfo.UUTType = uutType;
                digitalBarometerInfo.SensorType = PressureSensorType.A;
                digitalBarometerInfo.Range = new PressureRange(0, 100, PressureUnit.kPa);
                digitalBarometerInfo.Accuracy = new PressureAccuracy
                {
                    Type = uutProfile.GetAccuracyTypeList()[0],
                    FSPercent = 0.01
                };
                digitalBarometerInfo.Resolution = 0.1;

            }
            digitalBarometerInfo.ServiceCondition = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            return digitalBarometerInfo;
        }

        public override double GetResolution()
        {

            // A missing or invalid range gives NaN and leaves Resolution unchanged.
            if (Range == null || !Range.IsValidRange())
                return double.NaN;
            // The larger absolute bound goes to DataLengthRound.GetDigits with 6, and the returned
            // count n gives resolution 10^-n (a result of 3 gives 0.001). That value is also
            // stored in Resolution.
            int num = DataLengthRound.GetDigits(System.Math.Abs(Range.Down.P) < Math.Abs(Range.Up.P)
                    ? Math.Abs(Range.Up.P)
                    : Math.Abs(Range.Down.P), 6);
            return Resolution = (double)(1.0 / Math.Pow(10.0, num));
        }
    }
}
