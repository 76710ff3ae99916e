using System.Runtime.Remoting.Messaging;
using Cal2.DomainModel.Calibration.TestData.AirBag;
using Cal2.DomainModel.Calibration.TestData.PressureRegulator;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.NitrogenFillingMachineFor200BarHighPressure;
using System.Resources;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.Util;
using Cal2.DomainModel.Calibration.TestData.Glass;
using Cal2.DomainModel.Calibration.TestData.LoadFloat;
using Cal2.DomainModel.Calibration.TestData.WeightSet;
using Cal2.DomainModel.Calibration.TestData.LifeTestMachine;
using Cal2.DomainModel.Calibration.TestData.MeterRelay.JJG602_2013;
using Cal2.DomainModel.Calibration.Profiles.MeterRelay.JJG99_2013;
using Cal2.DomainModel.Calibration.TestData.MeterRelay.JJG859_2015;
using Cal2.DomainModel.Calibration.Profiles.MeterRelay.JJG103_2013;
using Cal2.DomainModel.Calibration.Profiles.NitrogenFillingMachineFor200BarHighPressure;
using Cal2.DomainModel.Calibration.TestData.ScrewPump;
using Cal2.DomainModel.Calibration.TestData.VacuumGaugePackage;
using Cal2.DomainModel.Calibration.TestData.ElectricAdjustableRange;
using Cal2.MetrologyBase.Device;
using Cal2.DomainModel.BlackBox.EMS;
using Cal2.DomainModel.Calibration.TestData.BridgeConverter;
using Cal2.DomainModel.Calibration.TestData.Database;
using Cal2.DomainModel.Calibration.TestData.DigitalPressGauge;
using Cal2.DomainModel.Calibration.TestData.ElectricVacuumGauge;
using Cal2.DomainModel.Calibration.TestData.LaserGyro;
using Cal2.DomainModel.Calibration.TestData.LiquidPressureCalibration;
using Cal2.DomainModel.Calibration.TestData.MeterRelay.JJG48_2013;
using Cal2.DomainModel.Calibration.TestData.MeterRelay.JJG99_2013;
using Cal2.DomainModel.Calibration.TestData.MeterRelay.JJG478_2015;
using Cal2.DomainModel.Calibration.TestData.MeterStandardDeviceInternalWiringChecker;
using Cal2.DomainModel.Calibration.Profiles.MeterRelay.JJG859_2015;
using System.Reflection.Emit;
using Cal2.DomainModel.Calibration.TestData.TurboMolecularVacuumPump;
using Cal2.DomainModel.Calibration.Profiles.Database;
using Cal2.DomainModel.Calibration.TestData.Vacuum;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.TestData.TemperatureRefrigeratedCirculator;
using Cal2.DomainModel.Calibration.Profiles.HygrothermogrphMachine;
using Cal2.DomainModel.Calibration.TestData.IpConvert;
using Cal2.DomainModel.Calibration.TestData.LoadForceMachine;
using Cal2.DomainModel.Calibration.Profiles.FlowmeterCalibration;
using Cal2.DomainModel.Calibration.TestData.FlowmeterCalibration;
using Cal2.DomainModel.Calibration.Profiles.RenewableFuelElectricity;
using Cal2.DomainModel.Calibration.TestData.RenewableFuelElectricity;
using Cal2.DomainModel.Calibration.TestData.SpeedNoteWatch;
using Cal2.DomainModel.Calibration.TestData.Metrology;
using Cal2.DomainModel.Calibration.TestData.Metrology.JJG781_2017;
using Cal2.DomainModel.Calibration.TestData.HydraulicPressureCalibration;
using Cal2.DomainModel.Calibration.TestData.TorqueSpannerCenter;
using Cal2.DomainModel.Calibration.TestData.PressureGaugeUpWell;
using Cal2.DomainModel.Calibration.TestData.LoadForceMachineSpringCalibration;
using Cal2.DomainModel.Calibration.TestData.ModularLoadForceMachine;
using Cal2.DomainModel.Calibration.TestData.ASCAI_Automatic_Dilution_System;

namespace Cal2.DomainModel.Calibration.CalibrationBriefReport
{
    /// <summary>
    /// 简要报告（JJG1084_2013_QYJ)气压计
    /// </summary>
    public class CalibrationBriefReport_JJG1084_2013_QYJ : CalibrationBriefReportBase
    {
        /// <summary>
        /// Barometer summary. It holds verdicts for appearance, function, reading error, hysteresis
        /// and stability, then the maximum and tolerance figures.
        /// </summary>
        public override string GetReport(CalibrationRecord record)
        {
            if (record == null)
                return string.Empty;
            JJG1084_2013_TestData testDataTemp = record.TestData as JJG1084_2013_TestData;
            if (testDataTemp == null)
                return string.Empty;

            // In this summary each maximum comes before its tolerance, the reverse of the
            // regulator summaries. The key array follows the same order, so the two arrays must be
            // changed together.
            string[] value = new string[] { 
                testDataTemp.TestItemOfAppearanceCheck.ToString(),
                testDataTemp.TestItemOfFunction.ToString(),
                testDataTemp.TestItemOfReadingError.ToString(),
                testDataTemp.TestItemOfHysteresisError.ToString(),
                testDataTemp.TestItemOfStability.ToString(),
                testDataTemp.MaxStabilityValueErrorStr,
                testDataTemp.ToleranceOfStabilityStr,
                testDataTemp.MaxReadingErrorStr,
                testDataTemp.ToleranceOfReadingStr,
                testDataTemp.MaxHysteresisErrorStr,
                testDataTemp.ToleranceOfHysteresisErrorStr
            };
            // Key names match those used by other summaries for the same quantities, such as
            // ReadingE and TOfReadingE. Readers can therefore look up these items by key without
            // knowing the instrument type.
            string[] key = new string[] { "Appearance", "Function", "ReadingE", "HysteresisE", "Stability",
                "MaxStabilityE","TOfStabilityE","MaxReadingE","TOfReadingE","MaxHysteresisE","TOfHysteresisE"};
            // The base install location comes first. The separator is added only when that part is
            // non-empty.
            string baseInfo = base.GetReport(record);

            return string.IsNullOrEmpty(baseInfo) ? ConnectKeysandValues(key, value) : baseInfo + SEPARATORONE + ConnectKeysandValues(key, value);
        }
    }
}
