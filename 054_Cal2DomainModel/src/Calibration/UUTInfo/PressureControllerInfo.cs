/*
 * Builds pressure controller records, which reuse all the gauge fields and UUT mapping of the base
 * gauge class. The factory prefers a cached instance for the controller type and fills in defaults
 * only when no instance is cached. The resolution override derives a decimal step from the range
 * bounds instead of using the base lookup table.
 */
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable()]
    public class PressureControllerInfo : PressureGaugeInfo
    {
        public PressureControllerInfo()
            : base()
        {

        }

        public PressureControllerInfo(UUT uut)
            : base(uut)
        {

        }

        public static PressureControllerInfo CreateInstance(UUTConfiguration uutProfile)
        {
            UUTType uutType = UUTTypeHelper.GetUUTType(UUTType.PressureController);
            // A cached instance keeps its stored values and skips the defaults below, but its
            // ServiceCondition is still reset at the end.
            PressureControllerInfo obj = UUTBaseInfo.CacheLoad(uutType) as PressureControllerInfo;
            if (obj == null)
            {
                obj = new PressureControllerInfo();
                obj.UUTType = uutType;
                obj.SensorType = PressureSensorType.G;
                obj.Range = new Cal2.MetrologyBase.PressureRange(0, 100, PressureUnit.kPa);
                // The profile must list at least one accuracy type, because the first entry is
                // taken by index.
                obj.Accuracy = new PressureAccuracy()
                {
                    //預設準度種類使用 UUTProfile的CMC準度
                    Type = uutProfile.GetAccuracyTypeList()[0],
                    FSPercent = 0.01
                };
                obj.Resolution = 0.1;



            }
            obj.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return obj;
        }
        public override double GetResolution()
        {
            if (Range == null || !Range.IsValidRange()) return double.NaN;
            // The bound with the larger magnitude sets the digit count, e.g. -200 to 50 uses 200.
            // If GetDigits returns 3, the step is 1/10^3 = 0.001, which is also stored in
            // Resolution.
            int digit = DataLengthRound.GetDigits(Math.Abs(Range.Down.P) < Math.Abs(Range.Up.P) ? Math.Abs(Range.Up.P) : Math.Abs(Range.Down.P), 6);
            return Resolution = (double)(1 / Math.Pow(10, digit));
        }
    }
}
