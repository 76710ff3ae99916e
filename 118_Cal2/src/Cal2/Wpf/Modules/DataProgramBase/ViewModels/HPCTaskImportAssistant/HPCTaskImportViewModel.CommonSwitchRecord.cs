/*
 * Fills a calibration record for a pressure switch from one imported task and its test result,
 * writing onto the record instance that the caller passes in. The device-info part sets type,
 * name, serial or looked-up details, range, resolution, sensor type, profile and accuracy. The
 * calibration-info part sets record number, interval, remark, norms, business type, dates and
 * ambient readings. The accuracy step may also add the value to the global custom accuracy list
 * and save that list to settings.
 */
using System;
using Cal2.DomainModel.Calibration;
using System.Collections.ObjectModel;
using Selbera.Comm.Devices.HPCTask;
using Cal2.DomainModel;
using Cal2.MetrologyBase;
using Cal2.DomainModel.Calibration.UUTInfo;
using System.Linq;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Common;
using Cal2.DataAccess;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.ModuleBase.Configuration;
using Selbera.Comm.Data.Common;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel:TaskImportBaseViewModel
    {
        /// <summary>
        /// Mutates and returns the same record; the order matters because the accuracy and
        /// business-type steps read the UUTConfiguration loaded earlier, and the due date reads the
        /// calibration date and interval set just before it.
        /// </summary>
        private CalibrationRecord CommonSwitchRecord(CalibrationRecord calibrationRecord, DIInstrumentPressureSwitch taskCommonInfo, DITestResultInfo TestInfo)
        {
            #region UUTInfo

            // UUTInfo is replaced with a PressureSwitchInfo first, so every later "as
            // PressureSwitchInfo" cast in this method yields that object.
            calibrationRecord.UUTInfo = new PressureSwitchInfo();
            //UUT类型：压力检测开关
            calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100400).FirstOrDefault();
            //被检设备分类
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
            // 被检设备设备名称
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            // 被检设备校准系统中的ID号
            calibrationRecord.UUTInfo.UUTID = taskCommonInfo.Id.ToString("N");

            // When the search is off, only the serial number is copied; otherwise the serial is
            // passed to GetUUTDetailInfo to fill the device details.
            if (IsNotSearchUUT)
            {              
                // 被检仪器 出厂编号
                calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;               
            }
            else
            {
                GetUUTDetailInfo(calibrationRecord, taskCommonInfo.SN);
            }

            // 被检仪器 量程
            double min = floatToDouble(taskCommonInfo.InputInfo.LRV);
            // Range bounds come from the task's float LRV/URV, converted to double and paired with
            // the input unit's name.
            double max = floatToDouble(taskCommonInfo.InputInfo.URV);
            (calibrationRecord.UUTInfo as PressureSwitchInfo).Range = new PressureRange(min, max, taskCommonInfo.InputInfo.Unit.Name);
            // 被检仪器 分辨率
            (calibrationRecord.UUTInfo as PressureSwitchInfo).Resolution = DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.InputInfo.Resolution, 7);
            // 压力类型
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                // Pressure types not matched by these cases leave SensorType at the value the new
                // PressureSwitchInfo starts with.
                case PressureType.Absolute:
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.A;
                    break;
                case PressureType.Difference:
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.D;
                    break;
                case PressureType.Gauge:
                    (calibrationRecord.UUTInfo as PressureSwitchInfo).SensorType = PressureSensorType.G;
                    break;
            }

            //  被检仪器 配置
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // The default profile is wrapped in one-element collections because the init and
            // settings loaders take a collection of configurations.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            // Assigned after both loaders have run, so the record uses the item list they
            // prepared.
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy = new PressureAccuracy();

            // A JJG profile gives a verification-level accuracy; any other standard type gives
            // full-span.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.VerificationLevel;
            else
                (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.Type = AccuracyType.FullSpan;
            (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.AccuracyFS, 7);

            (calibrationRecord.UUTInfo as PressureSwitchInfo).AccuracyStr = (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.ToString();

            // AccuracyStr is built after Type and FSPercent are set, so the text matches both.
            try
            {
                // First() throws when no configured accuracy lies within 0.00001 of FSPercent;
                // e.g. 0.25 matches a listed 0.25 but 0.3 with no entry throws and falls to the
                // catch.
                double accuracy = GlobalParam.Instance.PressureSwitch.Accuracy.AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent) < 0.00001).First();

            }
            catch
            {
                // Any exception from the lookup lands here: the new accuracy is appended to the
                // custom list so it is known for later records.
                GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as PressureSwitchInfo).Accuracy.FSPercent);
                var sys = new SystemSetDAO("", "CalSettings");
                // The whole custom list is saved as one string joined with ":" under the
                // CalSettings section.
                sys.SetValue("", "CalSettings", "CustomAccuracyList", "SwitchPressureGauge", DataConverter.JoinWithIC(GlobalParam.Instance.PressureSwitch.Accuracy.CustomAccuracyList.ToArray(), ":"));
                sys.Save();
            }

            (calibrationRecord.UUTInfo as PressureSwitchInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;

            (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateSetPoint = RegulateType.UnRegulate;
            (calibrationRecord.UUTInfo as PressureSwitchInfo).RegulateDifferentGap = RegulateType.UnRegulate;
            #endregion UUTInfo

            #region CalInfo

            // Without the plugin, the record number is P06Prefix plus the next serial for this
            // class and type, or P06Prefix plus the device name when no serial is returned.
            if (!UserPluginProfile.EnabledGetRecordNo)
            {
                SerialNumber serial = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                if (serial != null)
                    calibrationRecord.CalibrationInfo.RecordNo = (P06Prefix + serial.CurrentSerialNumberString);
                else
                    calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskCommonInfo.DeviceName;
            }
            else
            {
                calibrationRecord.CalibrationInfo.RecordNo = Cal2.UserPlugin.UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
            }
            
            // Interval value and date type come from the global pressure-switch settings rather
            // than from the task.
            calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PressureSwitch.CalIntervalValue;
            calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PressureSwitch.CalIntervalDateTypeID;

            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();

            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;
            // Only the first norm supplies the code and name shown on the record; the serializable
            // list holds every norm, including the first.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt<IndustryNorm>(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (IndustryNorm norm in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm sin = new SerializableIndustryNorm(norm);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(sin);
                }
            }

            // JJG profiles are verification work, whose calibration mode follows the global
            // setting; all other standards are calibration with the mode forced on.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                if (GlobalParam.Instance.IsCalibrationMode)
                    calibrationRecord.JJGCalibrationMode = true;
                else
                    calibrationRecord.JJGCalibrationMode = false;
            }
            else
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = true;
            }

            // Creation time comes from the task, while the calibration date is the test's
            // execution time.
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;

            // CalIntervalValue.Value throws if the interval value is null.
            calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            
            // Ambient readings are kept as text through their default ToString formatting.
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();
            #endregion CalInfo
            return calibrationRecord;
        }
    }
}
