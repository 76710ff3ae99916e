/*
 * Describes a blood pressure instrument under test, built on the pressure gauge model. The uut
 * constructor, ParseUUT and CreateInstance each reset the accuracy to verification level, taking
 * the first entry of the global sphygmomanometer accuracy list. The meter-or-gauge choice is
 * stored as the record's sub-type ID. Tolerance is a fixed 0.5 kPa converted to the range unit,
 * and resolution depends only on whether the input unit is mmHg.
 */
using System;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using PressureRange = Cal2.MetrologyBase.PressureRange;
using Cal2.Util;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 血压计
    /// </summary>
    [Serializable]
    public class SphygmomanometerInfo : PressureGaugeInfo
    {
        private SphygmomanometerType _BloodPressureInstrumentType = SphygmomanometerType.BloodPressureMeter;
        public SphygmomanometerType BloodPressureInstrumentType
        {
            get { return _BloodPressureInstrumentType; }
            set { this.SetPropertyValue(ref _BloodPressureInstrumentType, value, "BloodPressureInstrumentType"); }
        }

        /// <summary>
        /// 血压计
        /// </summary>
        public SphygmomanometerInfo()
        {
        }

        public SphygmomanometerInfo(UUT uut)
            :base(uut)
        {
            // Set after base(uut), so it replaces any accuracy read during base construction;
            // AccuracyList needs at least one entry.
            this.Accuracy = new PressureAccuracy() { Type = AccuracyType.VerificationLevel, FSPercent = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.Sphygmomanometer.Accuracy.AccuracyList[0] };
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);

            // Any sub-type ID other than the meter's is treated as a gauge.
            this.BloodPressureInstrumentType = uut.UUTSubTypeID == SphygmomanometerType.BloodPressureMeter.UUTTypeID ?
                SphygmomanometerType.BloodPressureMeter : SphygmomanometerType.BloodPressureGauge;

            this.Accuracy = new PressureAccuracy() { Type = AccuracyType.VerificationLevel, FSPercent = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.Sphygmomanometer.Accuracy.AccuracyList[0] };
        }

        /// <summary>
        /// 将模型对象转换为数据对象，以便保存到数据库
        /// </summary>
        public override UUT ConvertToUUT()
        {
            // The sub-type ID is written to this.UUT and that object is returned, not the value
            // base.ConvertToUUT returns.
            base.ConvertToUUT();

            this.UUT.UUTSubTypeID = BloodPressureInstrumentType.UUTTypeID;

            return this.UUT;
        }

        public override double GetTolerance(double setPoint,double refValue)
        {
            // The result is 0.5 kPa expressed in the range's unit. It is rounded by RoundDouble45
            // to one digit more than GetDataDigits gives for the resolution. setPoint and refValue
            // are not used, so the band is the same at every point.
            return DecimalDigitsRound.RoundDouble45(Pressure.ConvertTo(new Pressure(0.5, "kPa"), this.Range.Unit).P, DecimalDigitsRound.GetDataDigits(this.Resolution) + 1);
        }

        /// <summary>
        /// 创建默认的血压计
        /// </summary>
        /// <returns></returns>
        public static SphygmomanometerInfo CreateInstance(UUTConfiguration uutProfile)
        {
            // A cached model for the sphygmomanometer type is reused if one exists. Otherwise a
            // gauge-sensor meter with a 0 to 38 kPa range and a resolution of 0.5 is built. In
            // both cases, accuracy and service condition are then overwritten from the global
            // parameters.
            UUTType type = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTType(UUTTypeConstant.P_SPHYGMOMANOMETER);
            SphygmomanometerInfo uutModel = UUTBaseInfo.CacheLoad(type) as SphygmomanometerInfo;
            if (uutModel == null)
            {
                uutModel = new SphygmomanometerInfo();
                uutModel.UUTType = type;
                uutModel.SensorType = PressureSensorType.G;
                uutModel.Range = new PressureRange(0, 38, PressureUnit.kPa);
                uutModel.BloodPressureInstrumentType = SphygmomanometerType.BloodPressureMeter;
                uutModel.Resolution = 0.5;
            }
            uutModel.Accuracy = new PressureAccuracy() { Type = AccuracyType.VerificationLevel, FSPercent = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.Sphygmomanometer.Accuracy.AccuracyList[0] };
            uutModel.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            return uutModel;
        }

        /// <summary>
        /// 获取分辨力
        /// </summary>
        /// <returns></returns>
        public override double GetResolution()
        {
            // Returns 2 when the record's input unit is mmHg and 0.5 for any other unit; the
            // Resolution property is not consulted.
            double resolution = 0.5;
            if (this.UUT.InputSignalUnitObject == PressureUnit.mmHg)
                resolution = 2;
            return resolution;
        }
    }
}
