/*
 * Converts calibration records between the domain model (CalibrationRecord) and the report DTO
 * (TestReport), in both directions. Each single conversion first picks a converter instance for
 * the record's test specification type. CreateConverter searches by reflection for a type tagged
 * with a matching TestRecordConvertAttribute and falls back to this base class. The shared header
 * fields are converted first, and the virtual ConvertTestDatas then lets a subclass copy
 * type-specific test data into the object just built. The protected helpers map individual result
 * items and their states for those subclasses. DTO-direction failures are logged and yield null,
 * while domain-direction failures are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ACalAPIService.DtoConverters.Attributes;
using ACalAPIService.DtoConverters.Instruments;
using ACalAPIService.DtoConverters.References;
using Cal2.Core.Extensions;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestItem.TestResultItem;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Selbera.ACal.Dto;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.References;
using Selbera.ACal.Dto.Reports;
using Selbera.ACal.Dto.Reports.TestItem;
using LabDevice = Cal2.DomainModel.TestConfiguration.LabDevice;
using TestSpecification = Selbera.ACal.Dto.Data.TestSpecification;
using UUTProfileDAO = Cal2.DataAccess.Config.UUTProfileDAO;
using PhysicalQuantity = Selbera.ACal.Dto.PhysicalQuantity;
using PhysicalQuantityRange = Selbera.ACal.Dto.PhysicalQuantityRange;
using Unit = Selbera.ACal.Dto.Unit;

namespace ACalAPIService.DtoConverters.TestRecords
{
    /// <summary>
    /// An instance of this base class converts only the header fields, because its two
    /// ConvertTestDatas methods are empty. A converter type found by CreateConverter must derive
    /// from this class and override them to move test data.
    /// </summary>
    public class TestRecordDtoConverter
    {
        /// <summary>
        /// Each record goes through GetDtoTestRecord, which returns null on failure. The list can
        /// therefore hold null entries instead of the batch stopping at a bad record.
        /// </summary>
        public static List<TestReport> GetDtoTestRecords(IEnumerable<CalibrationRecord> acalRecords)
        {
            List<TestReport> testReports = new List<TestReport>();
             acalRecords.ForEach(t =>
                                           {
                                               testReports.Add(GetDtoTestRecord(t));
                                           });
            return testReports;
        }
        /// <summary>
        /// The header is built before ConvertTestDatas runs, because the subclass writes its test
        /// data into that report. Any exception, including one from a null CalibrationInfo, LabInfo
        /// or UUTConfiguration, is logged and turned into a null result.
        /// </summary>
        public static TestReport GetDtoTestRecord(CalibrationRecord acalRecord)
        {
            try
            {
                // The configuration ID string is parsed as a TestSpecificationType. An ID that
                // does not parse yields the base converter, so the report gets its header but no
                // test data.
                TestRecordDtoConverter converter = CreateConverter(acalRecord.UUTConfiguration.ID);
                TestReport testReport = converter.CreateDtoTestRecord(acalRecord);
                converter.ConvertTestDatas(acalRecord, testReport);
                return testReport;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                return null;
            }
        }

        private TestReport CreateDtoTestRecord(CalibrationRecord acalRecord)
        {
            TestReport testReport = new TestReport();
            testReport.ID = acalRecord.RecordID;
            testReport.DUTInfo = UUTDtoConverter.GetDtoObject(acalRecord.UUTInfo);

            // A business type other than these three leaves BizType at whatever default TestReport
            // gives it.
            if (acalRecord.CalibrationInfo.BusinessType == Cal2.DomainModel.TestConfiguration.BusinessType.Verification)
            {
                testReport.BizType = Selbera.ACal.Dto.Data.BusinessType.Verification;
            }
            else if (acalRecord.CalibrationInfo.BusinessType == Cal2.DomainModel.TestConfiguration.BusinessType.Calibration)
            {
                testReport.BizType = Selbera.ACal.Dto.Data.BusinessType.Calibration;
            }
            else if (acalRecord.CalibrationInfo.BusinessType == Cal2.DomainModel.TestConfiguration.BusinessType.Test)
            {
                testReport.BizType = Selbera.ACal.Dto.Data.BusinessType.Test;
            }

            testReport.RecordNo = acalRecord.CalibrationInfo.RecordNo;
            testReport.CertificateNo = acalRecord.CalibrationInfo.CertificateNo;
            testReport.TestFee = acalRecord.CalibrationInfo.CalFee;
            testReport.RestrictedCondition = acalRecord.CalibrationInfo.RestrictedCondition;
            testReport.Remark = acalRecord.CalibrationInfo.Remark;

            testReport.AuditDate = acalRecord.CalibrationInfo.VerificationDate;
            testReport.Approver = acalRecord.CalibrationInfo.Approver;
            testReport.ApproveDate = acalRecord.CalibrationInfo.ApproveDate;
            testReport.Auditor = acalRecord.CalibrationInfo.Auditor;
            testReport.DueDate = acalRecord.CalibrationInfo.DueDate;
            testReport.CalibrationDate = acalRecord.CalibrationInfo.CalibrationDate;
            testReport.ReceivedDate = acalRecord.CalibrationInfo.ReceivedDate;
            testReport.Verifier = acalRecord.CalibrationInfo.Verifier;

            testReport.WorkMedium = acalRecord.UUTInfo.WorkMeidum;
            // double.TryParse sets its out value to 0 on failure, so a missing or unparsable
            // Atmosphere string becomes a pressure of 0 in the stored unit rather than an error.
            // Parsing uses the current culture.
            double airPress = 0;
            double.TryParse(acalRecord.CalibrationInfo.Atmosphere, out airPress);
            testReport.BarometricPressure = new PhysicalQuantity(airPress, Unit.Parse(acalRecord.CalibrationInfo.AtmosphereUnit));
            double temperature = 0;
            // Same rule as the pressure: an unparsable Temperature string becomes 0 in
            // TemperatureUnit.
            double.TryParse(acalRecord.CalibrationInfo.Temperature, out temperature);
            testReport.Temperature = new PhysicalQuantity(temperature, Unit.Parse(acalRecord.CalibrationInfo.TemperatureUnit));
            testReport.Humidity = acalRecord.CalibrationInfo.Humidity;
            // Each range is copied only when present, leaving the DTO range unset otherwise. The
            // temperature range reuses TemperatureUnit, the pressure range reuses AtmosphereUnit,
            // and the humidity range always gets a fixed unit.
            if (acalRecord.CalibrationInfo.EnvitonmentTemperatureRange != null)
            {
                var down = acalRecord.CalibrationInfo.EnvitonmentTemperatureRange.Down;
                var up = acalRecord.CalibrationInfo.EnvitonmentTemperatureRange.Up;
                var temperatureUnit = Unit.Parse(acalRecord.CalibrationInfo.TemperatureUnit);
                testReport.TemperatureRange = new PhysicalQuantityRange(down, up, temperatureUnit);
            }
            if (acalRecord.CalibrationInfo.EnvitonmentHumidityRange != null)
            {
                var down = acalRecord.CalibrationInfo.EnvitonmentHumidityRange.Down;
                var up = acalRecord.CalibrationInfo.EnvitonmentHumidityRange.Up;
                // Humidity has no stored unit in the domain model, so the range is always tagged
                // as %RH.
                var temperatureUnit = Unit.Parse("%RH");
                testReport.HumidityRange = new PhysicalQuantityRange(down, up, temperatureUnit);
            }
            if (acalRecord.CalibrationInfo.EnvitonmentAtmosphereRange != null)
            {
                var down = acalRecord.CalibrationInfo.EnvitonmentAtmosphereRange.Down;
                var up = acalRecord.CalibrationInfo.EnvitonmentAtmosphereRange.Up;
                var temperatureUnit = Unit.Parse(acalRecord.CalibrationInfo.AtmosphereUnit);
                testReport.BarometricPressureRange = new PhysicalQuantityRange(down, up, temperatureUnit);
            }
            // FirstOrDefault gives null when IndustryNorms is empty, so Code is left null in that
            // case.
            testReport.TestSpecification = new TestSpecification()
                                               {
                                                   Type = EnumHelper<TestSpecificationType>.GetValue(acalRecord.UUTConfiguration.ID),
                                                   Code = acalRecord.UUTConfiguration.IndustryNorms.FirstOrDefault()?.Code,
                                                   Name = acalRecord.UUTConfiguration.Name,
                                               };
            // LabInfo is dereferenced without a null check. A record without lab info throws here,
            // and the caller converts that into a null report.
            testReport.TestInstitution = new TestInstitution();
            testReport.TestInstitution.ID = acalRecord.CalibrationInfo.LabInfo.NewLabID;
            PropertyAutoMapping.AutoMapping(acalRecord.CalibrationInfo.LabInfo, testReport.TestInstitution);
            // Starts as an empty list, so MeasurementStandards is non-null even when the source
            // list is null.
            testReport.MeasurementStandards = new List<MeasurementStandard>();
            if (acalRecord.CalibrationInfo.MeasurementStandarList != null)
            {
                foreach (var measurementStandardInfo in acalRecord.CalibrationInfo.MeasurementStandarList)
                {
                    var ms = new MeasurementStandard();
                    PropertyAutoMapping.AutoMapping(measurementStandardInfo, ms);
                    testReport.MeasurementStandards.Add(ms);
                }
            }
            testReport.TestLocation = acalRecord.CalibrationInfo.LabInfo.CalPlace;
            // The calibration devices become the report's standard instruments. GetACalRecords
            // later reads their IDs to batch-load lab devices for the reverse conversion.
            testReport.StdInstruments = ReferenceDtoConverter.GetDtoObjects(acalRecord.CalibrationInfo.CalibrationDeviceList);
            if (acalRecord.CalibrationInfo.MeasurementStandarList != null)
            {
                testReport.MeasurementStandards = new List<MeasurementStandard>();
                foreach (var measurementStandardInfo in acalRecord.CalibrationInfo.MeasurementStandarList)
                {
                    var ms = new MeasurementStandard();
                    PropertyAutoMapping.AutoMapping(measurementStandardInfo, ms);
                    testReport.MeasurementStandards.Add(ms);
                }
            }
            testReport.CreateDate = acalRecord.CreateDate;
            testReport.UpdateDate = acalRecord.UpdateDate;
            testReport.UpdateVersion();
            return testReport;
        }


        /// <summary>
        /// Hook for subclasses; the base version adds no test data to the report.
        /// </summary>
        public virtual void ConvertTestDatas(CalibrationRecord acalRecord, TestReport report)
        {

        }
        /// <summary>
        /// Maps the numeric StatusID: 0 to None, 10 to Testing, 20 to Pass, 30 to NoPass and 255 to
        /// NotTesting. Any other ID, for example 40, falls through to None.
        /// </summary>
        public static TestItemState TestItemStateConvert(CalibrationRecordTestItemStatus status)
        {
            switch (status.StatusID)
            {
                case 0: return TestItemState.None;
                case 255: return TestItemState.NotTesting;
                case 10: return TestItemState.Testing;
                case 20: return TestItemState.Pass;
                case 30: return TestItemState.NoPass;
            }
            return TestItemState.None;
        }


        /// <summary>
        /// Does two batch lookups first, one for lab devices and one for calibration data, so each
        /// per-report conversion works on those in-memory lists.
        /// </summary>
        public static List<CalibrationRecord> GetACalRecords(IEnumerable<TestReport> dtoReports, CalRecordDataSource calRecordDataSource)
        {
            List<LabDevice> dataBasedevices = new List<LabDevice>();
            List<CalibrationRecord> acalReports = new List<CalibrationRecord>();

            try
            {

                // A report whose StdInstruments is null makes SelectMany throw. The empty catch
                // then leaves dataBasedevices as the empty list created above. If the lookup
                // itself returns null, the null-conditional passes null on instead.
                var deviceIDs = dtoReports.SelectMany(x => x.StdInstruments).Select(c => c.ID).ToList();
                dataBasedevices = LabDeviceDAO.GetLabDeviceByDeviceIDS(deviceIDs)?.ToList();
            }
            catch (Exception)
            {

            }

            // Calibration data is fetched once for all report IDs and matched back by DataID. A
            // report with no match gets a null SourceCalData, and with duplicate DataIDs the first
            // entry wins.
            var calDatas = CalibrationDataDAO.GetCalibrationDataByDataIDs(dtoReports.Select(x => x.ID).ToList());
            dtoReports.ForEach(t =>
                                  {
                                      // GetACalRecord rethrows, so one failing report aborts the
                                      // whole batch. This differs from the DTO direction, where
                                      // failures become null entries.
                                      var record = GetACalRecord(t, calRecordDataSource, dataBasedevices);
                                      record.SourceCalData = calDatas.FirstOrDefault(x => x.DataID == t.ID);
                                      acalReports.Add(record);
                                  });
            return acalReports;
        }

        /// <summary>
        /// The converter is chosen straight from the DTO's TestSpecification enum value. The header
        /// is built first, then the subclass copies the test data, and any exception is logged and
        /// rethrown to the caller.
        /// </summary>
        public static CalibrationRecord GetACalRecord(TestReport dtoReport, CalRecordDataSource calRecordDataSource, List<LabDevice> dataBasedevices)
        {
            try
            {
                TestRecordDtoConverter converter = CreateConverter(dtoReport.TestSpecification.Type);
                CalibrationRecord calibrationRecord = converter.CreateACalTestRecord(dtoReport, calRecordDataSource, dataBasedevices);
                converter.ConvertTestDatas(dtoReport, calibrationRecord);
                return calibrationRecord;
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the domain header from the DTO. It is the mirror of CreateDtoTestRecord, with
        /// extra lookups for the calibration period, the UUT profile and the lab devices.
        /// </summary>
        private CalibrationRecord CreateACalTestRecord(TestReport report, CalRecordDataSource calRecordDataSource, List<LabDevice> dataBasedevices)
        {
            CalibrationRecord calibrationRecord = new CalibrationRecord();
            calibrationRecord.RecordID = report.ID;
            calibrationRecord.UUTInfo = UUTDtoConverter.GetUUTInfo(report.DUTInfo);
            calibrationRecord.CalibrationInfo = new CalibrationInfo();
            // A BizType outside these three leaves BusinessType at the default CalibrationInfo
            // gives it.
            if (report.BizType == Selbera.ACal.Dto.Data.BusinessType.Verification)
            {
                calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Verification;
            }
            else if (report.BizType == Selbera.ACal.Dto.Data.BusinessType.Calibration)
            {
                calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Calibration;
            }
            else if (report.BizType == Selbera.ACal.Dto.Data.BusinessType.Test)
            {
                calibrationRecord.CalibrationInfo.BusinessType = Cal2.DomainModel.TestConfiguration.BusinessType.Test;
            }

            calibrationRecord.CalibrationInfo.RecordNo = report.RecordNo;
            calibrationRecord.CalibrationInfo.CertificateNo = report.CertificateNo;
            calibrationRecord.CalibrationInfo.CalFee = report.TestFee;
            calibrationRecord.CalibrationInfo.RestrictedCondition = report.RestrictedCondition;
            calibrationRecord.CalibrationInfo.Remark = report.Remark;

            // AuditDate maps back to VerificationDate, mirroring the DTO direction.
            calibrationRecord.CalibrationInfo.VerificationDate = report.AuditDate;
            calibrationRecord.CalibrationInfo.Approver = report.Approver;
            calibrationRecord.CalibrationInfo.ApproveDate = report.ApproveDate;
            calibrationRecord.CalibrationInfo.Auditor = report.Auditor;
            // This DueDate from the report is kept only when the period lookup below does not
            // replace it.
            calibrationRecord.CalibrationInfo.DueDate = report.DueDate;
            calibrationRecord.DataSource = calRecordDataSource;
            calibrationRecord.CalibrationInfo.CalibrationDate = report.CalibrationDate;
            // A default DateTime counts as "no calibration date", so the period lookup and the
            // DueDate recomputation are skipped.
            if (calibrationRecord.CalibrationInfo.CalibrationDate != default(DateTime))
            {
                // When a period definition exists for this UUT, it sets the interval fields and
                // recomputes DueDate from the calibration date, overriding the report's DueDate.
                // The interval fields are set again from DUTInfo.CalCycle further down, and this
                // method does not recompute DueDate after that.
                var calibratingPeriodDefinition = CalibratingPeriodDAO.GetData(calibrationRecord.UUTInfo);
                if (calibratingPeriodDefinition != null)
                {
                    calibrationRecord.CalibrationInfo.CalIntervalValue = calibratingPeriodDefinition.Value;
                    calibrationRecord.CalibrationInfo.CalIntervalDateType = calibratingPeriodDefinition.DateType.ID;

                    calibrationRecord.CalibrationInfo.DueDate = CalibrationIntervalDateType.GetCalRecordDueDatetime(
                        calibrationRecord.CalibrationInfo.CalibrationDate, calibrationRecord.CalibrationInfo.CalIntervalValue.Value,
                        calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject);
                }
            }
            calibrationRecord.CalibrationInfo.ReceivedDate = report.ReceivedDate;
            calibrationRecord.CalibrationInfo.Verifier = report.Verifier;
            calibrationRecord.UUTInfo.WorkMeidum = report.WorkMedium;
            // An empty quantity leaves Atmosphere and AtmosphereUnit unset. A non-empty one is
            // stored as text with current-culture formatting, matching the TryParse in the other
            // direction.
            if (!report.BarometricPressure.IsEmpty())
            {
                calibrationRecord.CalibrationInfo.Atmosphere = report.BarometricPressure.Value.ToString();
                calibrationRecord.CalibrationInfo.AtmosphereUnit = report.BarometricPressure.Unit.ToString();
            }
            if (!report.Temperature.IsEmpty())
            {
                calibrationRecord.CalibrationInfo.Temperature = report.Temperature.Value.ToString();
                calibrationRecord.CalibrationInfo.TemperatureUnit = report.Temperature.Unit.ToString();
            }
            calibrationRecord.CalibrationInfo.Humidity = report.Humidity;

            // Each non-empty range sets its EnvironmentRange, which is built with the upper value
            // first. Each one also sets IsEnvironmentRange. With no ranges at all, the flag stays
            // at its default.
            if (!report.TemperatureRange.IsEmpty())
            {
                var down = report.TemperatureRange.LowerValue;
                var up = report.TemperatureRange.UpperValue;
                calibrationRecord.CalibrationInfo.EnvitonmentTemperatureRange = new EnvironmentRange(up, down);
                // The unit of a non-empty single Temperature, set above, is kept; otherwise the
                // unit comes from the range itself.
                if (report.Temperature.IsEmpty())
                    calibrationRecord.CalibrationInfo.TemperatureUnit = report.TemperatureRange.Unit.ToString();
                calibrationRecord.CalibrationInfo.IsEnvironmentRange = true;
            }
            if (!report.HumidityRange.IsEmpty())
            {
                var down = report.HumidityRange.LowerValue;
                var up = report.HumidityRange.UpperValue;
                calibrationRecord.CalibrationInfo.EnvitonmentHumidityRange = new EnvironmentRange(up, down);
                calibrationRecord.CalibrationInfo.IsEnvironmentRange = true;
            }
            if (!report.BarometricPressureRange.IsEmpty())
            {
                var down = report.BarometricPressureRange.LowerValue;
                var up = report.BarometricPressureRange.UpperValue;
                calibrationRecord.CalibrationInfo.EnvitonmentAtmosphereRange = new EnvironmentRange(up, down);
                // Again the unit of a non-empty BarometricPressure is kept; otherwise the unit
                // comes from the range itself.
                if (report.BarometricPressure.IsEmpty())
                    calibrationRecord.CalibrationInfo.AtmosphereUnit = report.BarometricPressureRange.Unit.ToString();
                calibrationRecord.CalibrationInfo.IsEnvironmentRange = true;
            }
            // The UUT profile is looked up by the enum value's description, whereas the DTO
            // direction reads the configuration's ID. A profile lookup that returns null makes the
            // IndustryNorms access at the end of this method throw.
            calibrationRecord.UUTConfiguration = UUTProfileDAO.GetUUTProfile(EnumHelper<TestSpecificationType>.GetDescription(report.TestSpecification.Type));
            // Lab fields are copied one by one here, while the DTO direction uses
            // PropertyAutoMapping. The institution's CreatedTime goes to CreateDate.
            if (report.TestInstitution != null)
            {
                calibrationRecord.CalibrationInfo.LabInfo = new CalibrationLabInfo();
                calibrationRecord.CalibrationInfo.LabInfo.NewLabID = report.TestInstitution.ID;
                calibrationRecord.CalibrationInfo.LabInfo.Address = report.TestInstitution.Address;
                calibrationRecord.CalibrationInfo.LabInfo.Contacts = report.TestInstitution.Contacts;
                calibrationRecord.CalibrationInfo.LabInfo.Email = report.TestInstitution.Email;
                calibrationRecord.CalibrationInfo.LabInfo.Fax = report.TestInstitution.Fax;
                calibrationRecord.CalibrationInfo.LabInfo.GAcceleration = report.TestInstitution.GAcceleration;
                calibrationRecord.CalibrationInfo.LabInfo.GrantCertNo = report.TestInstitution.GrantCertNo;
                calibrationRecord.CalibrationInfo.LabInfo.ISOCertNo = report.TestInstitution.ISOCertNo;
                calibrationRecord.CalibrationInfo.LabInfo.LabCertNo = report.TestInstitution.LabCertNo;
                calibrationRecord.CalibrationInfo.LabInfo.Name = report.TestInstitution.Name;
                calibrationRecord.CalibrationInfo.LabInfo.Operator = report.TestInstitution.Operator;
                calibrationRecord.CalibrationInfo.LabInfo.Telephone = report.TestInstitution.Telephone;
                calibrationRecord.CalibrationInfo.LabInfo.Website = report.TestInstitution.Website;
                calibrationRecord.CalibrationInfo.LabInfo.ZipCode = report.TestInstitution.ZipCode;
                calibrationRecord.CalibrationInfo.LabInfo.CreateDate = report.TestInstitution.CreatedTime;
                calibrationRecord.CalibrationInfo.LabInfo.Remark = report.TestInstitution.Remark;
                calibrationRecord.CalibrationInfo.LabInfo.UpdateDate = report.TestInstitution.UpdateDate;
            }
            // LabInfo is created on demand, so a test location is kept even when the report has no
            // TestInstitution.
            if (!string.IsNullOrEmpty(report.TestLocation))
            {
                if (calibrationRecord.CalibrationInfo.LabInfo == null)
                {
                    calibrationRecord.CalibrationInfo.LabInfo = new CalibrationLabInfo();
                }
                calibrationRecord.CalibrationInfo.LabInfo.CalPlace = report.TestLocation;
            }
            // Instruments are resolved against the devices preloaded by GetACalRecords, which may
            // be empty or null when that lookup failed.
            if (report.StdInstruments != null)
            {
                calibrationRecord.CalibrationInfo.CalibrationDeviceList = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.TestConfiguration.LabDevice>(
                    ReferenceDtoConverter.GetLabDeviceList(report.StdInstruments, false, dataBasedevices));
            }
            // An empty or null list leaves MeasurementStandarList unset rather than storing an
            // empty collection.
            if (report.MeasurementStandards != null && report.MeasurementStandards.Count > 0)
            {
                calibrationRecord.CalibrationInfo.MeasurementStandarList = new System.Collections.ObjectModel.ObservableCollection<MeasurementStandardInfo>();
                if (report.MeasurementStandards != null)
                {
                    foreach (var measurementStandard in report.MeasurementStandards)
                    {
                        var ms = new MeasurementStandardInfo();
                        PropertyAutoMapping.AutoMapping(measurementStandard, ms);
                        calibrationRecord.CalibrationInfo.MeasurementStandarList.Add(ms);
                    }
                }
            }

            // The calibration cycle unit picks the interval type, and any unit not listed falls
            // back to Months. DUTInfo and CalCycle must be non-null here.
            switch (report.DUTInfo.CalCycle.Unit)
            {
                case DateUnit.Days:
                    calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject = CalibrationIntervalDateType.Days;
                    break;
                case DateUnit.Weeks:
                    calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject = CalibrationIntervalDateType.Weeks;
                    break;
                case DateUnit.Months:
                    calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                    break;
                case DateUnit.Years:
                    calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject = CalibrationIntervalDateType.Year;
                    break;
                default:
                    calibrationRecord.CalibrationInfo.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
                    break;
            }

            // The cast truncates toward zero. For example, a CalCycle of 12.7 with unit Years is
            // stored as interval 12 with type Year.
            calibrationRecord.CalibrationInfo.CalIntervalValue = (int)report.DUTInfo.CalCycle.Value;

            // The industry norm data always comes from the loaded UUT profile, not from the DTO.
            calibrationRecord.CalibrationInfo.ImportIndustryNorms(calibrationRecord.UUTConfiguration.IndustryNorms);
            calibrationRecord.CalibrationInfo.IndustryNormCode = calibrationRecord.UUTConfiguration.IndustryNormCode;
            calibrationRecord.CalibrationInfo.IndustryNormName = calibrationRecord.UUTConfiguration.IndustryNormName;
            // Now is read once, so when both dates are missing, CreateDate and UpdateDate get the
            // same instant.
            DateTime now = DateTime.Now;
            calibrationRecord.CreateDate = report.CreateDate.GetValueOrDefault(now);
            calibrationRecord.UpdateDate = report.UpdateDate.GetValueOrDefault(now);
            return calibrationRecord;


        }
        /// <summary>
        /// 转换检定数据到业务对象
        /// </summary>
        public virtual void ConvertTestDatas(TestReport report, CalibrationRecord acalRecord)
        {

        }
        /// <summary>
        /// Maps each DTO state to a domain status. None and any unlisted value become Unknown.
        /// </summary>
        public static CalibrationRecordTestItemStatus TestItemStateConvert(TestItemState status)
        {
            switch (status)
            {
                case TestItemState.None: return CalibrationRecordTestItemStatus.Unknown;
                case TestItemState.NotTesting: return CalibrationRecordTestItemStatus.NotCalibration;
                case TestItemState.Testing: return CalibrationRecordTestItemStatus.InCalibration;
                case TestItemState.Pass: return CalibrationRecordTestItemStatus.Pass;
                case TestItemState.NoPass: return CalibrationRecordTestItemStatus.UnPass;
                default: return CalibrationRecordTestItemStatus.Unknown;
            }
        }

        /// <summary>
        /// 转换为Dto模型中的TestResultItemWithBool
        /// </summary>
        protected Selbera.ACal.Dto.Reports.TestItem.TestResultItemWithBool ConvertToDtoTestResultItemWithBool(Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool acalTestResultItem, Selbera.ACal.Dto.Reports.TestItem.TestResultItemWithBool source = null)
        {
            // A null domain item yields null even when a target object was passed in.
            if (acalTestResultItem == null) return null;
            // A caller-supplied target is filled in place, which lets a subclass pass an existing
            // or derived DTO object. Otherwise a new one is created.
            var dtoTestResultItem = source;
            if (dtoTestResultItem == null)
            {
                dtoTestResultItem = new Selbera.ACal.Dto.Reports.TestItem.TestResultItemWithBool();
            }
            dtoTestResultItem.IsCheck = acalTestResultItem.IsCheck;
            dtoTestResultItem.IsPass = acalTestResultItem.IsPass;
            dtoTestResultItem.TestItemStatus = TestItemStateConvert(acalTestResultItem.TestItemStatus);
            dtoTestResultItem.CalibrationItemCode = acalTestResultItem.CalibrationItemCode;
            dtoTestResultItem.Note = acalTestResultItem.Note;
            return dtoTestResultItem;

        }
        /// <summary>
        /// 转换为Dto模型中的TestResultItemWithValue
        /// </summary>
        protected Selbera.ACal.Dto.Reports.TestItem.TestResultItemWithValue ConvertToDtoTestResultItemWithValue(Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithValue acalTestResultItem, double defaultValue, string unit, Selbera.ACal.Dto.Reports.TestItem.TestResultItemWithValue source = null)
        {
            // A null domain item yields null. Unit and DefaultValue come from the parameters, not
            // from the domain item, so the caller decides them per test item.
            if (acalTestResultItem == null) return null;
            var dtoTestResultItem = source;
            if (dtoTestResultItem == null)
            {
                dtoTestResultItem = new Selbera.ACal.Dto.Reports.TestItem.TestResultItemWithValue();
            }

            dtoTestResultItem.IsCheck = acalTestResultItem.IsCheck;
            dtoTestResultItem.Value = acalTestResultItem.Value;
            dtoTestResultItem.Unit = unit;
            dtoTestResultItem.DefaultValue = defaultValue;

            dtoTestResultItem.TestItemStatus = TestItemStateConvert(acalTestResultItem.TestItemStatus);
            dtoTestResultItem.CalibrationItemCode = acalTestResultItem.CalibrationItemCode;
            dtoTestResultItem.Note = acalTestResultItem.Note;
            return dtoTestResultItem;
        }

        /// <summary>
        /// 转换为Dto模型中的TestResultItemWithError
        /// </summary>
        protected Selbera.ACal.Dto.Reports.TestItem.TestResultItemWithError ConvertToDtoTestResultItemWithError(Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithError acalTestResultItem, Selbera.ACal.Dto.Reports.TestItem.TestResultItemWithError source = null)
        {
            // A null domain item yields null. Tolerance is dereferenced without a check, so a
            // non-null item must carry a non-null Tolerance.
            if (acalTestResultItem == null) return null;
            var dtoTestResultItem = source;
            if (dtoTestResultItem == null)
            {
                dtoTestResultItem = new Selbera.ACal.Dto.Reports.TestItem.TestResultItemWithError();
            }

            dtoTestResultItem.IsCheck = acalTestResultItem.IsCheck;
            dtoTestResultItem.IsPass = acalTestResultItem.IsPass;
            dtoTestResultItem.Tolerance = new ToleranceValue()
                                              {
                                                  Lower = acalTestResultItem.Tolerance.Lower,
                                                  Upper = acalTestResultItem.Tolerance.Upper
                                              };
            dtoTestResultItem.TestItemStatus = TestItemStateConvert(acalTestResultItem.TestItemStatus);
            dtoTestResultItem.CalibrationItemCode = acalTestResultItem.CalibrationItemCode;
            dtoTestResultItem.Note = acalTestResultItem.Note;
            return dtoTestResultItem;
        }

        /// <summary>
        /// 转换到ACal世界中的TestResultItemWithBool
        /// </summary>
        protected void ConvertToACalTestResultItemWithBool(Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool acalTestItem, Selbera.ACal.Dto.Reports.TestItem.TestResultItemWithBool dtoTestItem)
        {
            // IsCheck and IsPass are first derived from the item's current status. For example,
            // NotCalibration gives IsCheck false. When a DTO item is present, its values then
            // override IsCheck, IsPass, the status and Note.
            if (acalTestItem == null) return;
            var testItemState = acalTestItem.TestItemStatus;
            acalTestItem.IsCheck = testItemState != Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;
            acalTestItem.IsPass = Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithBool.TestItemStatusToIsPass(testItemState);
            acalTestItem.TestItemStatus = testItemState;
            if (dtoTestItem != null)
            {
                acalTestItem.IsCheck = dtoTestItem.IsCheck;
                acalTestItem.IsPass = dtoTestItem.IsPass;
                acalTestItem.TestItemStatus = TestItemStateConvert(dtoTestItem.TestItemStatus);
                acalTestItem.Note = dtoTestItem.Note;
            }
        }
        /// <summary>
        /// 转换到ACal世界中的TestResultItemWithValue
        /// </summary>
        protected void ConvertToACalTestResultItemWithValue(Cal2.DomainModel.Calibration.TestItem.TestResultItem.TestResultItemWithValue acalTestItem, Selbera.ACal.Dto.Reports.TestItem.TestResultItemWithValue dtoTestItem)
        {
            // Without a DTO item, only IsCheck changes, derived from the current status. With one,
            // the DTO's check flag, value, status, note and unit replace the domain values.
            if (acalTestItem == null) return;
            acalTestItem.IsCheck = acalTestItem.TestItemStatus != Cal2.MetrologyBase.CalibrationRecordTestItemStatus.NotCalibration;
            if (dtoTestItem != null)
            {
                acalTestItem.IsCheck = dtoTestItem.IsCheck;
                acalTestItem.Value = dtoTestItem.Value.ToDoubleOrNaN();
                acalTestItem.TestItemStatus = TestItemStateConvert(dtoTestItem.TestItemStatus);
                acalTestItem.Note = dtoTestItem.Note;
                acalTestItem.Unit = dtoTestItem.Unit;
            }
        }

        /// <summary>
        /// Keeps only the profile's calibration items whose ServiceCondition equals that of the
        /// test data's UUT. If none match, an empty collection is passed to
        /// InitialCalibrationItems.
        /// </summary>
        public static void InitialACalCalibrationItems(Cal2.DomainModel.Calibration.TestData.TestDataBase acalTestData, CalibrationRecord acalRecord)
        {

            var serviceCondition = acalTestData.UUTInfo.ServiceCondition;
            var bean = acalRecord.UUTConfiguration.CalibrationItemList.Where(i => i.ServiceCondition == serviceCondition);
            var calibrationItems = new System.Collections.ObjectModel.ObservableCollection<CalibrationItem>(bean);
            acalTestData.InitialCalibrationItems(calibrationItems);
        }

        /// <summary>
        /// 构造实例
        /// </summary>
        private static TestRecordDtoConverter CreateConverter(string acalTestSpecificationID)
        {
            TestRecordDtoConverter converter = null;
            TestSpecificationType type;
            // A specification ID that does not parse as the enum skips the reflection search and
            // goes straight to the base converter.
            if (EnumHelper<TestSpecificationType>.TryGetValue(acalTestSpecificationID, out type))
            {
                converter = CreateConverter(type);
            }
            if (converter == null)
            {
                converter = new TestRecordDtoConverter();
            }
            return converter;
        }
        /// <summary>
        /// 根据类型构造实例
        /// </summary>
        private static TestRecordDtoConverter CreateConverter(TestSpecificationType dtoTestSpecificationType)
        {
            TestRecordDtoConverter converter = null;
            // The search runs on every call, scanning all types in the assembly that defines
            // TestRecordConvertAttribute. The first matching type in GetTypes order is used, so if
            // two types carry the same specification type, the choice depends on that order.
            var types = typeof(TestRecordConvertAttribute).Assembly.GetTypes();
            for (int i = 0; i < types.Length; i++)
            {
                if (converter != null) break;
                // Inherited attributes are ignored, so a subclass of a tagged converter needs its
                // own attribute to be found.
                var attrs = types[i].GetCustomAttributes(false);
                if (attrs == null || attrs.Length == 0)
                {
                }
                else
                {
                    for (int n = 0; n < attrs.Length; n++)
                    {
                        if (attrs[n] is TestRecordConvertAttribute)
                        {
                            TestRecordConvertAttribute convertType = attrs[n] as TestRecordConvertAttribute;
                            if (convertType == null || convertType.TestSpecificationType != dtoTestSpecificationType)
                            {
                                continue;
                            }
                            // The type needs a public parameterless constructor, or CreateInstance
                            // throws to the caller. A tagged type not deriving from this class
                            // gives null through the cast, and the outer loop keeps searching.
                            converter = System.Activator.CreateInstance(types[i]) as TestRecordDtoConverter;
                            break;
                        }
                    }
                }
            }
            // Without a matching tagged type, the base converter is returned, so this method never
            // returns null.
            if (converter == null)
            {
                converter = new TestRecordDtoConverter();
            }
            return converter;
        }
    }
}
