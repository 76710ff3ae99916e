/*
 * Builds a pressure-switch calibration record from an imported task's instrument info and test
 * result. It sets the identity, range, resolution and sensor type. It then loads the default UUT
 * profile and its calibration item settings, and derives the accuracy type from that profile's
 * standard type. An accuracy value not found in the built-in list is added to the custom accuracy
 * list and saved to the system settings. Finally it fills in the record number, calibration
 * interval, industry norms, business type, dates and environment values. The order matters: the
 * UUT type is needed to pick the profile, the profile decides accuracy type, norms and business
 * type, and the interval must be set before the due date is computed.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Cal2.Windows.Mvvm;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase;
using System.Dynamic;
using System.Windows;
using Cal2.Util;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase.Controls;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess.Config;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        #region CommonSwitch
        /// <summary>
        /// Fills the passed record in place and returns that same instance.
        /// </summary>
        private CalibrationRecord CommonSwitchRecord(CalibrationRecord calibrationRecord,
            Selbera.Comm.Devices.HPCTask.DIInstrumentPressureSwitch taskCommonInfo,
            Selbera.Comm.Devices.HPCTask.DITestResultInfo TestInfo)
        {
            // Every later cast to PressureSwitchInfo depends on this assignment; without it the
            // casts would yield null.
            calibrationRecord.UUTInfo = new PressureSwitchInfo();
            // FirstOrDefault gives null when no entry has ID 100400.
            calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100400).FirstOrDefault();

            calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(100);

            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;
            // LFS and HFS become the lower and upper bounds of the range, which carries the input
            // unit's name.
            double LFS = floatToDouble(taskCommonInfo.InputInfo.LRV);
            double HFS = floatToDouble(taskCommonInfo.InputInfo.URV);
            (calibrationRecord.UUTInfo as PressureSwitchInfo).Range = new PressureRange(LFS, HFS, taskCommonInfo.InputInfo.Unit.Name);
            (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = DecimalDigitsRound.RoundDouble45(taskCommonInfo.InputInfo.Resolution, 7);
            // A pressure type other than these three leaves SensorType unset.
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

			// The profile is looked up by the UUT type chosen above, so that assignment must come
			// first.
			calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);

			// Both calls get a one-element collection wrapping this profile, and only afterwards
			// is its CalibrationItemList taken as the record's item configuration.
			CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
			GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy = new PressureAccuracy();
            // JJG profiles use a verification-level accuracy; every other standard type uses full
            // span.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.VerificationLevel;
            else
			    (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.FullSpan;
            (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
            (calibrationRecord.UUTInfo as PressureSwitchInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.ToString();
            // f only serves the lookup. First throws when no AccuracyList entry lies within
            // 0.00001 of FSPercent, and the catch treats any such failure as "not listed". For
            // example, if 0.25 is in the list nothing happens; if 1.6 is not, it is appended and
            // saved. Only AccuracyList is searched before appending to CustomAccuracyList.
            double f;
            try
            {
                f = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent) < 0.00001).First();
            }
            catch 
            {
                GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent);

                SystemSetDAO sset = new SystemSetDAO("", "CalSettings");
                // The whole custom list is joined with ":" and written under CustomAccuracyList in
                // the SwitchPressureGauge entry of CalSettings.
                sset.SetValue("", "CalSettings", "CustomAccuracyList", "SwitchPressureGauge", GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));
                sset.Save(); //保存系统设置     
            }

			(calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
			(calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
			(calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;

            // When the plugin does not supply record numbers, the number comes from the
            // serial-number store for this class and type. If no serial number is returned, the
            // device name is used instead; both are prefixed with P06Prefix.
            if (!UserPlugs.UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
            {
                SerialNumber result = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                if (result != null)
                    calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + result.CurrentSerialNumberString;
                else
                    calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskCommonInfo.DeviceName;
            }
            else
            {
                // With the plugin enabled, its helper alone decides the record number, and no
                // prefix is added.
                calibrationRecord.CalibrationInfo.RecordNo = UserPlugin.UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
            }


			// The interval comes from the global pressure-switch settings. Its Value is read
			// unconditionally when computing the due date below.
			calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PressureSwitch.CalIntervalValue;
			calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PressureSwitch.CalIntervalDateTypeID ;
			calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;
            // The first norm provides the code and name, and every norm is wrapped into the
            // serializable list. With no norms, these fields are left untouched.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm vv = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(vv);
                }
            }
            // JJG profiles become verification, and the JJG calibration-mode flag follows the
            // global IsCalibrationMode setting. Other standards become calibration with the flag
            // set to true.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.CalibrationInfo.BusinessType = DomainModel.TestConfiguration.BusinessType.Verification;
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
                calibrationRecord.CalibrationInfo.BusinessType=DomainModel.TestConfiguration.BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = true;
            }
            // The creation date comes from the task, while the calibration date comes from the
            // test execution time.
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;
            // The due date is derived from the calibration date using the interval value and date
            // type set above.
            calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate,
                calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Temperature and humidity are stored as text via ToString.
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();
            return calibrationRecord;
        }
        #endregion
    }
}
