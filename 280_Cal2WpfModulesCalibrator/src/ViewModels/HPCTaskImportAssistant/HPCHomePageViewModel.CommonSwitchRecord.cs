/*
 * Builds a pressure switch calibration record from an imported HPC task. The task's device name,
 * serial number, range, resolution, pressure type and accuracy fill a new PressureSwitchInfo. A
 * default UUT profile for the switch type then supplies the calibration items, industry norms and
 * standard type. That standard type later decides both the accuracy kind and the business type, so
 * the profile must be loaded before those branches run. An accuracy not already in the shared list
 * is added and saved to settings, and the record number, interval, dates and ambient readings are
 * filled last.
 */
namespace Cal2.Wpf.Modules.Calibrator.ViewModels.HPCTaskImportAssistant
{
    using Cal2.DataAccess;
    using Cal2.DataAccess.Config;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel;
    using Cal2.DomainModel.Common;
    using Cal2.DomainModel.Calibration;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.DomainModel.TestConfiguration;
    using Cal2.MetrologyBase;
    using Cal2.Util;
    using Cal2.Wpf.Business.Helper;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.Configuration;
    using Cal2.Wpf.ModuleBase.EmbedTools;
    using System.Linq;
    using System;
    using System.Collections.ObjectModel;
    using Selbera.Comm.Devices.HPCTask;

    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// Changes and returns the record passed in. Its CalibrationInfo must already exist,
        /// because it is written to here without being created.
        /// </summary>
        CalibrationRecord CommonSwitchRecord(CalibrationRecord calibrationRecord, DIInstrumentPressureSwitch taskCommonInfo, DITestResultInfo TestInfo)
        {
            // Replaces any existing UUT info; every later cast to PressureSwitchInfo relies on
            // this assignment.
            calibrationRecord.UUTInfo = new PressureSwitchInfo();

            // Takes the first entry whose ID is the pressure switch constant, or null if none
            // matches. The default profile lookup below is keyed on this value.
            calibrationRecord.UUTInfo.UUTType =
                uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == UUTTypeConstant.P_SWITCHES).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(UUTClassificationConstant.PRESSURE_INSTRUMENTS);
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;
            // Both task limits pass through floatToDouble before building the range, which keeps
            // the unit name as the task gives it.
            double r_TaskLRV = floatToDouble(taskCommonInfo.InputInfo.LRV);
            double r_TaskURV = floatToDouble(taskCommonInfo.InputInfo.URV);
            (calibrationRecord.UUTInfo as PressureSwitchInfo).Range = new PressureRange(r_TaskLRV, r_TaskURV, taskCommonInfo.InputInfo.Unit.Name);
            (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = DecimalDigitsRound.RoundDouble45(taskCommonInfo.InputInfo.Resolution, 7);
            // A pressure type outside these three cases leaves SensorType at whatever
            // PressureSwitchInfo sets by default.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case Selbera.Comm.Data.Common.PressureType.Absolute:
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.A;
                    break;
                case Selbera.Comm.Data.Common.PressureType.Differential:
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.D;
                    break;
                case Selbera.Comm.Data.Common.PressureType.Gauge:
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.G;
                    break;
            }
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // Init runs before the settings load. Both receive new one-item collections holding
            // the same configuration object, whose CalibrationItemList is then handed to the
            // record.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy = new PressureAccuracy();


            // JJG profiles express accuracy as a verification level and all others as full span.
            // Either way, FSPercent holds the task's value rounded to seven decimals.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.VerificationLevel;
            }
            else
            {
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.FullSpan;
            }
            (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
            (calibrationRecord.UUTInfo as PressureSwitchInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.ToString();
            try
            {
                // Acts only as a membership test, and the result is discarded. First throws when
                // no stored accuracy lies within 0.00001 of FSPercent, which sends control to the
                // catch block. For example, 0.25 matches a listed 0.25, while 0.3 with no listed
                // 0.3 is treated as new.
                double result = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent) < 0.00001).First();
            }
            catch
            {
                // An unlisted accuracy is appended to the shared custom list. The whole list is
                // then written to settings joined with colons and saved, so it persists beyond
                // this import.
                GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent);
                SystemSetDAO dataAccessSystemSetDAO = new SystemSetDAO(string.Empty, "CalSettings");
                dataAccessSystemSetDAO.SetValue(string.Empty, "CalSettings", "CustomAccuracyList", "SwitchPressureGauge", GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.AsEnumerable().ToArray().JoinWithIC(":"));
                dataAccessSystemSetDAO.Save();
            }

            (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
            (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;

            // If SetRecordNo leaves the number empty, the prefix followed by the device name is
            // used instead.
            SnHelper.SetRecordNo(calibrationRecord, P06Prefix);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskCommonInfo.DeviceName;

            // The period lookup uses the finished UUT info. With no match, any interval already on
            // the record is kept.
            CalibratingPeriodDefinition calibratingPeriodDefinition = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (calibratingPeriodDefinition != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = calibratingPeriodDefinition.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = calibratingPeriodDefinition.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetData();

            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;

            // The first norm supplies the record's code and name, and every norm is copied into a
            // fresh serializable list. With no norms, these fields keep their previous values.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (IndustryNorm o in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm t = new SerializableIndustryNorm(o);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(t);
                }
            }

            // A JJG profile makes the record a verification whose calibration mode follows the
            // global setting. Any other standard makes it a calibration with the mode always set
            // to true.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                if (GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.JJGCalibrationMode = true;
                }
                else
                {
                    calibrationRecord.JJGCalibrationMode = false;
                }
            }
            else
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = true;
            }
            // The creation date comes from the task and the calibration date from the test run;
            // the latter is also the base for the due date below.
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;
            // The due date is computed only when an interval is set, which it is not if no period
            // definition matched above and the record had no value to begin with.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = Cal2.DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Temperature and humidity are stored as text. The temperature unit comes from the
            // default ambient temperature, not from the test data.
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();

            // The same instance that was passed in, now filled.
            return calibrationRecord;
        }
    }
}
