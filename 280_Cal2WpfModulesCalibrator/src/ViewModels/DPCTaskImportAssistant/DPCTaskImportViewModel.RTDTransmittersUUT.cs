/*
 * Builds a process calibration record for an RTD temperature transmitter from a scanned DPC task.
 * Fixed defaults are set first. UUT identity then comes either straight from the task or from a
 * database lookup, followed by input and output ranges, units, signal type, transfer function and
 * subtypes. The default UUT profile then supplies calibration items and industry norms, and record
 * number, dates, calibration interval and environment are filled in. The test configuration,
 * set-point profile and the as-found and as-left data are built last, because they depend on the
 * UUT configuration and the UUT info already being in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Calibration.UUTInfo.Process;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.LabDevices;
using Cal2.Util;
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Common;
using Cal2.DataAccess.DataClass;
using Cal2.DataAccess;
using Cal2.Device.Interfaces;


using Selbera.Comm.Data.DPC;
using Selbera.Domain.Thermology;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Newtonsoft.Json;
using Cal2.DomainModel.Calibration.Uncertainty;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using CalibrationPoint = Cal2.DomainModel.Calibration.CalibrationPoint;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Fills the given record in place and returns it; the returned instance should be used,
        /// since helper calls inside may hand back a different record object.
        /// </summary>
        private CalibrationRecord SetRTDTransmittersUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {

            //默认
            calibrationRecord.TestConfiguration = new TestProgramConfiguration();
            // Placeholder profile; it is replaced by an RTD transmitter profile once the set
            // points can be derived.
            calibrationRecord.TestConfiguration.Profile = new Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;

            //获取UUT类型
            calibrationRecord.UUTInfo = new RTDTransmittersGaugeInfo();
            var uut = calibrationRecord.UUTInfo as RTDTransmittersGaugeInfo;
            // FirstOrDefault leaves UUTType null when P_uutTypeList has no entry with this ID, and
            // that null then reaches GetDefaultUUTProfile.
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 300020).FirstOrDefault();
            
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(300);

            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            // Reassigned because the helper returns the record it updated.
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);


            #region 查询数据库是否存在该系统编号的UUT类型数据，根据查询结果获取相应结果

            Cal2.DomainModel.UUT tempUUT = null;

            // When IsNotMatchUUT is set, no database lookup runs and only the factory number is
            // taken from the task's UUTID; tempUUT stays null.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;

            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref tempUUT);
            }

            #endregion

            // Cast again because GetUUTDetailInfo may have replaced the record; the code that
            // follows needs UUTInfo to still be an RTDTransmittersGaugeInfo.
            var pGauge = calibrationRecord.UUTInfo as RTDTransmittersGaugeInfo;

            pGauge.ServiceCondition = GlobalParam.Instance.DefaultServiceCondition;
            pGauge.FullScaleAccuracy = scanedTask.TaskCalInfo.UUTFSError;
            // Resolution is one step of the last input decimal place, e.g. 2 decimals gives 1/10^2
            // = 0.01 and 0 decimals gives 1.
            pGauge.Resolution = 1 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);

            //设置温度值

            var downTmp = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            var upTmp = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            // The gauge range uses the converted doubles, while the profile built later takes the
            // raw task values.
            pGauge.UpValue = upTmp;
            pGauge.DownValue = downTmp;

            //单位（根据指定输入单位名称找匹配的温度单位）
            var unitTempList = new List<Unit>(Selbera.Domain.Thermology.TemperatureUnitCollection.Units.UnitsArrayKCF);
            // Matches the first K/C/F unit whose Names contain the task's input unit string; the
            // result is null if none matches.
            pGauge.UnitSelected = unitTempList.Find(t => t.Names.Contains(scanedTask.TaskCalInfo.UUTInputUnit));

            var rtdSignalTypeList = RTDSignalType.GetRTDIndicatorSignals();
            // The RTD signal type is matched by application number and is null when no entry
            // carries the task's number.
            pGauge.RTDSignalTypeSeleted = rtdSignalTypeList.Find(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber);

            pGauge.TransMitterUpValue = scanedTask.TaskCalInfo.UUTOutputMax;
            pGauge.TransMitterDownValue = scanedTask.TaskCalInfo.UUTOutputMin;
            pGauge.OutputSignalUnitList = Cal2.DomainModel.ElectricSignalUnit.GetProUnits();
            // The output unit is picked from the process electric units by the task's output
            // application number, with the same null outcome on no match.
            pGauge.TransMitterUnit = pGauge.OutputSignalUnitList.Find(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTOutputAppNumber);

            // The selected subtype is fetched separately from the four entries added to its own
            // SubUUTTypeList, and it is the same ID as the first of them.
            pGauge.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010);
            pGauge.SubUUTType.SubUUTTypeList = new ObservableCollection<UUTType>();
            pGauge.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(30002010));
            pGauge.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(30002040));
            pGauge.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(30002020));
            pGauge.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(30002030));

            // Any task transfer function other than Linear is mapped to Square.
            if (scanedTask.TaskCalInfo.UUTTransferFunc  == Selbera.Comm.Data.DPC.TransferFunction.Linear)
            {
                pGauge.TransferFunctionSeletedItem = Cal2.DomainModel.TransferFunction.Linear;
            }
            else
            {
                pGauge.TransferFunctionSeletedItem = Cal2.DomainModel.TransferFunction.Square;
            }

            // The UUT configuration drives calibration items, norms and set-point division below,
            // so it must be loaded before those steps.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);

            // Items are initialised before the stored item settings are loaded onto the same
            // configuration; only then is its item list handed to CalibrationInfo.
            CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration> { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;

            //设置行业规范
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                // The first norm becomes the current code and name, while every norm is wrapped
                // into the serializable list.
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new System.Collections.ObjectModel.ObservableCollection<SerializableIndustryNorm>();
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    SerializableIndustryNorm industryNorm = new SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                }
            }

            //设置记录编号
            SetRecordNo(calibrationRecord);
            // Fallback record number when SetRecordNo leaves it empty, e.g. prefix "X" and UUT
            // name "T1" give "XT1".
            if(string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;

            //设置校准日期
            var calDatetime = GetDatetime(scanedTask.TaskUpdateTime);
            // The calibration date comes from the task's update time, and the received date is
            // cleared.
            calibrationRecord.CalibrationInfo.CalibrationDate = calDatetime;
            calibrationRecord.CalibrationInfo.ReceivedDate = null;

            //从数据库中获取校准周期信息并设置

            var calPeriodObject = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            // Without a stored period the interval fields keep whatever values they already had.
            if (calPeriodObject != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = calPeriodObject.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = calPeriodObject.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // CalIntervalValue is set only when CalibratingPeriodDAO returns a period, so the due
            // date is computed only when an interval value is present.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate,
                calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);

            //获取环境信息
            GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);
            // Task humidity and temperature overwrite the environment values just loaded.
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            // The verifier is the task operator; an empty value is replaced by the logged-in user
            // near the end.
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;
            calibrationRecord.CalibrationInfo.UploadDate = DateTime.Now;
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            //设置校准记录的检定系统集
            calibrationRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { calibrationRecord.UUTInfo };
            // The profile runs one cycle over the task's input range, and its set-point count
            // comes from the as-found up process output points via GetSingleBNoNaNCount, divided
            // symmetrically.
            calibrationRecord.TestConfiguration.Profile = new RTDTransmittersCalibrationProfiles()
            {
                Cycles = 1,
                UpValue = scanedTask.TaskCalInfo.UUTInputMax,
                DownValue = scanedTask.TaskCalInfo.UUTInputMin,
                ValueUnit = scanedTask.TaskCalInfo.UUTInputUnit,
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = CalibrationPoint.CalibrationPointDivisionMethod.Symmetric 
                };
            // The points have to exist before the test data below is constructed from this
            // profile.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);

            // As-found and as-left data share the UUT info and profile, but each gets its own new
            // accuracy grade settings.
            calibrationRecord.AsFoundData = new Process_RTD_Transmitters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            calibrationRecord.AsLeftData = new Process_RTD_Transmitters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());

            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.UserName;
            }
            // When the task supplied no UUT name, the UUTID is used as the name.
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;
            }


            // The same record object is returned after all fields are set.
            return calibrationRecord;
        }
    }
}
