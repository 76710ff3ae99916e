/*
 * Builds a calibration record for a pressure transmitter from an imported HPC task (device
 * details) and its test result (points, repeats, date and climate), filling the caller's record in
 * place and returning it. It reads shared state held by the view model and by
 * GlobalParam.Instance: the UUT type list, the record number prefix, and default accuracy,
 * interval and service settings. An accuracy that is not in the global list is added to the custom
 * list, which is then written to settings and saved. Order matters: UUTInfo is replaced first, the
 * default UUT profile is loaded before the accuracy type and business type are chosen, and the
 * interval fields are set before the due date is computed.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Cal2.DataAccess;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Metro;
using Cal2.MetrologyBase;
using Cal2.UserPlugin;
using Cal2.UserPlugs.UserPlugsBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase.EmbedTools;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Wpf.Modules.LabDevices.ViewModels;
using Cal2.Wpf.Modules.LabDevices.Views;
using Selbera.Comm.Common;
using Selbera.Comm.Core.CommandIO;
using Selbera.Comm.Core.Common;
using Selbera.Comm.Core.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Common;
using Selbera.Comm.Devices.HPCTask;
using Selbera.IO.USB;

namespace Cal2.Wpf.Modules.DataProgramBase.ViewModels.HPCTaskImportAssistant
{
    /// <summary>
    /// HPC任务查看器
    /// </summary>
    public partial class HPCHomePageViewModel : EmbedToolViewModel
    {

             #region 公共方法

        #region 压力变送器公用属性

        private CalibrationRecord CommonTransmitterRecord(CalibrationRecord calibrationRecord, DIInstrumentPressureTransmitter taskCommonInfo, DITestResultInfo TestInfo)
        {
            // Replaces any existing UUTInfo with a fresh PressureTransmitterInfo, so every later
            // cast of UUTInfo to that type works on this new object.
            calibrationRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo();

            // FirstOrDefault gives null when no entry in uutTypeList has ID 100300, and later
            // steps read UUTTypeID and SubUUTTypeList from this value.
            calibrationRecord.UUTInfo.UUTType = uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 100300).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(100);
            calibrationRecord.UUTInfo.UUTName = taskCommonInfo.DeviceName;
            calibrationRecord.UUTInfo.FactoryNo = taskCommonInfo.SN;
            // Both input range ends pass through floatToDouble before they become the
            // PressureRange, which also takes the input unit's name.
            var lrv = floatToDouble(taskCommonInfo.InputInfo.LRV);
            var urv = floatToDouble(taskCommonInfo.InputInfo.URV);

            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Range = new PressureRange(lrv, urv, taskCommonInfo.InputInfo.Unit.Name);
            // Only Absolute, Differential and Gauge are mapped; any other PressureType leaves
            // SensorType at whatever the new info object holds.
            switch (taskCommonInfo.InputInfo.PressureType)
            {
                case PressureType.Absolute:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).SensorType = PressureSensorType.A;
                    break;
                case PressureType.Differential:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).SensorType = PressureSensorType.D;
                    break;
                case PressureType.Gauge:
                    (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).SensorType = PressureSensorType.G;
                    break;
            }
            // The default profile depends on UUTType, so UUTType must be set first; its
            // calibration items are initialised, loaded from stored settings and exposed on
            // CalibrationInfo.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;


            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy = new PressureAccuracy();
            // StandardType comes from the profile just loaded: JJG selects a verification-level
            // accuracy, and every other standard selects full span.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy.Type = AccuracyType.VerificationLevel;
            else
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy.Type = AccuracyType.FullSpan;

            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy.FSPercent = DecimalDigitsRound.RoundDouble45(taskCommonInfo.AccuracyFS, 7);
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).AccuracyStr = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy.ToString();
            
            #region 处理精度信息!!!!
            // AccuracyStr is taken from Accuracy.ToString() after FSPercent is rounded to 7
            // digits, so it reflects the rounded value.
            double tmpAcc;
            try
            {
                // First() throws when no list entry lies within 0.00001 of FSPercent, and the
                // catch below treats that as "not listed". For example, 0.075 matches a stored
                // 0.0750000001. The catch also handles any other exception thrown here.
                tmpAcc = GlobalParam.Instance.PressureTransmitter.Accuracy.AccuracyList.Where(t => Math.Abs(t - (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy.FSPercent) < 0.00001).First();
            }
            catch
            {
                //不存在则添加自定义精度
                GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.Add((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Accuracy.FSPercent);
                // The whole custom list, joined with ":", is written under CustomAccuracyList and
                // TransmitterPressureGauge in CalSettings and saved, so the added accuracy
                // persists beyond this session.
                SystemSetDAO ss = new SystemSetDAO(string.Empty, "CalSettings");
                ss.SetValue(string.Empty, "CalSettings", "CustomAccuracyList", "TransmitterPressureGauge", GlobalParam.Instance.PressureTransmitter.Accuracy.CustomAccuracyList.ToArray().JoinWithIC(":"));//非常重要!!!!
                ss.Save();
            }
            #endregion 处理精度信息!!!!


            //强行地获取外部测试记录编号 如果没有找到则赋业务编号值


            if (!UserPluginProfile.EnabledGetRecordNo)
            {
                // Without the plugin, the record number is P06Prefix plus the next serial for this
                // classification and type. For example, a serial string "0001" gives P06Prefix +
                // "0001". When no serial is returned, the device name is used after the prefix
                // instead.
                var sn = SerialNumberDAO.GetUUTRecordNo(calibrationRecord.UUTInfo.UUTClassification.ClassID, calibrationRecord.UUTInfo.UUTType.UUTTypeID, true);
                if (sn != null)
                    calibrationRecord.CalibrationInfo.RecordNo = @P06Prefix + sn.CurrentSerialNumberString;
                else
                    calibrationRecord.CalibrationInfo.RecordNo = @P06Prefix + taskCommonInfo.DeviceName;
            }
            else
            {
                // With the plugin enabled, the plugin supplies the whole record number and no
                // prefix is added.
                calibrationRecord.CalibrationInfo.RecordNo = UserPluginHelper.GetRecordNo(calibrationRecord.UUTInfo.UUTType);
            }




            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030010).FirstOrDefault();
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(taskCommonInfo.InputInfo.Resolution, 7);

            #region 组合配置中压力-数字 数字-压力

            // The sub-type with ID 10030010 set just above is the default. P_to_D replaces it with
            // sub-type 10030020 and sets a HART process item, while the other branch sets an
            // electric output signal instead.
            if (taskCommonInfo.TransmitterType == TransmitterTypes.P_to_D)
            {
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).TransmitterType = calibrationRecord.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.UUTTypeID == 10030020).FirstOrDefault();
                switch (taskCommonInfo.TransmitterProcessType)
                {
                    case TransmitterProcessTypes.AO:
                        (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).HARTProcessItem = DomainModel.HART.AO;
                        break;
                    // Percent overrides the input resolution with 1/10^3 = 0.001.
                    case TransmitterProcessTypes.Percent:
                        (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).HARTProcessItem = DomainModel.HART.Percent;
                        //百分比分辨率取小数点3位
                        (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(1.0 / Math.Pow(10, 3), 7);
                        break;
                    case TransmitterProcessTypes.PV:
                        (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).HARTProcessItem = DomainModel.HART.PV;
                        // Acc and AO both assign the same rounded input resolution that was
                        // already set above. Other result types keep that value unchanged.
                        switch (TestInfo.ResultType)
                        {
                            case TaskResultTypes.Acc:
                                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(taskCommonInfo.InputInfo.Resolution, 7);
                                break;
                            case TaskResultTypes.AO:
                                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Resolution = DecimalDigitsRound.RoundDouble45(taskCommonInfo.InputInfo.Resolution, 7);
                                break;
                        }
                        break;
                    case TransmitterProcessTypes.LOOP:
                        (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).HARTProcessItem = DomainModel.HART.LOOP;
                        break;
                }
            }
            else
            {
                // The output range ends also pass through floatToDouble, and the signal unit is
                // the output unit's name.
                var olrv = floatToDouble(taskCommonInfo.OutputInfo.LRV);
                var ourv = floatToDouble(taskCommonInfo.OutputInfo.URV);
                (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).OutputSignal =
                    new Signal()
                    {
                        Type = SignalType.ElectricSignal,
                        LRV = olrv,
                        URV = ourv,
                        Unit = taskCommonInfo.OutputInfo.Unit.Name,
                    };
            }
            #endregion 组合配置中压力-数字 数字-压力


            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).TransferFunction = taskCommonInfo.XferFunType == XferFunTypes.Linear ? TransferFunction.Linear : TransferFunction.Square;
            (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // The interval value and date type come from the global pressure transmitter settings,
            // and the due date computed further down depends on them.
            calibrationRecord.CalibrationInfo.CalIntervalValue = GlobalParam.Instance.PressureTransmitter.CalIntervalValue;
            calibrationRecord.CalibrationInfo.CalIntervalDateType = GlobalParam.Instance.PressureTransmitter.CalIntervalDateTypeID;
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            calibrationRecord.CalibrationInfo.Remark = taskCommonInfo.Notes;


            //行业规范
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                // The first industry norm supplies the record's code and name, and every norm is
                // copied into a new serializable list. When the profile has no norms, these fields
                // are left untouched.
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var norm in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm temp = new SerializableIndustryNorm(norm);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(temp);
                }
            }

            //任务导入则业务类型根据计量依据 计量校准模式标识
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                // For JJG, the business type is Verification, and JJGCalibrationMode follows the
                // global calibration mode: true when IsCalibrationMode is set, otherwise false.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Verification;
                if (GlobalParam.Instance.IsCalibrationMode)
                {
                    //手动校准模式：传入数据是原始数据
                    calibrationRecord.JJGCalibrationMode = true;
                }
                else
                {
                    //自动检定模式：传入数据是AsLeft数据
                    calibrationRecord.JJGCalibrationMode = false;
                }
            }
            else
            {
                // Every non-JJG standard is recorded as Calibration with JJGCalibrationMode set to
                // true, whatever the global mode.
                calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
                //手动校准模式：传入RAW数据
                calibrationRecord.JJGCalibrationMode = true;
            }

            //计量项目配置加载修改
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            // The calibration items are initialised and loaded a second time, after the business
            // type and mode are set, and CalibrationItemConfig is reassigned from the list.
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;




            // profile.Range refers to the same range object held by UUTInfo.
            PressureCalibrationProfile profile = new PressureCalibrationProfile();
            profile.Range = (calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo).Range;
            //校准点
            profile.SetPointNumber = TestInfo.CalPoints.Length;
            profile.Points = new ObservableCollection<DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo>();
            // Each calibration point is converted with floatToDouble and numbered from 1. For
            // example, CalPoints {0, 50, 100} gives three points with SequenceNumber 1, 2 and 3,
            // and SetPointNumber 3.
            for (var i = 0; i < TestInfo.CalPoints.Length; i++)
            {
                var value = floatToDouble(TestInfo.CalPoints[i]);
                var pointInfo = new DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(value);
                pointInfo.SequenceNumber = i + 1;
                profile.Points.Add(pointInfo);
            }
            // The number of cycles equals the test's repeat count.
            profile.Cycles = TestInfo.Repeats;
            calibrationRecord.CreateDate = taskCommonInfo.CreateTime;
            calibrationRecord.CalibrationInfo.CalibrationDate = TestInfo.ExecuteDateTime;
            // The due date is derived from the test execution date and the interval fields set
            // above. CalIntervalValue must hold a value, because .Value is read here.
            calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Temperature and humidity are stored as text via ToString(), so their format follows
            // the current culture.
            calibrationRecord.CalibrationInfo.Temperature = TestInfo.Temperature.ToString();
            calibrationRecord.CalibrationInfo.Humidity = TestInfo.Humidity.ToString();


            // AsFound and AsLeft are two separate test data objects, built from the same UUTInfo,
            // profile and global digital pressure gauge accuracy.
            calibrationRecord.AsFoundData = new PressureTransmitter_TestData((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo), profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            calibrationRecord.AsLeftData = new PressureTransmitter_TestData((calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.PressureTransmitterInfo), profile, GlobalParam.Instance.DigitalPressureGauge.Accuracy);
            // The returned object is the same instance the caller passed in, now filled.
            return calibrationRecord;
        }
        #endregion 压力变送器公用属性

        #endregion 公共方法
    }
}
