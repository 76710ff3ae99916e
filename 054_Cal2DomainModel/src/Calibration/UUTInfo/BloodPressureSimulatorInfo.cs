/*
 * Adds a blood pressure simulator's extended info to the pressure gauge model, copying it between
 * the UUT record and this object alongside the base fields.
 */
using System;
using Cal2.MetrologyBase.PressureRegulator;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    /// <summary>
    /// 血压模拟器被测信息类
    /// </summary>
    [Serializable]
    public class BloodPressureSimulatorInfo : PressureGaugeInfo
    {
        private BloodPressureSimulatorExtendInfo _BloodPressureSimulatorExtendInfo;

        public BloodPressureSimulatorExtendInfo BloodPressureSimulatorExtendInfo
        {
            get => _BloodPressureSimulatorExtendInfo;
            set => SetPropertyValue(ref _BloodPressureSimulatorExtendInfo, value, () => BloodPressureSimulatorExtendInfo);
        }

        

        public BloodPressureSimulatorInfo()
        {


        }

        public BloodPressureSimulatorInfo(UUT uut) : base(uut)
        {

        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            // Read from the UUT property, not the uut argument, after the base parse has run.
            BloodPressureSimulatorExtendInfo = UUT.BloodPressureSimulatorExtendInfo;


        }

        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            // Written after the base conversion, so the returned UUT carries the extended info.
            UUT.BloodPressureSimulatorExtendInfo = BloodPressureSimulatorExtendInfo;
            return UUT;
        }
    }
}
