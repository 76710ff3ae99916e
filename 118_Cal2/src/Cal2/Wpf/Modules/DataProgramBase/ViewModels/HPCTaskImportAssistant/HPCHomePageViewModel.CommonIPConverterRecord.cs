/*
 * Converts one imported task's converter description (taskCommonInfo) and its test result
 * (TestInfo) into a Cal2 calibration record. It works by filling the record passed in, in a fixed
 * order: device identity and signal ranges first, then the default profile for the device type.
 * Accuracy, record number, interval, norms and business type come next, and the calibration-point
 * profile is built last. Later steps read what earlier ones wrote, such as the UUT type,
 * UUTConfiguration and the interval value, so the order matters. The record is changed in place
 * and also returned.
 */
#region Using Directives

using System.ComponentModel.Composition;

#endregion Using Directives

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    using System.Linq;
    using System.Windows.Threading;
    
    using Cal2.DataAccess;
    using Cal2.DataAccess.Config;
    using Cal2.DataAccess.DataClass;
    using Cal2.DomainModel.Calibration.UUTInfo;
    using Cal2.Metro;
    using Cal2.Util;
    using Cal2.Wpf.ModuleBase;
    using Cal2.Wpf.ModuleBase.EmbedTools;
    using System;
    using Selbera.Comm.Devices.HPCTask;
    using Selbera.Comm.Data.Common;
    using Cal2.DomainModel.Calibration.Profiles;
    using Cal2.Wpf.ModuleBase.Configuration;
    using System.Windows.Controls;
    using DomainModel.TestConfiguration;
    using Cal2.DomainModel.Common;
    using UserPlugs.UserPlugsBase;
    using Cal2.UserPlugin;

    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {
        /// <summary>
        /// 仪表的通用的项设置
        /// </summary>
        private Cal2.DomainModel.Calibration.CalibrationRecord CommonIPConverterRecord(Cal2.DomainModel.Calibration.CalibrationRecord calibrationRecord, DIInstrumentIPConverter taskCommonInfo, DITestResultInfo TestInfo)
        {
            // Any UUTInfo already on the record is replaced by a new IPConvertersInfo; every later
            // "as IPConvertersInfo" cast relies on this, since it would give null for any other
            // type.
            calibrationRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo();
            // Picks the first uutTypeList entry whose UUTTypeID is 1001100, or null if none
            // matches. The list must contain it, because the profile lookup and the record-number
            // step read this type.
            calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t=>t.UUTTypeID==1001100).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            calibrationRecord.UUTInfo.UUTID = taskCommonInfo.Id.ToString("N");
            // The device name, id and serial number are copied straight from the task, with no
            // checks for empty values.
            calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;

            //输入范围、测量范围
            double LRV = floatToDouble(taskCommonInfo.InputInfo.LRV);
            // The lower and upper input range values come from InputInfo and are stored below as
            // an electric input signal in InputInfo's unit.
            double URV = floatToDouble(taskCommonInfo.InputInfo.URV);

            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal = new Cal2.DomainModel.Signal();
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal.Type = Cal2.DomainModel.SignalType.ElectricSignal;
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal.LRV = LRV;
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal.URV = URV;
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal.Unit = taskCommonInfo.InputInfo.Unit.Name;

            //测量范围
            double LRV_Measure = floatToDouble(taskCommonInfo.OutputInfo.LRV);
            // The output range fills both OutputSignal and Range as two separate PressureRange
            // objects with equal values. Resolution is rounded to 7 digits by RoundDouble45.
            double URV_Measure = floatToDouble(taskCommonInfo.OutputInfo.URV);
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).OutputSignal = 
                new Cal2.MetrologyBase.PressureRange(LRV_Measure, URV_Measure, taskCommonInfo.OutputInfo.Unit.Name);
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Range = 
                new Cal2.MetrologyBase.PressureRange(LRV_Measure, URV_Measure, taskCommonInfo.OutputInfo.Unit.Name);
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Resolution =
                DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.OutputInfo.Resolution, 7);

            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).TransferFunction =
                (taskCommonInfo.XferFunType == XferFunTypes.Linear) ? Cal2.DomainModel.TransferFunction.Linear : Cal2.DomainModel.TransferFunction.Square;

            // Only Absolute, Differential and Gauge map to sensor types A, D and G. Any other
            // PressureType leaves SensorType as the new IPConvertersInfo set it.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case PressureType.Absolute:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).SensorType = Cal2.MetrologyBase.PressureSensorType.A;
                    break;
                case PressureType.Differential:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).SensorType = Cal2.MetrologyBase.PressureSensorType.D;
                    break;
                case PressureType.Gauge:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).SensorType = Cal2.MetrologyBase.PressureSensorType.G;
                    break;
            }


            //仪表初始化

            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            // Init and LoadCalibrationItemsSetting each take a one-element collection that wraps
            // this record's configuration. Both must run before its CalibrationItemList is copied
            // onto CalibrationInfo.
            CalibrationItemHelper.Init(new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration> { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.TestConfiguration.UUTConfiguration> { calibrationRecord.UUTConfiguration });

            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy = new Cal2.MetrologyBase.PressureAccuracy();
            // The standard type of the default profile chooses the accuracy style: JJG gives
            // VerificationLevel, anything else gives FullSpan. The same test later chooses
            // BusinessType.
            if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy.Type = Cal2.MetrologyBase.AccuracyType.VerificationLevel;
            else
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy.Type = Cal2.MetrologyBase.AccuracyType.FullSpan;

            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy.FSPercent =
               DecimalDigitsRound.RoundDouble45((double)taskCommonInfo.AccuracyFS, 7);
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).AccuracyStr = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy.ToString();

            // First throws when no AccuracyList entry lies within 0.00001 of FSPercent, and the
            // catch then registers the value as a custom accuracy. For example, if FSPercent is
            // 0.5 and the list holds 0.5, nothing is saved. If FSPercent is 0.35 and the list
            // lacks it, 0.35 is appended and persisted. The matched value itself is not used
            // afterwards.
            try
            {
                double sensorAccuracy =
                    DomainModel.TestConfiguration.GlobalParam.Instance.IPConverters.Accuracy.AccuracyList.AsEnumerable()
                    .Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy.FSPercent) < 0.00001)
                    .First();
            }
            catch
            {
                // The catch runs on any exception from the lookup. Each time it runs, FSPercent is
                // appended to the shared custom list, which is joined with ":" and saved under
                // CalSettings/CustomAccuracyList/IPConverters.
                DomainModel.TestConfiguration.GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).Accuracy.FSPercent);

                SystemSetDAO CC_sysSet = new SystemSetDAO("", "CalSettings");
                CC_sysSet.SetValue("", "CalSettings", "CustomAccuracyList", "IPConverters", DataConverter.JoinWithIC(DomainModel.TestConfiguration.GlobalParam.Instance.IPConverters.Accuracy.CustomAccuracyList.ToArray(), ":"));
                CC_sysSet.Save();
               
            }

            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).ServiceCondition =
                DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;

            //生成记录号
            if (!UserPluginProfile.EnabledGetRecordNo)
            {
                // The serial number is fetched by the classification and type ids set above. If
                // one is returned, the record number is P06Prefix plus its current string; if not,
                // P06Prefix plus the device name is used.
                Cal2.DomainModel.SerialNumber currentReg = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                if (currentReg != null)
                    calibrationRecord.CalibrationInfo.RecordNo = (string)P06Prefix + currentReg.CurrentSerialNumberString;
                else
                    calibrationRecord.CalibrationInfo.RecordNo = (string)P06Prefix + taskCommonInfo.DeviceName;
            }
            else //使用报告编号接口
            {
                // With the plugin enabled, the plugin's value becomes the whole record number, and
                // no P06Prefix is added.
                calibrationRecord.CalibrationInfo.RecordNo = (Cal2.UserPlugin.UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType));
            }

            // Interval value and date type come from the global converter settings. The due-date
            // step further down needs both, so they must be set before it.
            calibrationRecord.CalibrationInfo.CalIntervalValue = DomainModel.TestConfiguration.GlobalParam.Instance.IPConverters.CalIntervalValue;

            calibrationRecord.CalibrationInfo.CalIntervalDateType = DomainModel.TestConfiguration.GlobalParam.Instance.IPConverters.CalIntervalDateTypeID;

            calibrationRecord.CalibrationInfo.CalIntervalTypes = DomainModel.Common.CalibrationIntervalDateType.GetData();
            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;

            //业务类别
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                // The first industry norm supplies the code and name. All norms are then copied,
                // in order, into a new IndustryNormList as SerializableIndustryNorm objects. With
                // a null or empty norm list, these three fields are left untouched.
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.SerializableIndustryNorm>();
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    var newone = new Cal2.DomainModel.Calibration.SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(newone);
                }
            }

            //由所依据的计量检定规程确定业务：所依据的计量检定规程为JJG，则业务为检定
            if (calibrationRecord.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
            {
                // For JJG work the business type is Verification, and JJGCalibrationMode follows
                // the global IsCalibrationMode flag.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                if (Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.IsCalibrationMode)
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
                // Any standard type other than JJG gives Calibration, and JJGCalibrationMode is
                // always true in this case.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                calibrationRecord.JJGCalibrationMode = true;
            }

            // The creation date comes from the task, while the calibration date comes from the
            // test's execution time. The due date is worked out from the calibration date and the
            // interval set earlier.
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;
            calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                calibrationRecord.CalibrationInfo.CalibrationDate,
                calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Temperature and humidity are stored as the text that ToString gives for the test
            // values.
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();
            

            //创建记录区段
            Cal2.DomainModel.Calibration.Profiles.IPConvertersCalibrationProfile profile = new Cal2.DomainModel.Calibration.Profiles.IPConvertersCalibrationProfile();
            // The profile's electric range is the input signal built above. The set-point count
            // equals the number of test points.
            profile.ElectricRange = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo).InputSignal;
            profile.SetPointNumber = TestInfo.CalPoints.Length;
            profile.Points = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
            // Each test point becomes a CalibrationPointInfo in input order, numbered from 1. For
            // example, three CalPoints give SequenceNumber 1, 2 and 3.
            for (int i = 0; i < TestInfo.CalPoints.Length; i++)
            {
                double CalPointValue = floatToDouble(TestInfo.CalPoints[i]);
                var calpoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(CalPointValue);
                calpoint.SequenceNumber = i + 1;

                profile.Points.Add(calpoint);
            }

            // The number of cycles is the test's Repeats value.
            profile.Cycles = TestInfo.Repeats;

            // AsFoundData and AsLeftData are separate JJG23_1989_TestData objects. Both are built
            // from the same UUTInfo, the same profile object and the global converter accuracy
            // settings.
            calibrationRecord.AsFoundData = new Cal2.DomainModel.Calibration.TestData.JJG23_1989_TestData(
            calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo,
            profile,
            DomainModel.TestConfiguration.GlobalParam.Instance.IPConverters.Accuracy);

            calibrationRecord.AsLeftData = new Cal2.DomainModel.Calibration.TestData.JJG23_1989_TestData(
            calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.IPConvertersInfo,
            profile,
            DomainModel.TestConfiguration.GlobalParam.Instance.IPConverters.Accuracy);

            // The same instance that was passed in is returned, now filled.
            return calibrationRecord;
        }
    }
}
