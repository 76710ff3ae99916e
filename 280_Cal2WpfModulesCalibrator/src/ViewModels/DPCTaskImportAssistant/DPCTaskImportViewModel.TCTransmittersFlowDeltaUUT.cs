/*
 * Two private steps of the DPC task import view model fill a CalibrationRecord from a scanned
 * Task22X. One handles a TC temperature transmitter and the other a differential-pressure
 * flowmeter. Both run the same sequence: replace the record's test configuration and UUT info with
 * device-specific objects, then resolve UUT type, customer and details. Next they copy range,
 * accuracy and unit data from TaskCalInfo and load the default UUT profile with its calibration
 * items. They then fill record number, dates, interval and environment. Last they build the
 * calibration profile, divide its set points and create the as-found and as-left test data.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Calibration = Cal2.DomainModel.Calibration;
using UUTInfo = Cal2.DomainModel.Calibration.UUTInfo;
using TestConfiguration = Cal2.DomainModel.TestConfiguration;
using TestProgram = Cal2.DomainModel.TestConfiguration.TestProgram;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant
{
    using UUT = Cal2.DomainModel.UUT;
    /// <summary>
    /// DPC任务导入ViewModel
    /// </summary>
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel
    {
        #region 工业管理温度变送器从任务中解析出来的信息

        /// <summary>
        /// 工业管理温度变送器从任务中解析出来的信息
        /// </summary>
        /// <param name="scanedTask"></param>
        /// <returns></returns>
        private CalibrationRecord SetTCTransmittersUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            // A new TestProgramConfiguration and a base profile replace whatever the record held;
            // the base profile only stands until the transmitter profile is assigned near the end.
            calibrationRecord.TestConfiguration = new TestProgram.TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new Calibration.Profiles.CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            // UUTInfo is replaced with the transmitter type so the casts below find the
            // transmitter-specific properties; any UUT info the record had before is dropped.
            calibrationRecord.UUTInfo = new UUTInfo.Process.TCTransmittersGaugeInfo();

            var uutInfo = calibrationRecord.UUTInfo as UUTInfo.Process.TCTransmittersGaugeInfo;
            // The UUT type is looked up by ID 310020 in P_uutTypeList; if none matches,
            // FirstOrDefault yields null and that null is what GetDefaultUUTProfile later
            // receives.
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 310020).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(300);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            // phaseUUTCustomer returns the record, so the result is assigned back before any
            // further step uses it.
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            UUT uut = null;
            // With IsNotMatchUUT set, the task's UUTID is kept only as the factory number and no
            // lookup runs; otherwise GetUUTDetailInfo fills the details and returns the record,
            // with uut passed by ref.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uut);
            }
            // uutInfo is read again from the record returned above, so the settings that follow
            // land on that record's UUTInfo rather than on the object created earlier.
            uutInfo = calibrationRecord.UUTInfo as UUTInfo.Process.TCTransmittersGaugeInfo;

            uutInfo.ServiceCondition = TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            uutInfo.FullScaleAccuracy = (double)scanedTask.TaskCalInfo.UUTFSError;
            // Resolution is one unit in the last input decimal place: 3 decimals gives 1 / 10^3 =
            // 0.001, and 0 decimals gives 1.
            uutInfo.Resolution = 1.0 / Math.Pow(10, (double)scanedTask.TaskCalInfo.UUTInputDecimals);
            // The input range on the gauge info goes through floatToDouble, while the profile
            // built later reads the same two fields with a plain cast.
            double down = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            double up = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            uutInfo.UpValue = up;
            uutInfo.DownValue = down;
            List<Selbera.Domain.Unit> unitsList = RTDSignalType.GetTemperatureList();
            List<TCSignalType> tcSignals = TCSignalType.GetTCSignals();


            // The TC signal type is matched on its app number; if no entry matches,
            // TCSignalTypeSeleted is null.
            uutInfo.TCSignalTypeSeleted = tcSignals.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTInputAppNumber);
            // The temperature unit is the first whose Names contain the task's input unit string,
            // or null when none does.
            uutInfo.UnitSelected = unitsList.FirstOrDefault(t => t.Names.Contains(scanedTask.TaskCalInfo.UUTInputUnit));


            uutInfo.TransMitterUpValue = (double)scanedTask.TaskCalInfo.UUTOutputMax;
            uutInfo.TransMitterDownValue = (double)scanedTask.TaskCalInfo.UUTOutputMin;

            uutInfo.OutputSignalUnitList = ElectricSignalUnit.GetProUnits();
            // List.Find returns the first output unit with a matching app number, or null when
            // none matches.
            uutInfo.TransMitterUnit =uutInfo.OutputSignalUnitList.Find( t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTOutputAppNumber);


            // Sub type 30002010 becomes the current choice and also heads the list of four
            // selectable sub types, which is filled in the order 10, 40, 20, 30.
            uutInfo.SubUUTType = UUTTypeHelper.GetUUTSubType(30002010);
            uutInfo.SubUUTType.SubUUTTypeList = new ObservableCollection<UUTType>();
            uutInfo.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(30002010));
            uutInfo.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(30002040));
            uutInfo.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(30002020));
            uutInfo.SubUUTType.SubUUTTypeList.Add(UUTTypeHelper.GetUUTSubType(30002030));

            // Only Linear maps to Linear; every other DPC transfer function is stored as Square.
            if (scanedTask.TaskCalInfo.UUTTransferFunc == Selbera.Comm.Data.DPC.TransferFunction.Linear)
            {
                uutInfo.TransferFunctionSeletedItem = DomainModel.TransferFunction.Linear;
            }
            else
            {
                uutInfo.TransferFunctionSeletedItem = DomainModel.TransferFunction.Square;
            }

            // The default profile depends on UUTType, so the type has to be set first. Init and
            // LoadCalibrationItemsSetting each take a one-element collection around that same
            // configuration before its item list is assigned to CalibrationInfo.
            calibrationRecord.UUTConfiguration = DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            DataAccess.Config.CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            DataAccess.GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            // The first industry norm supplies the code and name, and every norm is wrapped into
            // the serializable list; with a null or empty set these fields are left as they were.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<Calibration.SerializableIndustryNorm>();
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    var industryNorm = new Calibration.SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                }
            }
            // SetRecordNo runs first; only when it leaves RecordNo empty is RecordNoPrefix joined
            // with the UUT name, so a prefix "R" and name "TT01" give "RTT01".
            SetRecordNo(calibrationRecord);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
            // The calibration date comes from the task's update time, and the received date is
            // cleared.
            DateTime calDate = GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = calDate;
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            // The interval comes from the period data for this UUT. With no period found,
            // CalIntervalValue keeps its earlier value, and DueDate is only computed when that
            // value is present.
            var calPeriod = DataAccess.DataClass.CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (calPeriod != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = calPeriod.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = calPeriod.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = DomainModel.Common.CalibrationIntervalDateType.GetData();
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // GetEnvironmentInfo fills CalibrationInfo first. The lines below then overwrite
            // humidity and temperature with the task's values as text, and the verifier with the
            // task operator.
            DataAccess.GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);
   
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;
            calibrationRecord.CalibrationInfo.UploadDate = DateTime.Now;
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            // The test configuration points back at this record and holds it as its only
            // calibration record and its only UUT object.
            calibrationRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgram.TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new ObservableCollection<UUTInfo.UUTBaseInfo>() { calibrationRecord.UUTInfo };
            // The profile uses one cycle and the task's input range and unit. The set point count
            // comes from GetSingleBNoNaNCount over the as-found upward output points. CJC mode 0
            // selects the inner mode with value 0, and any other mode selects the fixed mode with
            // the task's TCCJC_Value.
            calibrationRecord.TestConfiguration.Profile = new Calibration.Profiles.Process.TCTransmittersCalibrationProfile()
            {
                Cycles = 1,
                UpValue = (double)scanedTask.TaskCalInfo.UUTInputMax,
                DownValue = (double)scanedTask.TaskCalInfo.UUTInputMin,
                ValueUnit = scanedTask.TaskCalInfo.UUTInputUnit,
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
                CJCModeSelected = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode == 0 ? Calibration.Profiles.Process.CJCMode.CJCMode_Inner : Calibration.Profiles.Process.CJCMode.CJCMode_Fixed,
                CJCValue = scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Mode != 0 ? scanedTask.TaskCalInfo.TaskSpecialParameter.Special_ThermoParam.TCCJC_Value : 0
            };

            // Points are divided only now, once the transmitter profile and UUTConfiguration are
            // both set, since AutoDivideSetPoints takes the configuration.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);

            // As-found and as-left are separate instances built from the same UUTInfo and profile,
            // each with its own new AccuracyGradesSetting, and they are created after the points
            // exist.
            calibrationRecord.AsFoundData = new Calibration.TestData.Process.Process_TC_Transmitters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new Calibration.AccuracyGradesSetting());
            calibrationRecord.AsLeftData = new Calibration.TestData.Process.Process_TC_Transmitters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new Calibration.AccuracyGradesSetting());
            // An empty task operator falls back to the logged-in user's name.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = TestConfiguration.GlobalParam.Instance.LoginUser.UserName;
            }
            // When neither the task nor the UUT lookup gave a name, the task's UUTID serves as the
            // UUT name.
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;

            }
            return calibrationRecord;
        }
        #endregion

        #region 设置流量计(压差式)的UUT信息
        /// <summary>
        /// 设置流量计(压差式)的UUT信息
        /// </summary>
        /// <param name="calibrationRecord"></param>
        /// <param name="scanedTask"></param>
        /// <returns></returns>
        private CalibrationRecord SetFlowDeltaUUTInfo(CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            // As in the transmitter path, a fresh test configuration and a base profile stand
            // until the flowmeter profile is assigned near the end.
            calibrationRecord.TestConfiguration = new TestProgram.TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new Calibration.Profiles.CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            // UUTInfo is replaced with the differential-pressure flowmeter type, dropping any UUT
            // info the record had before.
            calibrationRecord.UUTInfo = new UUTInfo.Process.FLOWDeltaPressureFlowmetersGaugeInfo();

            var uutInfo = calibrationRecord.UUTInfo as UUTInfo.Process.FLOWDeltaPressureFlowmetersGaugeInfo;
            // The UUT type is looked up by ID 320010; a missing entry leaves UUTType null for the
            // profile lookup below.
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 320010).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = UUTTypeHelper.GetUUTClassification(300);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            UUT uut = null;
            // The UUT match rule is the same as in the transmitter path: factory number only when
            // IsNotMatchUUT is set, otherwise GetUUTDetailInfo.
            if (IsNotMatchUUT)
            {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            }
            else
            {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uut);
            }
            // uutInfo is read again from the record that GetUUTDetailInfo may have returned.
            uutInfo = calibrationRecord.UUTInfo as UUTInfo.Process.FLOWDeltaPressureFlowmetersGaugeInfo;

            uutInfo.ServiceCondition = TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            uutInfo.FullScaleAccuracy = (double)scanedTask.TaskCalInfo.UUTFSError;
            uutInfo.Resolution = 1.0 / Math.Pow(10, (double)scanedTask.TaskCalInfo.UUTInputDecimals);
            // Input and output ranges are cast directly from the task here, with no floatToDouble
            // step.
            uutInfo.InputDownValue = (double)scanedTask.TaskCalInfo.UUTInputMin;
            uutInfo.InputUpValue = (double)scanedTask.TaskCalInfo.UUTInputMax;
            uutInfo.OutputDownValue = (double)scanedTask.TaskCalInfo.UUTOutputMin;
            uutInfo.OutputUpValue = (double)scanedTask.TaskCalInfo.UUTOutputMax;
            List<MetrologyBase.Unit> inputList = FlowMeterSignalType.GetFlowDeltaPressureInputSignalList();
            List<ElectricSignalUnit> outputList = FlowMeterSignalType.GetFlowElectricSignalList();
            // The input unit matches on Name or AliasName, compared after upper-casing both sides,
            // so "kpa" finds "kPa"; the first match wins and no match gives null.
            uutInfo.InputSeletedItem = inputList.FirstOrDefault(t => t.Name.ToUpper().Equals(scanedTask.TaskCalInfo.UUTInputUnit.ToUpper()) || t.AliasName.ToUpper().Equals(scanedTask.TaskCalInfo.UUTInputUnit.ToUpper()));
            // The output signal is matched on its app number and is null if none matches.
            uutInfo.OutputSeletedItem = outputList.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTOutputAppNumber);

            // Only Linear stays Linear; every other DPC transfer function becomes Square.
            if (scanedTask.TaskCalInfo.UUTTransferFunc == Selbera.Comm.Data.DPC.TransferFunction.Linear)
            {
                uutInfo.TransferFunctionSeletedItem = DomainModel.TransferFunction.Linear;
            }
            else
            {
                uutInfo.TransferFunctionSeletedItem = DomainModel.TransferFunction.Square;
            }

            // The default profile is keyed on UUTType, then initialised and loaded with settings
            // before its item list is copied into CalibrationInfo.
            calibrationRecord.UUTConfiguration = DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            DataAccess.Config.CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            DataAccess.GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            // Without industry norms, the norm code, name and list stay unchanged.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0)
            {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;

                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<Calibration.SerializableIndustryNorm>();
                foreach (var item in calibrationRecord.UUTConfiguration.IndustryNorms)
                {
                    var industryNorm = new Calibration.SerializableIndustryNorm(item);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(industryNorm);
                }
            }
            // The record number falls back to RecordNoPrefix plus the UUT name when SetRecordNo
            // leaves it empty.
            SetRecordNo(calibrationRecord);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
            DateTime calDate = GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = calDate;
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            // DueDate is computed only if an interval value exists, either from this lookup or
            // from earlier data.
            var calPeriod = DataAccess.DataClass.CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (calPeriod != null)
            {
                calibrationRecord.CalibrationInfo.CalIntervalValue = calPeriod.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = calPeriod.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = DomainModel.Common.CalibrationIntervalDateType.GetData();
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = DomainModel.Common.CalibrationIntervalDateType.GetCalRecordDueDatetime(calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value, calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // The task's humidity, temperature and operator replace what GetEnvironmentInfo filled
            // in.
            DataAccess.GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);
       
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;
            calibrationRecord.CalibrationInfo.UploadDate = DateTime.Now;
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;


            // The test configuration refers back to this record and to its single UUT object.
            calibrationRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgram.TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new ObservableCollection<UUTInfo.UUTBaseInfo>() { calibrationRecord.UUTInfo };
            // The profile uses one cycle, the task's input range and unit, and a set point count
            // from the as-found upward output points; unlike the transmitter path it carries no
            // CJC settings.
            calibrationRecord.TestConfiguration.Profile = new Calibration.Profiles.Process.FLOWDeltaPressureFlowmetersCalibrationProfile()
            {
                Cycles = 1,
                UpValue = (double)scanedTask.TaskCalInfo.UUTInputMax,
                DownValue = (double)scanedTask.TaskCalInfo.UUTInputMin,
                ValueUnit = scanedTask.TaskCalInfo.UUTInputUnit,
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric,
            };

            // Set points are divided after the profile and UUTConfiguration are in place, since
            // AutoDivideSetPoints takes that configuration.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);

            // As-found and as-left data are separate instances sharing the UUTInfo and profile,
            // each with a new AccuracyGradesSetting.
            calibrationRecord.AsFoundData = new Calibration.TestData.Process.Process_FLOW_DeltaPressureFlowmeters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new Calibration.AccuracyGradesSetting());
            calibrationRecord.AsLeftData = new Calibration.TestData.Process.Process_FLOW_DeltaPressureFlowmeters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new Calibration.AccuracyGradesSetting());

            // An empty task operator falls back to the logged-in user's name.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier))
            {
                calibrationRecord.CalibrationInfo.Verifier = TestConfiguration.GlobalParam.Instance.LoginUser.UserName;
            }
            // A missing UUT name falls back to the task's UUTID.
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName))
            {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;

            }
            return calibrationRecord;
        }

        #endregion

    }
}
