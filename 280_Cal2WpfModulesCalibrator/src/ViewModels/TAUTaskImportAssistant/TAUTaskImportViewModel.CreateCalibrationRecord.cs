/*
 * Builds one calibration record from data imported from a calibrator. It fills in identity, batch
 * number, operator, device-under-test info and the default profile for that device type, then
 * environment, interval, due date and other calibration settings. It then picks the import routine
 * and calculation helper by the concrete type of the saved data. The record number is taken or
 * made early when isUpdateRecordNo is false, and made last when it is true. Steps depend on
 * earlier ones: SetUUTInfo must run before the profile lookup and ReceivedDate, and
 * CalibrationDate must be set before DueDate.
 */
using System;
using System.Collections.Generic;
using Cal2.MetrologyBase;
using Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant.Data;
using Selbera.Comm.Data.TAU;
using Cal2.DomainModel;
using Cal2.DataAccess.DataClass;
using Cal2.Wpf.Business;
using Cal2.Wpf.Business.Helper;
using Cal2.Core;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.Calibration;
using Cal2.Device.Interfaces;
using Cal2.DataAccess.Config;
using Cal2.DataAccess;
using Cal2.DomainModel.TestConfiguration;
using System.Collections.ObjectModel;
using Cal2.Util;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Wpf.Modules.Calibrator.Views;
using Selbera.Comm.Data;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using PhysicalQuantity = Cal2.MetrologyBase.PhysicalQuantity;
using Unit = Selbera.Domain.Unit;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant
{
    /// <summary>
    /// 导入任务ViewModel.
    /// </summary>
    public partial class TAUTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 创建一个校准记录.
        /// </summary>
        /// <param name="labInfo">实验室信息.</param>
        /// <param name="pbSaveData">被导入的数据.</param>
        /// <param name="dataInfo">导入数据的基本信息.</param>
        /// <returns></returns>
        private CalibrationRecord CreateCalibrationRecord(CalibrationLabInfo labInfo, PBDataSaveModelBase pbSaveData
            , TAUApplicationDataInfo dataInfo,List<string> innerIDs, string channelNmae = null, bool isUpdateRecordNo = true)
        {
            var calRecord = new CalibrationRecord();
            // The file GUID becomes 32 uppercase hex characters with its hyphens dropped, and this
            // is the ID that the stored-data lookup below searches by.
            calRecord.RecordID = pbSaveData.FileGuid.ToString().Replace("-", "").ToUpper();

            if (pbSaveData is PBDataSaveModel_SW)
            {
                // SW data gets a freshly generated ID instead, so the lookup below searches with
                // the new ID rather than the file GUID.
                calRecord.RecordID = Cal2Guid.NewGuid();
            }

            // The batch number is "T" followed by 14 digits of the update time (year, month, day,
            // hour, minute, second).
            calRecord.TestBatchNo = string.Format("T{0}", dataInfo.UpdateTime.ToString("yyyyMMddHHmmss"));
            calRecord.IsCalibratorImportingData = true;

            calRecord.DataSource = CalRecordDataSource.Calibrator;
            calRecord.CreateDate = calRecord.UpdateDate = DateTime.Now;

            calRecord.Operator = dataInfo.Operator;

            // 初始化UUT信息.
            SetUUTInfo(calRecord, pbSaveData, dataInfo, channelNmae);

            // 初始化校准配置.
            calRecord.CalibrationInfo = new CalibrationInfo();

            //// 初始化被测器配置.
            calRecord.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(calRecord.UUTInfo.UUTType);
            // Only JJG profiles get their calibration item settings loaded. The loader takes a
            // collection, so the profile is wrapped as a single item.
            if (calRecord.UUTConfiguration.StandardType == IndustryStandardType.JJG)
            {
                GlobalParamDAO.LoadCalibrationItemsSetting(new ObservableCollection<UUTConfiguration> { calRecord.UUTConfiguration });
            }

            // 校准结果
            calRecord.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.InCalibration;

            // When the number is not to be updated, the number of the stored data with the same ID
            // is reused and that data is kept as SourceCalData. If no stored data is found, a new
            // number is made now.
            if (!isUpdateRecordNo)
            {
                var dataClass = CalibrationDataDAO.GetCalibrationDataByDataID(calRecord.RecordID);
                if (dataClass != null)
                {
                    calRecord.CalibrationInfo.RecordNo = dataClass.DataNumber;

                    // 记录校准记录的校准配置记录和记录编号.
                    calRecord.SourceCalData = dataClass;
                }
                else
                {
                    SetRecordNo(calRecord);
                }
            }

            calRecord.TemperatureTaskID = Cal2Guid.NewGuid();

            // 校准配置的默认值.
            GlobalDAO.SetCalibrationDefaultValue(calRecord.CalibrationInfo, calRecord.UUTConfiguration);

            calRecord.CalibrationInfo.IsCycleCal = calRecord.UUTInfo.IsCycleCal;
            calRecord.CalibrationInfo.CalIntervalValue = 12;
            calRecord.CalibrationInfo.CalIntervalDateType = CalibrationIntervalDateType.Months.ID;
            
            calRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>();

            var pbSaveSE = pbSaveData as PBDataSaveModel_SE;
            if (pbSaveSE != null)
            {
                // double.Equals treats NaN as equal to NaN, so this detects a missing reading,
                // where == would not. The Celsius reading is converted to the system unit and
                // rounded to 7 decimals; for example, 20 °C shown in °F gives "68".
                if (!pbSaveSE.LabTemperature.Equals(double.NaN))
                {
                    calRecord.CalibrationInfo.TemperatureUnit = pbSaveSE.SystemTEMPUnitName;
                    calRecord.CalibrationInfo.Temperature = Math.Round(((PhysicalQuantity)new Temperature(pbSaveSE.LabTemperature, TemperatureUnit.C)
                        .ToUnit(Unit.Parse(pbSaveSE.SystemTEMPUnitName))).Value, 7).ToString();
                }
                else
                {
                    // With no lab temperature, the default ambient value and its unit are used.
                    calRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.ToString();
                    calRecord.CalibrationInfo.Temperature = CalibrationInfo.AmbientTemperatureDefault.Value.ToString();
                }

                // Humidity is stored as text, and a missing reading falls back to "50".
                if (!pbSaveSE.LabHumidity.Equals(double.NaN))
                    calRecord.CalibrationInfo.Humidity = pbSaveSE.LabHumidity.ToString();
                else
                    calRecord.CalibrationInfo.Humidity = "50";
            }
            else
            {
                // Data that is not SE carries no environment readings, so the default temperature
                // and 50 humidity are used.
                calRecord.CalibrationInfo.TemperatureUnit = CalibrationInfo.AmbientTemperatureDefault.Unit.ToString();
                calRecord.CalibrationInfo.Temperature = CalibrationInfo.AmbientTemperatureDefault.Value.ToString();
                calRecord.CalibrationInfo.Humidity = "50";
            }

            //大气压是必填数值，而导入的数据必填但值未必填写.
            calRecord.CalibrationInfo.Atmosphere = GlobalDAO.GetAtmosphereValue();
            calRecord.CalibrationInfo.AtmosphereUnit = GlobalDAO.GetAtmosphereUnit();

            // 校准人员.
            calRecord.CalibrationInfo.Verifier = GlobalParam.Instance.LoginUser.FullName;

            calRecord.CalibrationInfo.LabInfo = labInfo;

            calRecord.CalibrationInfo.CalibrationDate = pbSaveData.LastUpdateTime;

            calRecord.CalibrationInfo.InstallPerson = "";
            calRecord.CalibrationInfo.InstallDate = null;
            calRecord.CalibrationInfo.VerificationDate = null;
            // The receive date of the linked device is preferred when one is attached; otherwise
            // the date held in UUTInfo is used.
            calRecord.CalibrationInfo.ReceivedDate = calRecord.UUTInfo.UUT != null ? calRecord.UUTInfo.UUT.ReceiveDate : calRecord.UUTInfo.ReceivedDate;

            calRecord.CalibrationInfo.CertificateNo = "";
            calRecord.CalibrationInfo.Auditor = "";

            // The due date is computed only when both the interval type and the value are present.
            // With the 12-month interval set above, it falls 12 months after CalibrationDate as
            // computed by GetCalRecordDueDatetime.
            if (calRecord.CalibrationInfo.CalIntervalDateTypeObject != null && calRecord.CalibrationInfo.CalIntervalValue.HasValue)
            {
                calRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                    calRecord.CalibrationInfo.CalibrationDate, (int)calRecord.CalibrationInfo.CalIntervalValue, calRecord.CalibrationInfo.CalIntervalDateTypeObject);
            }

            #region 与JJG检定切换相关-2014年9月9日19:52:15

            // 导入的数据不使用计量检定模式.
            calRecord.JJGCalibrationMode = false;

            #endregion

            #region 业务类型相关-2013年12月6日15:22:23

            calRecord.CalibrationInfo.BusinessType = BusinessType.Calibration;

            #endregion

            // The profile's industry norms are copied into the calibration info before the
            // type-specific import, so they are present when the data is added.
            calRecord.CalibrationInfo.ImportIndustryNorms(calRecord.UUTConfiguration.IndustryNorms);

            // ETF data also gets its device list from the data info and uses the space temperature
            // field calculation. SE and SW imports receive innerIDs. A data type matching no
            // branch gets no measurement import and no calculation.
            if (pbSaveData is PBDataSaveModel_ETF)
            {
                ImportData_ETF(calRecord, pbSaveData as PBDataSaveModel_ETF);

                var list = GetCalibrationDevices(dataInfo,pbSaveData);
                calRecord.CalibrationInfo.CalibrationDeviceList = new ObservableCollection<LabDevice>(list);
                CalibrationRecordCalculateHelper.CalculateSpaceTemperatureFieldRecord(calRecord);
            }
            else if (pbSaveData is PBDataSaveModel_SE)
            {
                ImportData_SE(calRecord, pbSaveData as PBDataSaveModel_SE, innerIDs);
                CalibrationRecordCalculateHelper.CalculateRecord(calRecord);
            }
            else if (pbSaveData is PBDataSaveModel_TF)
            {
                ImportData_TF(calRecord, pbSaveData as PBDataSaveModel_TF);
                CalibrationRecordCalculateHelper.CalculateRecord(calRecord);
            }
            else if (pbSaveData is PBDataSaveModel_SW)
            {
                ImportData_SW(calRecord, pbSaveData as PBDataSaveModel_SW, innerIDs);
                CalibrationRecordCalculateHelper.CalculateRecord(calRecord);
            }

            // Numbering last means the record already holds its imported and calculated data when
            // SetRecordNo runs.
            if (isUpdateRecordNo)
            {
                SetRecordNo(calRecord);
            }
            return calRecord;
        }
    }
}
