/*
 * Converts between stored calibration rows (CalibrationData) and the in-memory CalibrationRecord
 * that the application works with, and reads calibration rows from the database.
 * CreateCalibrationRecord turns the as-found and as-left test data of a row into objects and
 * copies the row's fields onto a record. SetCalibrationDataByCalibrationRecord goes the other way:
 * it converts the test data for the industry standard, works out the overall result, certificate
 * number and due date, and writes every field back. CreateSourceCalibrationData binds a record to
 * the row it will be saved into. The private UUT and schedule helpers only change entity fields in
 * memory and call no save. The query methods open a short-lived Cal2Context per call or pass their
 * filters to CalibrationDataQueryHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;
using System.Collections.ObjectModel;
using Cal2.Core.Services;
using System.Windows;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration.Paging;
using System.Transactions;
using Cal2.Device.Interfaces;
using Cal2.DomainModel;
using Cal2.DomainModel.Proxies;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Device.Base;
using Cal2.Wpf.CommonResx.Treeview;

namespace Cal2.DataAccess.DataClass
{
    /// <summary>
    /// 校准数据访问对象
    /// </summary>
    public partial class CalibrationDataDAO
    {
        /// <summary>
        /// 从校准数据转换为校准记录
        /// </summary>
        public static CalibrationRecord CreateCalibrationRecord(CalibrationData sourceData)
        {
            // A null row gives a null record, so callers must check the result before using it.
            if (sourceData == null) return null;
            CalibrationRecord record = new CalibrationRecord();
            // Keeping the source row on the record lets CreateSourceCalibrationData later write
            // changes back into this same entity instead of a new one.
            record.SourceCalData = sourceData;
            record.RecordID = sourceData.DataID;
            record.UUTInfo = UUTBaseInfo.LoadUUTInfo(sourceData.UUTInfo);

            // The UUT info text is loaded first, and the row's own DUTNo column is used only when
            // that info has no DUT number of its own. A non-empty value already in the info is
            // kept.
            if (record.UUTInfo != null && string.IsNullOrEmpty(record.UUTInfo.DUTNo))//补充UUT的DUT号
            {
                record.UUTInfo.DUTNo = sourceData.DUTNo;
            }

            record.CalibrationInfo = Cal2.DomainModel.Calibration.CalibrationInfo.LoadInfo(sourceData);
            record.UUTConfiguration = Cal2.DataAccess.Config.UUTProfileDAO.GetUUTProfile(sourceData.UUTConfigurationID);

            // A null or zero-length as-found value is not loaded, so AsFoundData stays unset and
            // reads as "no as-found test" later in SetCalibrationDataByCalibrationRecord.
            if (sourceData.AsFoundData != null && sourceData.AsFoundData.Length != 0)
            {
                record.AsFoundData = TestDataBase.LoadData(sourceData.AsFoundData);
                if (record.AsFoundData != null)
                {
                    record.AsFoundData.DataMapping();
                    // Tagging the data set as AsFound after loading marks which phase it belongs
                    // to, whatever the stored content says.
                    record.AsFoundData.DataType = TestDataType.AsFound;
                }
            }

            // Same handling as the as-found data: only a non-empty stored value is loaded, mapped
            // and tagged as AsLeft.
            if (sourceData.AsLeftData != null && sourceData.AsLeftData.Length != 0)
            { 
                record.AsLeftData = TestDataBase.LoadData(sourceData.AsLeftData);
                if (record.AsLeftData != null)
                {
                    record.AsLeftData.DataMapping();
                    record.AsLeftData.DataType = TestDataType.AsLeft;
                }
            }

            // The overall result stored in the row's TestResultStatus replaces whatever result the
            // loaded CalibrationInfo carried. This keeps the record consistent with the value
            // SetCalibrationDataByCalibrationRecord last wrote.
            if (record.CalibrationInfo != null)
                record.CalibrationInfo.CalibrationResult = sourceData.TestResultStatus;

            if (sourceData.DataSource.HasValue)
            {
                CalRecordDataSource recordDataSource;
                // The stored number is turned into text and parsed as an enum. A numeric string
                // such as "2" parses to the member whose underlying value is 2. If parsing fails,
                // the record keeps its default DataSource.
                if (Enum.TryParse(sourceData.DataSource.Value.ToString(), out recordDataSource))
                {
                    record.DataSource = recordDataSource;
                }
            }

            record.TestBatchNo = sourceData.TestBatchNo;
            // A null JJGCalibrationMode in the row is read as false.
            record.JJGCalibrationMode = sourceData.JJGCalibrationMode.HasValue ? sourceData.JJGCalibrationMode.Value : false;

            // Dates are copied only when present, so a null column leaves the record's default
            // date in place.
            if (sourceData.CreateDate.HasValue) record.CreateDate = sourceData.CreateDate.Value;
            if (sourceData.UpdateDate.HasValue) record.UpdateDate = sourceData.UpdateDate.Value;
            record.Operator = sourceData.Operator;

            record.RecordBackupPath = sourceData.RecordBackupPath;
            record.UploadDate = sourceData.UploadDate;
            record.UploadStatus = sourceData.UploadStatus;
            record.AuditStatus = sourceData.AuditStatus;
            record.DataPrinted = sourceData.DataPrinted;
            record.CertPrinted = sourceData.CertPrinted;
            record.LabelPrinted = sourceData.LabelPrinted;
            record.TemperatureTaskID = sourceData.CalTaskID;
            record.TextData = sourceData.CertDataXml;
            return record;
        }

        /// <summary>
        /// 转换校准数据列表为校准记录队列
        /// </summary>
        public static ObservableCollection<CalibrationRecord> CreateCalibrationRecord(ObservableCollection<CalibrationData> calibrationDatas)
        {
            // Builds a new collection, so the input collection is never changed.
            ObservableCollection<CalibrationRecord> records = new ObservableCollection<CalibrationRecord>();
            foreach (var data in calibrationDatas)
            {
                // Null rows are skipped, so the result can hold fewer items than the input.
                if (data == null) continue;
                records.Add(CreateCalibrationRecord(data));
            }
            return records;
        }

        /// <summary>
        /// 行转换校准记录为校准数据
        /// </summary>
        /// <param name="record">校准记录</param>
        /// <returns>校准数据</returns>
        public static CalibrationData CreateSourceCalibrationData(CalibrationRecord record)
        {
            CalibrationData data;
            // When the record has no source row yet, a new one is created and attached to the
            // record. Repeated saves then reuse that same entity.
            if (record.SourceCalData == null)
            {
                data = record.SourceCalData = new CalibrationData();
            }
            else
            {
                data = record.SourceCalData;
            }

            // All field copying and result calculation happens in
            // SetCalibrationDataByCalibrationRecord.
            return SetCalibrationDataByCalibrationRecord(record, data);
        }

        /// <summary>
        /// 获取UUT的校准状态
        /// </summary>
        /// <param name="record">校准记录</param>
        /// <returns>UUT的校准状态</returns>
        private static UUTCalStatus GetUutCalStatus(CalibrationRecord record)
        {
            // A missing record or missing calibration info counts as still in calibration, not as
            // failed.
            if (record == null || record.CalibrationInfo == null)
                return UUTCalStatus.InCalibration;

            CalibrationRecordTestItemStatus result = record.CalibrationInfo.CalibrationResult;
            // Only Pass and UnPass map to a final UUT status. Every other test status, for example
            // NotCalibration, falls through to InCalibration.
            if (result == CalibrationRecordTestItemStatus.Pass)
                return UUTCalStatus.Passed;

            if (result == CalibrationRecordTestItemStatus.UnPass)
                return UUTCalStatus.Failed;

            return UUTCalStatus.InCalibration;
        }

        /// <summary>
        /// 判断校准记录是否能更新UUT状态
        /// </summary>
        /// <param name="record">校准记录</param>
        /// <param name="uut">待更新的UUT</param>
        /// <returns>是否能更新UUT状态</returns>
        private static bool CanCalibrationRecordUpdateUut(CalibrationRecord record, UUT uut)
        {
            // Returns false rather than throwing on missing input, so UpdateUutCalStatus turns
            // such calls into no-ops.
            if (record == null || record.CalibrationInfo == null || uut == null)
                return false;

            // A UUT with no pending-status time accepts any record.
            if (!uut.PendingStatusSetTime.HasValue)
                return true;

            // The comparison is strict: a calibration dated exactly at the pending-status time
            // does not update the UUT. Only a later calibration does.
            return record.CalibrationInfo.CalibrationDate > uut.PendingStatusSetTime.Value;
        }

        /// <summary>
        /// 根据校准记录的结果更新UUT的校准状态
        /// </summary>
        /// <param name="record">校准记录</param>
        /// <param name="uut">待更新的UUT</param>
        private static void UpdateUutCalStatus(CalibrationRecord record, UUT uut)
        {
            if (!CanCalibrationRecordUpdateUut(record, uut))
                return;

            // Only the tracked UUT entity is changed here. Saving it is left to the context that
            // owns the entity.
            uut.CalStatusID = GetUutCalStatus(record).ID;
            uut.UpdateDate = DateTime.Now;
            uut.Operator = record.Operator;
        }

        /// <summary>
        /// 更新计划中的校准完成状态
        /// </summary>
        /// <param name="ctx">数据上下文</param>
        /// <param name="record">校准记录</param>
        private static void UpdateScheduleCalFinishDate(Cal2Context ctx, CalibrationRecord record)
        {
            // Any missing input makes this a silent no-op.
            if (ctx == null || record == null || record.UUTInfo == null)
                return;

            // Both the schedule ID and the UUT ID are needed to find the schedule detail row, so a
            // record made outside a schedule never marks anything finished.
            if (string.IsNullOrEmpty(record.UUTInfo.ScheduleID) || string.IsNullOrEmpty(record.UUTInfo.UUTID))
                return;

            UUTCalStatus status = GetUutCalStatus(record);
            // Only statuses that UUTCalStatus.IsFinishedStatus accepts mark the schedule entry
            // finished. Other results leave the schedule untouched.
            if (!UUTCalStatus.IsFinishedStatus(status))
                return;

            // Only the first matching schedule detail is marked. The change stays in the given
            // context until that context saves.
            var calFinish = ctx.UUTScheduleDetails.FirstOrDefault(
                t => t.ScheduleID.Equals(record.UUTInfo.ScheduleID) && t.UUTID.Equals(record.UUTInfo.UUTID));

            if (calFinish == null)
                return;

            calFinish.CalFinishStatus = CalibrationFinishStatus.Finished.ID;
            calFinish.CalFinishDate = DateTime.Now;
        }

        /// <summary>
        /// 行转换校准记录为校准数据
        /// </summary>
        /// <param name="record">校准记录</param>
        /// <returns>校准数据</returns>
        public static CalibrationData SetCalibrationDataByCalibrationRecord(CalibrationRecord record, CalibrationData data)
        {
            // When no row is passed, a fresh one is created but, unlike in
            // CreateSourceCalibrationData, not attached to the record. The caller must use the
            // returned object.
            if (data == null)
            {
                data = new CalibrationData();
            }

            // TestConfiguration is optional. Without it the solution IDs already in the row are
            // left as they are.
            if (record.TestConfiguration != null)
            {
                data.SubScriptionSolutionID = record.TestConfiguration.SubscribedTestSolutionID;
                if (record.TestConfiguration.TestSolution != null) data.TestSolutionID = record.TestConfiguration.TestSolution.ID;
            }

            // CalibrationInfo, UUTConfiguration and UUTInfo are dereferenced without checks from
            // here on, so all three must be set before calling.
            data.DataNumber = record.CalibrationInfo.RecordNo;
            data.BusinessTypeID = record.CalibrationInfo.BusinessType.TypeID;
            data.UUTClassID = record.UUTConfiguration.UUTClassID;
            data.UUTTypeID = record.UUTConfiguration.UUTTypeID;

            if (record.UUTInfo.SubUUTType != null) data.UUTSubTypeID = record.UUTInfo.SubUUTType.UUTTypeID;

            data.UUTConfigurationID = record.UUTConfiguration.ID;
            data.ScheduleID = record.UUTInfo.ScheduleID;
            data.UUTID = record.UUTInfo.UUTID;

            //数据结果
            bool isValid = true;//数据有效性
            bool isCalibrationPass = false;//数据是否计算通过（需要算出结果）
            string info = string.Empty;

            // Fills in a missing certificate number before it is copied to the row. An existing
            // number is never regenerated.
            if (string.IsNullOrEmpty(record.CalibrationInfo.CertificateNo))
            {//防止没有证书号
                // When record numbers serve as certificate numbers, the record number is reused.
                // Otherwise a number is taken from the serial-number service.
                if (!GlobalParam.Instance.IsUseRecordNoAsCertNo)
                {
                    // The serial-number pattern text is evaluated against the record.
                    // ClearDataSource then releases the record from the shared assist service.
                    SerialNumber serialNumber = SerialNumberDAO.GetUUTCertNo(data, record?.UUTInfo?.UUTName, true);
                    if (serialNumber != null)
                    {
                        ITextFunctionAssist assist = ServiceLocator.Instance.Resolve<ITextFunctionAssist>();
                        record.CalibrationInfo.CertificateNo = assist.Evaluate(record, serialNumber.PreviousSerialNumber.CurrentSerialNumberString);
                        assist.ClearDataSource();
                    }

                    // If no number could be made, a placeholder is used: "N/A" followed by the
                    // current time as a 17-digit stamp down to milliseconds. This keeps CertNo
                    // from being empty.
                    if (string.IsNullOrEmpty(record.CalibrationInfo.CertificateNo))
                        record.CalibrationInfo.CertificateNo = "N/A" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
                }
                else
                {
                    record.CalibrationInfo.CertificateNo = record.CalibrationInfo.RecordNo;
                }
            }
            data.CertNo = record.CalibrationInfo.CertificateNo;

            // As-found data is processed only when present. Its converted form, not the object on
            // the record, is what gets stored.
            if (record.AsFoundData != null)
            {
                // Temperature data first refreshes the links from its set points to the test data,
                // so the data written out matches the current set points.
                if (record.AsFoundData is TemperatureTestData)
                {
                    (record.AsFoundData as TemperatureTestData).UpdateAllSetPointDataReferenceToTestData();
                }

                string trans = string.Empty;
                TestDataBase result = record.AsFoundData;
                // JJG and ISO17025 configurations get a converted copy, and any conversion message
                // comes back in trans. Other standards store the data unchanged.
                if (record.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                    result = TestDataToJJGDataTransferHelper.GetTransformTestData(record.AsFoundData, record.UUTConfiguration, out trans);
                else if (record.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                    result = TestDataToISODataTransferHelper.GetTransformTestData(record.AsFoundData, record.UUTConfiguration, out trans);

                data.AsFoundData = result.BuildData();
                data.AsFoundResult = result.TestResult.StatusID;
                // Conversion messages are gathered into info under a localized heading for each
                // data set. They later become NoPassContent on the record.
                if (!string.IsNullOrEmpty(trans)) info += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASFOUNDDATA") + ":\r\n" + trans;
                if (!result.IsValidData()) isValid = false;

                // The pass flag follows the as-found result here, but a processed as-left set
                // below overwrites it. The last converted set decides.
                if (result.TestResult != CalibrationRecordTestItemStatus.Pass)
                {
                    isCalibrationPass = false;
                }
                else
                {
                    isCalibrationPass = true;
                }
            }
            else
            {
                // Without as-found data the row's as-found columns are cleared and marked
                // NotCalibration.
                data.AsFoundData = null;
                data.AsFoundResult = CalibrationRecordTestItemStatus.NotCalibration.StatusID;
            }

            // By C# precedence this reads as (JJG and not JJG mode) or no as-left data. For
            // example, a JJG record with JJGCalibrationMode false drops its as-left data even when
            // some exists.
            if (record.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG && !record.JJGCalibrationMode || record.AsLeftData == null)
            {
                data.AsLeftData = null;
                data.AsLeftResult = CalibrationRecordTestItemStatus.NotCalibration.StatusID;
            }
            else if (record.AsLeftData != null)
            {
                if (record.AsLeftData is TemperatureTestData)
                {
                    (record.AsLeftData as TemperatureTestData).UpdateAllSetPointDataReferenceToTestData();
                }

                string trans = string.Empty;
                TestDataBase result = record.AsLeftData;
                if (record.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG)
                    result = TestDataToJJGDataTransferHelper.GetTransformTestData(record.AsLeftData, record.UUTConfiguration, out trans);
                else if (record.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.ISO17025)
                    result = TestDataToISODataTransferHelper.GetTransformTestData(record.AsLeftData, record.UUTConfiguration, out trans);

                data.AsLeftData = result.BuildData();
                data.AsLeftResult = result.TestResult.StatusID;
                if (!string.IsNullOrEmpty(trans)) info += LanguageHelper.Instance.GetString("LANG_MODULE_DATACENTER_ASLEFTDATA") + ":\r\n" + trans;
                if (!result.IsValidData()) isValid = false;

                // Overwrites the as-found flag. For example, as-found UnPass followed by as-left
                // Pass leaves isCalibrationPass true, so the row's TestResult becomes Pass.
                if (result.TestResult != CalibrationRecordTestItemStatus.Pass)
                {
                    isCalibrationPass = false;
                }
                else
                {
                    isCalibrationPass = true;
                }
            }

            if (isCalibrationPass == true) //如果最终算出来是校准通过
            {
                data.TestResult = CalibrationRecordTestItemStatus.Pass.StatusID;
            }
            else
            {
                // In JJG without JJG mode no as-left data is stored, so the overall result is
                // simply the as-found result.
                if (record.UUTConfiguration.StandardType == Cal2.MetrologyBase.IndustryStandardType.JJG && !record.JJGCalibrationMode)
                {
                    data.TestResult = data.AsFoundResult;
                }
                else
                {
                    //没有通过，并且没有校准完成
                    //1、如果AF数据不存在，AL数据存在，那么判断结果以AL数据为准
                    //2、如果AF数据存在，AL数据不存在，那么判断结果以AF数据为准
                    //3、如果AF或者AL数据有一条是校准中，那么整体结果为校准中
                    //4、当AL状态未通过时，整体校准结果为未通过

                    if (data.AsFoundData != null && data.AsLeftData == null)
                    {
                        data.TestResult = data.AsFoundResult;
                    }
                    else if (data.AsFoundData == null && data.AsLeftData != null)
                    {
                        data.TestResult = data.AsLeftResult;
                    }
                    else if (data.AsFoundData != null && data.AsLeftData != null)
                    {
                        if (data.AsFoundResult == CalibrationRecordTestItemStatus.InCalibration.StatusID ||
                            data.AsLeftResult == CalibrationRecordTestItemStatus.InCalibration.StatusID)
                        {
                            data.TestResult = CalibrationRecordTestItemStatus.InCalibration.StatusID;
                        }
                        else
                        {
                            if (data.AsLeftResult == CalibrationRecordTestItemStatus.UnPass.StatusID)
                            {
                                data.TestResult = CalibrationRecordTestItemStatus.UnPass.StatusID;
                            }
                            else
                            {
                                //没有通过，并且没有校准完成 同时AL是通过状态
                                data.TestResult = CalibrationRecordTestItemStatus.Pass.StatusID;
                            }
                        }
                    }
                    else
                    {
                        // With neither data set stored, the result already on the record is kept
                        // as the row's result.
                        data.TestResult = record.CalibrationInfo.CalibrationResult.StatusID;
                    }
                }

            }

            // Writes the computed result back to the record, so the record and the row agree after
            // saving. TestResult has been set on every branch above.
            record.CalibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.Parse((byte)data.TestResult.Value);

            if (isValid) record.CalibrationInfo.IsCalculation = true;
            if (!string.IsNullOrEmpty(info)) record.CalibrationInfo.NoPassContent = info;

            // IsCalculation is decided by ValidBeforeCalculation, and SmartAuditRecord runs only
            // when it returns true.
            record.CalibrationInfo.IsCalculation = ValidBeforeCalculation(record);
            if (record.CalibrationInfo.IsCalculation) SmartAuditRecord(record);


            // UUT and calibration info are serialized after the certificate number and result are
            // final, so the stored text includes them.
            data.UUTInfo = record.UUTInfo.BuildInfo();
            data.CalInfo = record.CalibrationInfo.BuildInfo();
            data.UUTName = record.UUTInfo.UUTName;
            data.UUTFactoryNo = record.UUTInfo.FactoryNo;
            data.UUTCustomNo = record.UUTInfo.ConsignationNo;
            data.UUTSampleNo = record.UUTInfo.SampleNo;
            data.DUTNo = record.UUTInfo.DUTNo;
            data.ReserveNoOne = record.UUTInfo.ReserveNoOne;
            data.ReserveNoTwo = record.UUTInfo.ReserveNoTwo;
            // OrderNo and UUTCustomNo both come from ConsignationNo.
            data.OrderNo = record.UUTInfo.ConsignationNo;
            data.Customer = record.UUTInfo.Customer;
            data.UUTManufacturer = record.UUTInfo.Manufacturer;
            data.UUTModel = record.UUTInfo.Model;
            data.CalDate = record.CalibrationInfo.CalibrationDate;
            // A due date is stored only when the last converted data set passed. Any other outcome
            // clears it.
            if (isCalibrationPass)
                data.DueDate = record.CalibrationInfo.DueDate;
            else
                data.DueDate = null;
            data.Auditor = record.CalibrationInfo.Auditor;
            data.AuditDate = record.CalibrationInfo.VerificationDate;
            data.Verifier = record.CalibrationInfo.Verifier;
            data.DataSource = (int)record.DataSource;
            data.TestBatchNo = record.TestBatchNo;
            data.JJGCalibrationMode = record.JJGCalibrationMode;

            data.UUTRange = record.UUTInfo.UUTRangeStr;
            data.UUTAccuracy = record.UUTInfo.AccuracyStr;
            data.UUTResolution = record.UUTInfo.ResolutionStr;
            data.AuditStatus = record.CalibrationInfo.AuditStatus;

            data.UploadStatus = record.CalibrationInfo.UploadStatus;
            data.UploadDate = record.CalibrationInfo.UploadDate;
            data.Approver = record.CalibrationInfo.Approver;
            data.ApprovalDate = record.CalibrationInfo.ApproveDate;
            // Approval status is not stored on its own but derived: any non-empty approver name
            // counts as approved.
            data.ApprovalStatus = !string.IsNullOrEmpty(data.Approver);

            // An empty DataID marks a row that has not been saved yet. Only then are the creation
            // times set, on both the record and the row.
            if (string.IsNullOrEmpty(data.DataID))
            {
                record.CreateDate = DateTime.Now;//通过record控制创建时间和DataID的一致性
                data.CreateDate = DateTime.Now;
            }
            data.UpdateDate = DateTime.Now;
            IApp app = Application.Current as IApp;
            // When the running application implements IApp, the logged-in user replaces the
            // operator on both row and record. Otherwise the existing operator is kept.
            if (app != null) data.Operator = record.Operator = app.LoginUser;
            data.IsDelete = false;
            data.CalFee = record.CalibrationInfo.CalFee;
            // ServiceCondition is dereferenced without a check, so it must be set.
            data.UUTServiceConditionID = record.UUTInfo.ServiceCondition.ID;

            // The output-range text depends on the concrete UUT info type. A type not listed here
            // leaves UUTOutputRange unchanged.
            if (record.UUTInfo is PressureSensorInfo)
            {
                data.UUTOutputRange = (record.UUTInfo as PressureSensorInfo).OutputSignalUnit;
            }
            else if (record.UUTInfo is PressureTransmitterInfo)
            {
                // A pressure transmitter without a sub-type takes its TransmitterType first, so
                // the ID comparison below has a value to check.
                if (record.UUTInfo.SubUUTType == null) record.UUTInfo.SubUUTType = (record.UUTInfo as PressureTransmitterInfo).TransmitterType;

                if (record.UUTInfo.SubUUTType.UUTTypeID == 10030020)
                    data.UUTOutputRange = "HART";//HART显示“HART”，其他的显示输出信号
                else
                data.UUTOutputRange =  (record.UUTInfo as PressureTransmitterInfo).OutputSignal.ToString();
            }
            else if (record.UUTInfo is IPConvertersInfo)
            {
                data.UUTOutputRange = (record.UUTInfo as IPConvertersInfo).OutputSignal.ToString();
            }
            else if (record.UUTInfo is TemperatureTransmitterInfo)
            {
                data.UUTOutputRange = (record.UUTInfo as TemperatureTransmitterInfo).OutputSignal.ToString();
            }
            else if (record.UUTInfo is DomainModel.Calibration.UUTInfo.ProcessNew.Pro_GaugeInfoBase)
            {
                data.UUTOutputRange = (record.UUTInfo as DomainModel.Calibration.UUTInfo.ProcessNew.Pro_GaugeInfoBase).OutputSignalString;
            }

            data.UUTInstallMode = record.UUTInfo.InstallMode;
            data.UUTInstallLocation = record.UUTInfo.InstallLocation;
            data.UUTConnectionType = record.UUTInfo.ConnectionType;
            data.UUTOtherInformation = record.UUTInfo.OtherInformation;

            // Stamps the row with the current application version from GlobalParam.
            data.Version = GlobalParam.Instance.ACalVersion;
            data.RecordBackupPath = record.RecordBackupPath;
            // These overwrite the upload date and status copied from CalibrationInfo above, so the
            // record's own upload properties are what get stored.
            data.UploadDate = record.UploadDate;
            data.UploadStatus = record.UploadStatus;
              
            data.CalTaskID = record.TemperatureTaskID;

            // The brief-report generator is chosen by UUT type. When none exists for that type,
            // BriefReport is left as it was.
            DomainModel.Calibration.CalibrationBriefReport.CalibrationBriefReportBase report = DomainModel.Calibration.CalibrationBriefReport.CalibrationBriefReportBase.CreateBriefReport(data.UUTTypeID);
            if (report != null) data.BriefReport = report.Generate(record);
            data.CertDataXml = record.TextData;

            return data;
        }

        public static ObservableCollection<string> GetAuditorNameList()
        {
            // The query is enumerated inside the using block, before the context is disposed.
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                ObservableCollection<string> names = new ObservableCollection<string>();
                // Rows are read newest-update first, and each auditor name is added only once. The
                // list therefore runs from the most recently active auditor down.
                IOrderedQueryable<CalibrationData> queryable = context.CalibrationDatas
                    .Where(t => t.IsDelete != true && !string.IsNullOrEmpty(t.Auditor))
                    .OrderByDescending(t => t.UpdateDate);

                foreach (var dataResult in queryable)
                {
                    if (!names.Contains(dataResult.Auditor))
                        names.Add(dataResult.Auditor);
                }

                return names;
            }
        }

        /// <summary>
        /// Only non-deleted, non-certificate rows of the given type are loaded. The context is new,
        /// so its Local collection holds exactly the rows of this query.
        /// </summary>
        public static ObservableCollection<CalibrationData> GetAllCalibrationDataByUUTTypeID(long UUTTypeID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                context.CalibrationDatas.Where(
                t => t.UUTTypeID == UUTTypeID && t.IsDelete == false && t.IsCertificateData == false).OrderByDescending(t => t.UpdateDate).Load();
                // The returned collection belongs to a context that is disposed on return. Later
                // edits to these entities are not saved through it.
                return context.CalibrationDatas.Local;
            }
        }

        public static ObservableCollection<CalibrationData> GetAllCalibrationDataByUUTTypeID(List<long> UUTTypesID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // The ID list is turned into a database-side membership test. An empty list
                // matches no rows.
                context.CalibrationDatas.Where(
                    t => UUTTypesID.Any(o => o == t.UUTTypeID) && t.IsDelete == false && t.IsCertificateData == false)
                        .OrderByDescending(t => t.UpdateDate).Load();
                return context.CalibrationDatas.Local;
            }
        }

        public static CalibrationRecord GetLastCalibrationDataByUUTTypeID(long UUTTypeID, string uutConfigurationID)
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                IApp app = Application.Current as IApp;
                string loginUser = app.LoginUser;
                // The query helper picks the row using the UUT type, the configuration and the
                // current login user. No match returns null.
                CalibrationData data = CalibrationDataQueryHelper.Instance.GetCalibrationDatas(UUTTypeID, uutConfigurationID, loginUser);
                if (data != null)
                    return CreateCalibrationRecord(data);
            }
            return null;
        }

        public static ObservableCollection<CalibrationData> GetCalibrationDatasByCondition(SearchConditionWithUUTType uutTypes, PagingConfig pagingConfig, TreeViewNode uutTypeNode, string recordNo, CalibrationRecordTestItemStatus result, string uutName, string factoryNo,
                 string UUTCustomNo, string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo, string Customer, bool? CertGenerated, string uutModel, int dateType,
            System.DateTime begin, System.DateTime end, int auditStatusSelectedIndex, int isUploadRecordSelectedIndex, bool onlyContainHasResult, int approveStatusSelectedIndex = 0, string Manufacturer = "", string DUTNo = "")
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Filtering and paging are done by CalibrationDataQueryHelper. This method passes
                // every argument through unchanged.
                return CalibrationDataQueryHelper.Instance.GetCalibrationDatasByCondition(uutTypes, pagingConfig, uutTypeNode, recordNo, result, uutName, factoryNo, UUTCustomNo, UUTSampleNo, ReserveNoOne, ReserveNoTwo, Customer, CertGenerated, uutModel, dateType, begin, end, auditStatusSelectedIndex, isUploadRecordSelectedIndex, onlyContainHasResult, approveStatusSelectedIndex, Manufacturer, DUTNo);
            }
        }

        /// <summary>
        /// 依据条件查询数据
        /// </summary>
        /// <param name="uutTypeIDList">UUTTypeID</param>
        /// <param name="begin">开始时间</param>
        /// <param name="end">结束时间</param>
        /// <returns></returns>
        public static ObservableCollection<CalibrationData> GetCalibrationDatasByCondition(PagingConfig pagingConfig, IEnumerable<long> uutTypeIDList, string recordNo, string certNo,
            string orderNo, string uutId, string uutName, string factoryNo, string UUTSampleNo, string ReserveNoOne, string ReserveNoTwo,
            string Operator, string Customer, string uutModel, int dateType, System.DateTime begin, System.DateTime end,
            bool? auditStatus, bool? approvalStatus, bool? dataSyncStatus, bool? containtNotPassData, bool? certGenerated, string DUTNo = "")
        {
            using (Cal2Context context = Cal2Context.CreateInstance())
            {
                // Same pass-through as the other overload. The bool? filters follow that helper's
                // handling of null.
                return CalibrationDataQueryHelper.Instance.GetCalibrationDatasByCondition(pagingConfig, uutTypeIDList, recordNo, certNo, orderNo, uutId, uutName, factoryNo, UUTSampleNo, ReserveNoOne, ReserveNoTwo, Operator, Customer, uutModel, dateType, begin, end, auditStatus, approvalStatus, dataSyncStatus, containtNotPassData, certGenerated, DUTNo);
            }
        }
    }
}
