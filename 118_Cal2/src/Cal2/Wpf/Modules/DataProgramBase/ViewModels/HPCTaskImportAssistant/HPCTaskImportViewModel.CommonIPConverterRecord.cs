/*
 * Fills a calibration record for an electrical-to-pressure converter from an imported task's
 * device data and test result. It works in three stages: device parameters, then the record
 * header, then the as-found and as-left test data. The device stage replaces UUTInfo with an
 * IPConvertersInfo that every later cast depends on. It also loads the default profile for the
 * device type, and that profile's StandardType picks the accuracy type, the business type and the
 * calibration mode. The record passed in is changed in place and returned, and an accuracy missing
 * from the global grade list is added to global settings and saved.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using System.Windows;
using System.Collections.ObjectModel;

using Cal2.MetrologyBase;
using Cal2.DomainModel;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.TestConfiguration;
using Cal2.UserPlugin;
using Cal2.UserPlugs;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Modules.DataProgramBase.Views;
using Cal2.Wpf.Business.Base;
using Cal2.Util;
using Selbera.Comm.Core;
using Selbera.IO.USB;
using CalDevice = Cal2.Wpf.Modules.LabDevices.Device.CalDevice;
using CalDevices = Cal2.Wpf.Modules.LabDevices.Device.CalDevices;
using Selbera.Comm.Devices.HPCTask;
using System.Windows.Controls;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Data.Common;
using Cal2.Wpf.Modules.DataProgramBase.Views.HPCTaskImportAssistant;
using Cal2.Wpf.ModuleBase.Configuration;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    public partial class HPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 电气转换器的记录信息
        /// </summary>
        /// <param name="calibrationRecord">记录信息体</param>
        /// <param name="taskCommonInfo">任务中的设备信息</param>
        /// <param name="TestInfo">测试结果信息</param>
        /// <returns>返回记录信息体</returns>
        private CalibrationRecord CommonIPConverterRecord(CalibrationRecord calibrationRecord, DIInstrumentIPConverter taskCommonInfo, DITestResultInfo TestInfo)
        {
            #region 设备参数

            calibrationRecord.UUTInfo = new IPConvertersInfo();
            // FirstOrDefault yields null when uutTypeList has no entry with this ID, yet the
            // profile lookup, record number and serial number steps below all read UUTType.
            calibrationRecord.UUTInfo.UUTType = uutTypeList.Where(t => t.UUTTypeID == 1001100).AsEnumerable().FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);

            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;//设备名称
            // The "N" format writes the Guid as 32 hex digits with no hyphens.
            calibrationRecord.UUTInfo.UUTID = taskCommonInfo.Id.ToString("N");//设备ID

            // With IsNotSearchUUT set, the serial number is copied straight in; otherwise
            // GetUUTDetailInfo gets the record and the serial number and fills the details itself.
            if (IsNotSearchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;//出厂编号
            }
            else
            {
                GetUUTDetailInfo(calibrationRecord, taskCommonInfo.SN);
            }

            // The input range comes from InputInfo and is stored as an electric signal, which the
            // test profile later reuses as its ElectricRange.
            double inLower = floatToDouble(taskCommonInfo.InputInfo.LRV);
            double inUpper = floatToDouble(taskCommonInfo.InputInfo.URV);
            (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal = new Signal();
            (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.Type = SignalType.ElectricSignal;
            (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.LRV = inLower;
            (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.URV = inUpper;
            (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal.Unit = taskCommonInfo.InputInfo.Unit.Name;

            // The output bounds feed two separate PressureRange objects, OutputSignal and Range,
            // with the same bounds and unit.
            double lower = floatToDouble(taskCommonInfo.OutputInfo.LRV); //传感器量程下限
            double upper = floatToDouble(taskCommonInfo.OutputInfo.URV); //传感器量程上限
            (calibrationRecord.UUTInfo as IPConvertersInfo).OutputSignal = new PressureRange(lower, upper, taskCommonInfo.OutputInfo.Unit.Name);
            (calibrationRecord.UUTInfo as IPConvertersInfo).Range = new PressureRange(lower, upper, taskCommonInfo.OutputInfo.Unit.Name);
            (calibrationRecord.UUTInfo as IPConvertersInfo).Resolution = DecimalDigitsRound.RoundDouble45(taskCommonInfo.OutputInfo.Resolution, 7);
            (calibrationRecord.UUTInfo as IPConvertersInfo).TransferFunction = taskCommonInfo.XferFunType==XferFunTypes.Linear?TransferFunction.Linear:TransferFunction.Square;
            // The pressure type is read from InputInfo, not OutputInfo; a value other than the
            // three handled cases leaves SensorType at whatever it already held.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case PressureType.Absolute:
                    (calibrationRecord.UUTInfo as IPConvertersInfo).SensorType = PressureSensorType.A;
                    break;
                case PressureType.Differential:
                    (calibrationRecord.UUTInfo as IPConvertersInfo).SensorType = PressureSensorType.D;
                    break;
                case PressureType.Gauge:
                    (calibrationRecord.UUTInfo as IPConvertersInfo).SensorType = PressureSensorType.G;
                    break;
            }

            // Init and LoadCalibrationItemsSetting each run on a one-element collection wrapping
            // this profile, and both run before CalibrationItemList is copied into the record.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration});
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy = new PressureAccuracy();
            // A JJG standard gives verification-level accuracy; any other standard gives full-span
            // accuracy.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)//校验规范
                (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.Type = AccuracyType.VerificationLevel;
            else
                (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.Type = AccuracyType.FullSpan;
         
            (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent = Util.DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
            (calibrationRecord.UUTInfo as IPConvertersInfo).AccuracyStr = ((calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy).ToString();
            
            // ac is only the target of the lookup. First throws when no grade lies within 0.00001
            // of FSPercent, and the catch then records the value. For example, FSPercent 0.5
            // matching a listed 0.5 passes, while 0.35 with no listed match is appended to
            // CustomAccuracyList. The whole custom list is then joined with ":" and saved under
            // CalSettings.
            double ac;
            try
            {
                ac = ((AccuracyGradesSetting)GlobalParam.Instance.IPConverters.Accuracy).AccuracyList.AsEnumerable().Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent) < 0.00001).First();
            }
            catch
            {
                ((AccuracyGradesSetting)GlobalParam.Instance.IPConverters.Accuracy).CustomAccuracyList.Add((calibrationRecord.UUTInfo as IPConvertersInfo).Accuracy.FSPercent);
                SystemSetDAO xmlHelp = new SystemSetDAO("", "CalSettings");
                xmlHelp.SetValue("", "CalSettings", "CustomAccuracyList", "IPConverters", DataConverter.JoinWithIC(((AccuracyGradesSetting)GlobalParam.Instance.IPConverters.Accuracy).CustomAccuracyList.ToArray(), ":"));
                xmlHelp.Save();
            }

            (calibrationRecord.UUTInfo as IPConvertersInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            #endregion

            #region  记录信息

            // When the plugin does not supply record numbers, the next serial for the
            // classification and type IDs is taken and prefixed with P06Prefix. If no serial comes
            // back, the device name follows the prefix instead. Otherwise the plugin helper builds
            // the number from the type.
            if (!UserPlugsBase.UserPluginProfile.EnabledGetRecordNo)
            {
                SerialNumber serialNumber = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                if (serialNumber != null)
                    calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + serialNumber.CurrentSerialNumberString;
                else
                    calibrationRecord.CalibrationInfo.RecordNo = P06Prefix + taskCommonInfo.DeviceName;
            }
            else
            {
                calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
            }

            // The interval value and its date type come from the global IPConverters settings and
            // feed the due date computed below.
            calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.IPConverters.CalIntervalValue;
            calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.IPConverters.CalIntervalDateTypeID; //校准间隔时间类型
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;
            //检定/校准执行标准

            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                // The first norm supplies the code and name, and every norm is copied into a new
                // serializable list; with null or no norms these fields are left untouched.
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var row in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm nrom = new SerializableIndustryNorm(row);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(nrom);
                }
            }

            // A JJG standard makes the record a verification, with the mode following the global
            // IsCalibrationMode; any other standard makes it a calibration with calibration mode
            // forced on.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)//检定/校准规则为校验规范时，设置为检定，否则为校准
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;//检定
                if (GlobalParam.Instance.IsCalibrationMode)
                {
                    calibrationRecord.JJGCalibrationMode = true;//强制设置为校准模式
                }
                else
                {
                    calibrationRecord.JJGCalibrationMode = false;//强制设置为检定
                }
            }
            else
            {
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = true;//强制设置为校准模式
            }
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;
            // The due date is the calibration date moved forward by the interval;
            // CalIntervalValue.Value needs the interval set above to hold a value.
            calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Temperature and humidity are stored as text using the current culture's number
            // format.
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();

            #endregion

            #region   检定数据

            // The profile is rebuilt from the test result rather than taken from the loaded UUT
            // profile.
            IPConvertersCalibrationProfile ipconvertersProfile = new IPConvertersCalibrationProfile();
            ipconvertersProfile.ElectricRange = (calibrationRecord.UUTInfo as IPConvertersInfo).InputSignal;
            ipconvertersProfile.SetPointNumber = TestInfo.CalPoints.Length;
            ipconvertersProfile.Points = new ObservableCollection<CalibrationPointInfo>();
            // Each entry in CalPoints becomes one point numbered from 1. For example, CalPoints
            // {4, 8, 12, 16, 20} gives five points with sequence numbers 1 to 5, matching
            // SetPointNumber 5.
            for (int i = 0; i < TestInfo.CalPoints.Length;i++ )
            {
                double cp = floatToDouble(TestInfo.CalPoints[i]);
                CalibrationPointInfo item = new CalibrationPointInfo(cp);
                item.SequenceNumber = i+1;
                ipconvertersProfile.Points.Add(item);
            }
            // The number of test cycles is taken from the repeat count of the test result.
            ipconvertersProfile.Cycles = TestInfo.Repeats;

            // As-found and as-left data are two separate objects built from the same profile and
            // accuracy settings. The "as AccuracyGradesSetting" cast gives null for another
            // settings type, whereas the explicit cast in the lookup above would throw.
            calibrationRecord.AsFoundData = new JJG23_1989_TestData(calibrationRecord.UUTInfo as UUTBaseInfo, ipconvertersProfile, GlobalParam.Instance.IPConverters.Accuracy as AccuracyGradesSetting);
            calibrationRecord.AsLeftData = new JJG23_1989_TestData(calibrationRecord.UUTInfo as UUTBaseInfo, ipconvertersProfile, GlobalParam.Instance.IPConverters.Accuracy as AccuracyGradesSetting);

            #endregion

            // The returned value is the same instance that was passed in, now filled.
            return calibrationRecord;
        }
    }
}
