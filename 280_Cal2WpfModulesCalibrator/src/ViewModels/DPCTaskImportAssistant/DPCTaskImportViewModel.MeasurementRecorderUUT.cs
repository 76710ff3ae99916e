/*
 * Builds the calibration record for a measurement recorder from a scanned Task22X. It marks the
 * record as a JJG-mode calibration and fills in the unit's type, customer, serial or looked-up
 * details, input range, accuracy and resolution. The input signal type comes from thermocouple or
 * RTD tables, depending on isTC. It then adds communication info, builds a recorder profile with
 * cold-junction settings, divides set points and creates the as-found and as-left test data. The
 * steps run in order because the profile must be in place before set points are divided and before
 * the test data objects that take it are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Cal2.Wpf.ModuleBase;
using Selbera.Comm.Devices.ATC;
using Selbera.Comm.Devices.PCB;
using Selbera.Comm.Devices.TAU;
using Selbera.Comm.Devices.APC2;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using System.Windows;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Wpf.CommonResx;
using System.Windows.Threading;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Device;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Util;
using Cal2.Device.Interfaces;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.UUTInfo.ProcessNew;
using Cal2.DomainModel.Calibration.Profiles.ProcessNew;
using Cal2.DomainModel.Calibration.UUTInfo.Temperature;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.ProcessNew;
using Selbera.Comm.Data;
using Selbera.Comm.Data.DPC;
using Cal2.DomainModel.Calibration.CalibrationPoint;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 受校表设置获取

        /// <summary>
        /// The record's CalibrationInfo must already exist, because it is written to and read here
        /// but never created. Each helper's return value is assigned back to calibrationRecord, so
        /// the method returns whatever instance those helpers hand back.
        /// </summary>
        private CalibrationRecord SetPro_MeasurementRecorderUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask, bool isTC)
        {
            #region 受校表信息： 配置信息

            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            // Placeholder profile; it is replaced by the recorder profile once the cold-junction
            // settings are known.
            calibrationRecord.TestConfiguration.Profile = new CalibrationProfileBase();
            // 测试配置
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            // Set to true unconditionally, whatever standard type the UUT configuration later
            // reports.
            calibrationRecord.JJGCalibrationMode = true; //默认进来都是JJG 模式

            #endregion

            #region 受校表信息： 表项信息

            // Replaces any existing UUT info, so every field below starts from a fresh object.
            calibrationRecord.UUTInfo = new Pro_MeasurementRecorderInfo();

            // 表类型
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 400050).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(400);
            // 表名称
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            // 委托单位
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);

            Cal2.DomainModel.UUT checkUUT = null;
            // When not matching, only the factory number is copied from UUTID. Otherwise
            // GetUUTDetailInfo looks the unit up by that ID and fills in its details.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                // 表编号
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref checkUUT);
            }


            // The cast relies on UUTInfo still being a Pro_MeasurementRecorderInfo after the
            // helper calls above.
            Pro_MeasurementRecorderInfo pro_MeasurementRecorderInfo = calibrationRecord.UUTInfo as Pro_MeasurementRecorderInfo;
            // 用户使用环境
            pro_MeasurementRecorderInfo.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            // 输入点上限
            double dInputMin = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            // The UUT info gets double-converted limits, while the profile below takes the raw
            // task values.
            double dInputMax = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            pro_MeasurementRecorderInfo.InputSignalURV = dInputMax;
            // 输入点下限
            pro_MeasurementRecorderInfo.InputSignalLRV = dInputMin;
            pro_MeasurementRecorderInfo.FullScaleAccuracy = (double)scanedTask.TaskCalInfo.UUTFSError;
            // The resolution is one step of the last displayed decimal. For example, 2 decimals
            // gives 1/10^2 = 0.01, and 0 decimals gives 1.
            pro_MeasurementRecorderInfo.Resolution = 1 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);

            // 输入信号类型
            if (isTC)
            {
                // The app number must appear in the thermocouple table; otherwise .UUTTypeID is
                // read from a null result and throws. The matched ID is then searched among the
                // sub-types of both parent types 200000 and 200100.
                List<TCSignalType> tcSignals = TCSignalType.GetTCSignals();
                long uutTypeID = tcSignals.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).UUTTypeID;
                List<UUTType> uutTypes = new List<UUTType>();
                uutTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200000).SubUUTTypeList);
                uutTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200100).SubUUTTypeList);
                pro_MeasurementRecorderInfo.InputSignalType =
                uutTypes.FirstOrDefault(t => t.UUTTypeID == uutTypeID);
            }
            else
            {
                // The RTD table supplies its SubUUTType field as the ID, searched only under
                // parent type 200200. An unmatched app number throws here in the same way.
                List<RTDSignalType> agTcSignals = RTDSignalType.GetRTDSignals();
                long uutTypeID = agTcSignals.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber).SubUUTType;
                List<UUTType> uutTypes = new List<UUTType>();
                uutTypes.AddRange(UUTTypeHelper.GetTemperatureUUTType(200200).SubUUTTypeList);
                pro_MeasurementRecorderInfo.InputSignalType =
                uutTypes.FirstOrDefault(t => t.UUTTypeID == uutTypeID);
            }

            // Overwrites any existing sub-type list with exactly these two entries, which requires
            // SubUUTType to be non-null.
            pro_MeasurementRecorderInfo.SubUUTType.SubUUTTypeList = new ObservableCollection<UUTType>();
            pro_MeasurementRecorderInfo.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetTemperatureSubUUTType(40005010));
            pro_MeasurementRecorderInfo.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetTemperatureSubUUTType(40005020));

            #endregion

            #region 受校表信息: 受校表通信信息

            // Communication details are filled in before the profile is built.
            calibrationRecord = SetPro_CommUUTInfo(calibrationRecord, scanedTask);

            #endregion

            #region 量值传递记录仪： 量传配置信息
            // 配置信息： 量传配置要滞后
            Pro_MeasurementRecorderCalibrationProfile recorderProfile = new Pro_MeasurementRecorderCalibrationProfile()
            {
                Cycles = 1,
                InputSignalURV = scanedTask.TaskCalInfo.UUTInputMax,
                InputSignalLRV = scanedTask.TaskCalInfo.UUTInputMin,
                InputSignalUnit = scanedTask.TaskCalInfo.UUTInputUnit,
                // 设定点数量
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                // 设定点分配方式, 等分方式
                DivisionMethod = CalibrationPointDivisionMethod.Symmetric,
                // 不检查开关量
                IsCheckSwitchValue = false,
            };
            #endregion

            #region 冷端补偿

            // Internal reference mode maps to inner CJC, and every other mode maps to fixed.
            SpecialParameter task22PSpecialParameter = scanedTask.TaskCalInfo.TaskSpecialParameter;
            ThermoParameter thermoParameter = task22PSpecialParameter.Special_ThermoParam;
            // 冷接点补偿模式  0内部，其他固定
            recorderProfile.CJCModeSelected =
                thermoParameter.TCCJC_Mode == CJCModeEnum.Int_Ref ? CJCMode.CJCMode_Inner : CJCMode.CJCMode_Fixed;
            task22PSpecialParameter = scanedTask.TaskCalInfo.TaskSpecialParameter;
            thermoParameter = task22PSpecialParameter.Special_ThermoParam;
            // With internal reference the CJC value is 0. In fixed mode it takes TCCJC_Value from
            // the task.
            recorderProfile.CJCValue =
                thermoParameter.TCCJC_Mode == CJCModeEnum.Int_Ref ? 0 : thermoParameter.TCCJC_Value;

            // From here on the profile is the recorder profile: one cycle, symmetric division,
            // switch values unchecked. Its SetPointNumber is the count of non-NaN as-found up
            // points, which AutoDivideSetPoints then uses together with UUTConfiguration to
            // produce Points.
            calibrationRecord.TestConfiguration.Profile = recorderProfile;

            #endregion

            // 设定点估算
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);

            #region 检定测试值初始化

            // Both branches build the same two test data objects, each with its own
            // AccuracyGradesSetting. Only under JJG are calibration items loaded.
            if (calibrationRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                calibrationRecord.AsFoundData = new Pro_JJG74_2005_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                calibrationRecord.AsLeftData = new Pro_JJG74_2005_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());

                // The items are filtered to the first-calibration service condition, and the one
                // collection is given to both as-found and as-left data.
                ObservableCollection<CalibrationItem> items = new ObservableCollection<CalibrationItem>(calibrationRecord.CalibrationInfo.CalibrationItemConfig.Where(t => t.ServiceCondition == ServiceConditionType.FirstCalibration));
                calibrationRecord.AsFoundData.InitialCalibrationItems(items);
                calibrationRecord.AsLeftData.InitialCalibrationItems(items);
            }
            else
            {
                calibrationRecord.AsFoundData = new Pro_JJG74_2005_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
                calibrationRecord.AsLeftData = new Pro_JJG74_2005_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            }

            #endregion

            // The caller receives the record with its UUT info, profile, points and test data all
            // set.
            return calibrationRecord;
        }
        #endregion
    }
}
