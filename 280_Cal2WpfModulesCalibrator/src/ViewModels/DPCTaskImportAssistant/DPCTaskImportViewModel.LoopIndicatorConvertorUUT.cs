/*
 * Builds a ready-to-run CalibrationRecord from a scanned Task22X for two kinds of loop device,
 * with one method per kind following the same sequence of steps. Each method replaces the record's
 * test configuration and creates the device-specific gauge info. It looks up the UUT type in
 * P_uutTypeList, copies identity and range data from TaskCalInfo, and loads the default UUT
 * profile with its calibration items and industry norms. It then sets the record number, dates,
 * interval, due date and environment data, and links the TestProgramConfiguration back to the
 * record. Finally it builds a symmetric set-point profile from the task's output range and creates
 * as-found and as-left test data from it. Results of phaseUUTCustomer and GetUUTDetailInfo are
 * reassigned to calibrationRecord, so later steps work on whatever object those helpers return.
 */
using Cal2.DataAccess;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.TestProgram;
using Cal2.Wpf.Business.Base;
using Cal2;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selbera.Comm.Data;
using Cal2.DomainModel.Calibration.Profiles.Process;
using Cal2.DomainModel.Calibration.TestData.Process;
using Cal2.Wpf.ModuleBase;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.DPCTaskImportAssistant {
    using UUT = Cal2.DomainModel.UUT;
    public partial class DPCTaskImportViewModel : TaskImportBaseViewModel {
        /// <summary>
        /// Catalogue of UUT types that both methods search by UUTTypeID. When no entry has the
        /// requested ID, FirstOrDefault leaves the record's UUTType null, and that value is then
        /// passed on to GetDefaultUUTProfile and CalibratingPeriodDAO.GetData.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Cal2.Wpf.ModuleBase.UUTType> P_uutTypeList;

        
        /// <summary>
        /// Maps a scanned task onto a loop-indicator record. The task's input range and decimals
        /// describe the device input, while its output range, unit and as-found up output points
        /// shape the calibration profile. Each lookup feeds the next, so steps that read
        /// UUTInfo.UUTType or UUTConfiguration must stay after the lines that set them.
        /// </summary>
        private Cal2.DomainModel.Calibration.CalibrationRecord SetLOOPInditorUUTInfo(Cal2.DomainModel.Calibration.CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            // A fresh configuration with a base profile is created first so that later assignments
            // to TestConfiguration have an object to write to. The profile is replaced near the
            // end by the indicator-specific one.
            calibrationRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            calibrationRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.Process.LOOPIndicatorsGaugeInfo();
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 330010).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(300);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            // The record returned here is used from this point on.
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            UUT uut = null;
            // When IsNotMatchUUT is true, the task's UUTID is stored only as the factory number.
            // Otherwise GetUUTDetailInfo fills the record from details keyed by that ID, and uut
            // is passed by ref to receive the matched item.
            if (this.IsNotMatchUUT) {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            } else {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uut);
            }
            // The cast gives access to the indicator-specific fields of the gauge info created
            // above.
            var uutInfo = calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.Process.LOOPIndicatorsGaugeInfo;
            uutInfo.ServiceCondition = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            // floatToDouble converts the task's float limits: the max becomes InputUpValue and the
            // min becomes InputDownValue.
            var uUTInputMin = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            var uUTInputMax = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            uutInfo.InputUpValue = uUTInputMax;
            uutInfo.InputDownValue = uUTInputMin;
            uutInfo.FullScaleAccuracy = scanedTask.TaskCalInfo.UUTFSError;
            // Resolution is one unit in the last decimal place. For example, UUTInputDecimals of 3
            // gives 1.0 / 10^3 = 0.001, and 0 gives 1.
            uutInfo.Resolution = 1.0/Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);
            var listElectronicSignalUnit = ElectricSignalUnit.GetFlowUnits();
            // The input signal item is the first flow unit whose ADT31XItemAppNumber_Loop equals
            // the task's UUTInputAppNumber. It is null when none match.
            uutInfo.InputSeletedItem = listElectronicSignalUnit.FirstOrDefault(t => t.ADT31XItemAppNumber_Loop == scanedTask.TaskCalInfo.UUTInputAppNumber);
            // Only the DPC Linear value maps to Linear; every other transfer function from the
            // task becomes Square.
            uutInfo.TransferFunctionSeletedItem = scanedTask.TaskCalInfo.UUTTransferFunc == Selbera.Comm.Data.DPC.TransferFunction.Linear ? Cal2.DomainModel.TransferFunction.Linear : Cal2.DomainModel.TransferFunction.Square;
            // The default profile is looked up by the UUT type chosen above. Init and
            // LoadCalibrationItemsSetting then prepare its calibration items, each receiving the
            // configuration in a one-element collection. CalibrationItemList is copied into
            // CalibrationInfo only after both calls.
            calibrationRecord.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            Cal2.DataAccess.Config.CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            // The first industry norm supplies the record's norm code and name, and every norm is
            // copied into a new SerializableIndustryNorm list. With a null or empty norm
            // collection, these fields keep whatever values they already had.
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0) {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var norm in calibrationRecord.UUTConfiguration.IndustryNorms) {
                    var snorm = new SerializableIndustryNorm(norm);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(snorm);
                }
            }
            // SetRecordNo runs first. Only when it leaves RecordNo null or empty is RecordNoPrefix
            // joined with the task's UUTName; for example, prefix "P-" and name "X1" give "P-X1".
            SetRecordNo(calibrationRecord);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
            // The calibration date comes from the task's update time via GetDatetime, and
            // ReceivedDate is cleared.
            var dueCalTime = GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = dueCalTime;
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            // When a stored period exists for this UUT info, its value and date-type ID are
            // copied. CalIntervalTypes is filled with the full list either way.
            var intervalSetting = Cal2.DataAccess.DataClass.CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (intervalSetting != null) {
                calibrationRecord.CalibrationInfo.CalIntervalValue = intervalSetting.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = intervalSetting.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is computed only when an interval was found above or already set.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                                                               calibrationRecord.CalibrationInfo.CalibrationDate,
                                                               calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                                                               calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // GetEnvironmentInfo runs before the task's humidity, temperature and operator are
            // written. Those task values therefore take precedence over anything it set in the
            // same fields.
            GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;
            // UploadDate is the local time at which the import runs.
            calibrationRecord.CalibrationInfo.UploadDate = DateTime.Now;
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            // The configuration points back to this record as its only calibration record and to
            // its UUTInfo as its only UUT object. It takes its UUT type from the loaded
            // configuration, and CallEntry marks it as started from DataCenter.
            calibrationRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { calibrationRecord.UUTInfo };
            // The profile covers one cycle over the task's output range and unit. Its set-point
            // count comes from GetSingleBNoNaNCount applied to the as-found up output point list,
            // and the points are spread symmetrically.
            calibrationRecord.TestConfiguration.Profile = new Cal2.DomainModel.Calibration.Profiles.Process.LOOPIndicatorsCalibrationProfile() {
                Cycles = 1,
                UpValue = scanedTask.TaskCalInfo.UUTOutputMax,
                DownValue = scanedTask.TaskCalInfo.UUTOutputMin,
                ValueUnit = scanedTask.TaskCalInfo.UUTOutputUnit,
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric
            };
            // Points are generated after the profile is assigned. The as-found and as-left test
            // data are created afterwards so that both receive the profile with its points, the
            // same UUT info and their own new AccuracyGradesSetting.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);
            calibrationRecord.AsFoundData = new Cal2.DomainModel.Calibration.TestData.Process.Process_LOOP_Indicators_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            calibrationRecord.AsLeftData = new Cal2.DomainModel.Calibration.TestData.Process.Process_LOOP_Indicators_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            // If the task has no operator, the logged-in user's name becomes the verifier. If the
            // UUT name is still empty, the task's UUTID is used instead.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier)) {
                calibrationRecord.CalibrationInfo.Verifier = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.UserName;
            }
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName)) {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;
            }

            return calibrationRecord;
        }

        /// <summary>
        /// Follows the same sequence for a signal isolator or converter, with these differences:
        /// UUT type ID 330020, the LOOPSignalIsolatorConverters gauge info, profile and test data,
        /// and the task's input limits written to the output range fields. The signal item is
        /// chosen from the loop convertor signal types, and no transfer function is set. Shared
        /// steps appear in both methods, so a change to one usually has to be repeated in the
        /// other.
        /// </summary>
        private Cal2.DomainModel.Calibration.CalibrationRecord SetLoopConvertorUUTInfo(Cal2.DomainModel.Calibration.CalibrationRecord calibrationRecord, Task22X scanedTask)
        {
            calibrationRecord.TestConfiguration = new Cal2.DomainModel.TestConfiguration.TestProgram.TestProgramConfiguration();
            calibrationRecord.TestConfiguration.Profile = new Cal2.DomainModel.Calibration.Profiles.CalibrationProfileBase();
            calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Calibration;
            calibrationRecord.JJGCalibrationMode = true;
            calibrationRecord.UUTInfo = new Cal2.DomainModel.Calibration.UUTInfo.Process.LOOPSignalIsolatorConvertersGaugeInfo();
            calibrationRecord.UUTInfo.UUTType = P_uutTypeList.AsEnumerable().Where(t => t.UUTTypeID == 330020).FirstOrDefault();
            calibrationRecord.UUTInfo.UUTClassification = Cal2.Wpf.ModuleBase.Configuration.UUTTypeHelper.GetUUTClassification(300);
            calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTName;
            calibrationRecord = phaseUUTCustomer(calibrationRecord, scanedTask.TaskCalInfo.UUTCustomer);
            UUT uut = null;
            // Same matching rule as the indicator: either only the factory number is set, or
            // stored details are fetched by UUTID.
            if (this.IsNotMatchUUT) {
                calibrationRecord.UUTInfo.FactoryNo = scanedTask.TaskCalInfo.UUTID;
            } else {
                calibrationRecord = GetUUTDetailInfo(calibrationRecord, scanedTask.TaskCalInfo.UUTID, ref uut);
            }
            var uutInfo = calibrationRecord.UUTInfo as Cal2.DomainModel.Calibration.UUTInfo.Process.LOOPSignalIsolatorConvertersGaugeInfo;
            uutInfo.ServiceCondition = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.DefaultServiceCondition;
            var uUTInputMin = floatToDouble(scanedTask.TaskCalInfo.UUTInputMin);
            var uUTInputMax = floatToDouble(scanedTask.TaskCalInfo.UUTInputMax);
            // The task's UUTInputMax and UUTInputMin are stored as the converter's OutputUpValue
            // and OutputDownValue.
            uutInfo.OutputUpValue = uUTInputMax;
            uutInfo.OutputDownValue = uUTInputMin;
            uutInfo.FullScaleAccuracy = scanedTask.TaskCalInfo.UUTFSError;
            // Same decimals rule: for example, 2 decimals give 1.0 / 100 = 0.01.
            uutInfo.Resolution = 1.0 / Math.Pow(10, scanedTask.TaskCalInfo.UUTInputDecimals);
            var listElectronicSignalUnit = ElectricSignalUnit.GetLoopConvertorSignalType();
            // Matched on ADT31XItemAppNumber against UUTOutputAppNumber, whereas the indicator
            // uses the _Loop number against the input app number. The result is null when nothing
            // matches.
            uutInfo.OutputSeletedItem = listElectronicSignalUnit.FirstOrDefault(t => t.ADT31XItemAppNumber == scanedTask.TaskCalInfo.UUTOutputAppNumber);
            // The profile lookup must follow the UUT type assignment above, and the item list is
            // copied only after Init and LoadCalibrationItemsSetting have run.
            calibrationRecord.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetDefaultUUTProfile(calibrationRecord.UUTInfo.UUTType);
            Cal2.DataAccess.Config.CalibrationItemHelper.Init(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration });
            GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration>() { calibrationRecord.UUTConfiguration }, null);
            calibrationRecord.CalibrationInfo.CalibrationItemConfig = calibrationRecord.UUTConfiguration.CalibrationItemList;
            if (calibrationRecord.UUTConfiguration.IndustryNorms != null && calibrationRecord.UUTConfiguration.IndustryNorms.Count > 0) {
                calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Code;
                calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNorms.ElementAt(0).Name;
                calibrationRecord.CalibrationInfo.IndustryNormList = new ObservableCollection<SerializableIndustryNorm>();
                foreach (var norm in calibrationRecord.UUTConfiguration.IndustryNorms) {
                    var snorm = new SerializableIndustryNorm(norm);
                    calibrationRecord.CalibrationInfo.IndustryNormList.Add(snorm);
                }
            }
            // The record-number fallback and the date and interval handling below match the
            // indicator method step for step.
            SetRecordNo(calibrationRecord);
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.RecordNo))
                calibrationRecord.CalibrationInfo.RecordNo = RecordNoPrefix + scanedTask.TaskCalInfo.UUTName;
            var dueCalTime = GetDatetime(scanedTask.TaskUpdateTime);
            calibrationRecord.CalibrationInfo.CalibrationDate = dueCalTime;
            calibrationRecord.CalibrationInfo.ReceivedDate = null;
            var intervalSetting = Cal2.DataAccess.DataClass.CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
            if (intervalSetting != null) {
                calibrationRecord.CalibrationInfo.CalIntervalValue = intervalSetting.Value;
                calibrationRecord.CalibrationInfo.CalIntervalDateType = intervalSetting.DateType.ID;
            }
            calibrationRecord.CalibrationInfo.CalIntervalTypes = CalibrationIntervalDateType.GetData();
            // The due date is computed only when an interval was found above or already set.
            if (calibrationRecord.CalibrationInfo.CalIntervalValue.HasValue)
                calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                                                               calibrationRecord.CalibrationInfo.CalibrationDate,
                                                               calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                                                               calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
            // Task values written after this call take precedence over environment data for the
            // same fields.
            GlobalDAO.GetEnvironmentInfo(calibrationRecord.CalibrationInfo);
            calibrationRecord.CalibrationInfo.Humidity = scanedTask.TaskCalInfo.TaskHumidity.ToString();
            calibrationRecord.CalibrationInfo.Temperature = scanedTask.TaskCalInfo.TaskTemperature.ToString();
            calibrationRecord.CalibrationInfo.Verifier = scanedTask.TaskCalInfo.TaskOperator;
            calibrationRecord.CalibrationInfo.UploadDate = DateTime.Now;
            calibrationRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;
            calibrationRecord.TestConfiguration.CalibrationRecords = new ObservableCollection<CalibrationRecord>() { calibrationRecord };
            calibrationRecord.TestConfiguration.Configuration = calibrationRecord.UUTConfiguration;
            calibrationRecord.TestConfiguration.UUTType = calibrationRecord.UUTConfiguration.CurrentUUTType;
            calibrationRecord.TestConfiguration.CallEntry = TestProgramConfiguration.TestProgramCallEntry.DataCenter;
            calibrationRecord.TestConfiguration.UUTObjects = new ObservableCollection<UUTBaseInfo>() { calibrationRecord.UUTInfo };
            // The converter profile uses the task's output range, unit and as-found up point
            // count, just as the indicator profile does.
            calibrationRecord.TestConfiguration.Profile = new Cal2.DomainModel.Calibration.Profiles.Process.LOOPSignalIsolatorConvertersCalibrationProfile() {
                Cycles = 1,
                UpValue = scanedTask.TaskCalInfo.UUTOutputMax,
                DownValue = scanedTask.TaskCalInfo.UUTOutputMin,
                ValueUnit = scanedTask.TaskCalInfo.UUTOutputUnit,
                SetPointNumber = GetSingleBNoNaNCount(scanedTask.TaskCalData.CalDataAsFound.UpProcessOutputPointList),
                DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric
            };
            // The points must exist before the test data objects are built from this profile.
            calibrationRecord.TestConfiguration.Profile.Points = calibrationRecord.TestConfiguration.Profile.AutoDivideSetPoints(calibrationRecord.UUTConfiguration);
            calibrationRecord.AsFoundData = new Cal2.DomainModel.Calibration.TestData.Process.Process_LOOP_SignalIsolatorConverters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            calibrationRecord.AsLeftData = new Cal2.DomainModel.Calibration.TestData.Process.Process_LOOP_SignalIsolatorConverters_TestData(calibrationRecord.UUTInfo, calibrationRecord.TestConfiguration.Profile, new AccuracyGradesSetting());
            // Same fallbacks as the indicator: the login user's name for an empty verifier and the
            // UUTID for an empty UUT name.
            if (string.IsNullOrEmpty(calibrationRecord.CalibrationInfo.Verifier)) {
                calibrationRecord.CalibrationInfo.Verifier = Cal2.DomainModel.TestConfiguration.GlobalParam.Instance.LoginUser.UserName;
            }
            if (string.IsNullOrEmpty(calibrationRecord.UUTInfo.UUTName)) {
                calibrationRecord.UUTInfo.UUTName = scanedTask.TaskCalInfo.UUTID;
            }

            return calibrationRecord;
        }
    }
}
