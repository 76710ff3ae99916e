/*
 * Converts one legacy record, read as strings by integer index from a SELVENO2000HashTable, into
 * the calibration record, UUT info, calibration info, UUT configuration, lab devices, profile and
 * as-found test data held in migrationDataResult. SetMigrationDatas is the entry point: it runs
 * SetDefaultDatas, then writes each property registered by Initialize through reflection, then
 * SetMigrationOtherDatas fills everything else in a fixed order. That order matters. The UUT type
 * is set before the level and configuration lookups, and the configuration exists before
 * calibration info imports its norms and before test data is built. The lab devices exist before
 * the profile points take the first device's ID. Subclasses change behaviour by overriding the
 * virtual steps and GetTypeTestData, and the base class also checks its own runtime type when it
 * picks a configuration.
 */
using System.Collections.Generic;
using Cal2.DataAccess.Config;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using Cal2.Core;
using Cal2.DataAccess;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant;
using Cal2.Device.Interfaces.Temperatures;

namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class SELVENO4001DataMigrationBase
    {
        /// <summary>
        /// Pairs a target property with the hashtable index whose string value SetMigrationDatas
        /// writes into it by reflection.
        /// </summary>
        public class MigrationDataInfo
        {    
            public PropertyInfo propertyInfo;
            public int num;
        }

        /// <summary>
        /// Created once in the constructor and filled in place by every step; SetMigrationDatas
        /// returns this same instance, so a second call on one object reuses it and appends further
        /// entries to its labDevices list.
        /// </summary>
        public SELVENO4001DataMigration.MigrationDataResultBase migrationDataResult { get; set; }

        /// <summary>
        /// The returned type is created through Activator.CreateInstance with (UUT info, profile,
        /// calibration item list) and cast with as, so it must have such a constructor and derive
        /// from TemperatureTestData, otherwise AsFoundData ends up null.
        /// </summary>
        public virtual Type GetTypeTestData()
        {
            return typeof(TemperatureTestData);
        }

        /// <summary>
        /// Private along with GetPropertyInfo, so only Initialize in this class registers mappings;
        /// an override of Initialize must call the base version or this stays null and
        /// SetMigrationDatas fails when it enumerates it.
        /// </summary>
        private List<MigrationDataInfo> MigrationDataInfos = null;

        public SELVENO4001DataMigrationBase()
        {
            migrationDataResult = new MigrationDataResultBase();
            // Initialize is virtual and runs from the base constructor, so a subclass override
            // executes before that subclass's own constructor body and field initializers have
            // finished.
            Initialize();
        }

        protected virtual void Initialize()
        {
            //初始化MigrationDataInfos
            MigrationDataInfos = new List<MigrationDataInfo>();
            // The lambda is never compiled or run; only its body is inspected, giving RecordID
            // mapped to index 1. The property must be reference-typed, because a value type would
            // be wrapped in a conversion node and the cast in GetPropertyInfo would fail.
            MigrationDataInfos.Add(GetPropertyInfo(() => migrationDataResult.calibrationRecord.RecordID, 1));
        }


        private MigrationDataInfo GetPropertyInfo(Expression<Func<object>> propExpr, int num)
        {
            MigrationDataInfo t = new MigrationDataInfo();
            // Reads the member from the expression body, so the body must be a direct property
            // access; a method call or boxed value makes one of the two casts throw.
            t.propertyInfo = (PropertyInfo)((MemberExpression) propExpr.Body).Member;
            t.num = num;
            return t;
        }

        /// <summary>
        /// 获得需要给值的对象
        /// </summary>
        /// <returns></returns>
        public List<MigrationDataInfo> GetMigrationDatas()
        {
            return MigrationDataInfos;
        }

        /// <summary>
        /// 给值对象赋值
        /// </summary>
        /// <returns></returns>
        public virtual MigrationDataResultBase SetMigrationDatas(SELVENO2000HashTable defaultData)
        {
            // Defaults go first so that the reflection mappings below can overwrite them;
            // SetMigrationOtherDatas runs last and may replace objects these loops wrote into,
            // such as UUTConfiguration.
            SetDefaultDatas(defaultData);
            // Each mapping is applied only when the property's declaring type equals the target's
            // runtime type exactly, so a property inherited from a base class of that object is
            // skipped rather than set on it.
            foreach (MigrationDataInfo t in MigrationDataInfos.Where(t => t.propertyInfo.DeclaringType == migrationDataResult.calibrationRecord.GetType()))
            {
                t.propertyInfo.SetValue(migrationDataResult.calibrationRecord, defaultData[t.num], null);
            }
            foreach (MigrationDataInfo t in MigrationDataInfos.Where(t => t.propertyInfo.DeclaringType == migrationDataResult.UUTInfo.GetType()))
            {
                t.propertyInfo.SetValue(migrationDataResult.UUTInfo, defaultData[t.num], null);
            }
            foreach (MigrationDataInfo t in MigrationDataInfos.Where(t => t.propertyInfo.DeclaringType == migrationDataResult.calibrationInfo.GetType()))
            {
                t.propertyInfo.SetValue(migrationDataResult.calibrationInfo, defaultData[t.num], null);
            }
            foreach (MigrationDataInfo t in MigrationDataInfos.Where(t => t.propertyInfo.DeclaringType == migrationDataResult.UUTConfiguration.GetType()))
            {
                t.propertyInfo.SetValue(migrationDataResult.UUTConfiguration, defaultData[t.num], null);
            }
            // Fills everything not covered by the reflection mappings; it is virtual, so
            // subclasses may add or replace steps.
            SetMigrationOtherDatas(defaultData);
            return migrationDataResult;
        }

        protected virtual void SetDefaultDatas(SELVENO2000HashTable defaultData)
        {
            // Index 1 also feeds the RecordID mapping and calibrationInfo.RecordNo, so one legacy
            // field identifies the task, record and report number.
            this.migrationDataResult.tastMainID = defaultData[1];
            // A new GUID is generated on each call, so migrating the same legacy record twice
            // yields two distinct task IDs.
            this.migrationDataResult.calibrationRecord.TemperatureTaskID = Cal2Guid.NewGuid();
        }

        protected virtual void SetMigrationOtherDatas(SELVENO2000HashTable defaultData)
        {
            //获得器具基本信息的表数据
            this.SetInfoMigrationDatas(defaultData);
            //获得UUT等级
            string levelname = this.LevelNameTranslation(defaultData[6]);
            // First looks for a level of this UUT type whose name equals the raw value or its
            // translation, e.g. "Ⅱ" also matches a level named "2"; failing that it takes the
            // first level of the type, and it is null if the type has none.
            this.migrationDataResult.UUTInfo.Level = TemperatureUUTCalibrationLevelDAO.GetData().Where<TemperatureUUTCalibrationLevel>(t => t.UUTTypeID == this.migrationDataResult.UUTInfo.UUTType.UUTTypeID && (t.LevelName == defaultData[6] || t.LevelName == levelname)).FirstOrDefault<TemperatureUUTCalibrationLevel>() ?? TemperatureUUTCalibrationLevelDAO.GetData().Where<TemperatureUUTCalibrationLevel>(t => t.UUTTypeID == this.migrationDataResult.UUTInfo.UUTType.UUTTypeID).FirstOrDefault<TemperatureUUTCalibrationLevel>();
            // Accuracy is expressed through the level just chosen, so it carries whatever fallback
            // level the previous line picked.
            this.migrationDataResult.UUTInfo.Accuracy = new TemperatureAccuracy()
            {
                Type = TemperatureAccuracyType.ACalLevel,
                Level = this.migrationDataResult.UUTInfo.Level
            };
            this.SetTCDiameter(defaultData);
            // The configuration is chosen by the UUT info's runtime type and this object's
            // subclass, and matched by exact profile name. Later steps read its IndustryNorms and
            // CalibrationItemList, so a profile with that name must exist for the UUT type.
            if (this.migrationDataResult.UUTInfo is CheapMetalTCInfo && (this is SELVENO4001DataMigration.JJF1262_2010_SELVENO4001DataMigration || this is SELVENO4001DataMigration.JJF1262_2010_TCST4001DataMigration))
                this.migrationDataResult.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(this.migrationDataResult.UUTInfo.UUTType, true).Where<UUTConfiguration>(t => t.Name == "JJF 1262-2010铠装热电偶校准规范").FirstOrDefault<UUTConfiguration>();
            else if (this.migrationDataResult.UUTInfo is CheapMetalTCInfo && this is SELVENO4001DataMigration.JJG368_2000_SELVENO4001DataMigration)
                this.migrationDataResult.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(this.migrationDataResult.UUTInfo.UUTType, true).Where<UUTConfiguration>(t => t.Name == "JJG 368-2000工作用铜-铜镍热电偶检定规程").FirstOrDefault<UUTConfiguration>();
            else if (this.migrationDataResult.UUTInfo is CheapMetalTCInfo && this is SELVENO4001DataMigration.JJG351_1996_SELVENO4001DataMigration)
                this.migrationDataResult.UUTConfiguration = UUTProfileDAO.GetDifferentialUUTProfile(this.migrationDataResult.UUTInfo.UUTType, true).Where<UUTConfiguration>(t => t.Name == "JJG 351-1996工作用廉金属热电偶检定规程").FirstOrDefault<UUTConfiguration>();
            else
                this.migrationDataResult.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(this.migrationDataResult.UUTInfo.UUTType);
            
            //获得送检基本信息的表数据
            SetCalibrationInfoMigrationDatas(defaultData);

            //获得标准设备基本信息的表数据
            SetLabDeviceMigrationDatas(defaultData);

            //获得校准档案基本信息的表数据
            SetProfileMigrationDatas(defaultData);

            //确定profile
            migrationDataResult.UUTInfo.DUTProfile = migrationDataResult.profile;
            //确定AsFoundData
            migrationDataResult.AsFoundData = Activator.CreateInstance(this.GetTypeTestData(), migrationDataResult.UUTInfo, migrationDataResult.profile, migrationDataResult.UUTConfiguration.CalibrationItemList) as TemperatureTestData;
            //给AsFoundData的每个校准项目的后续属性赋值
            migrationDataResult.AsFoundData.TestResult = CalibrationRecordTestItemStatus.GetCalibrationRecordStatus().Where(t => t.Description == defaultData[3]).FirstOrDefault();
            // Display precision is fixed here rather than read from the legacy data: two decimals
            // for temperature and four for the UUT reading.
            migrationDataResult.AsFoundData.UUTDecimalDigits_T = 2;
            migrationDataResult.AsFoundData.UUTDecimalDigits = 4;
            // The references start as an empty list; the migrated lab devices are kept in
            // migrationDataResult.labDevices, not in this list.
            migrationDataResult.AsFoundData.TemperatureReferences= new List<LabDevice>();
            migrationDataResult.AsFoundData.Profile = migrationDataResult.profile;
            migrationDataResult.AsFoundData.UUTInfo = migrationDataResult.UUTInfo;
        }

        /// <summary>
        /// Writes index 23 as the diameter only for noble-metal or base-metal thermocouple UUT
        /// infos and only when it is non-empty; any other UUT type is left untouched.
        /// </summary>
        private void SetTCDiameter(SELVENO2000HashTable defaultData)
        {
            if (this.migrationDataResult.UUTInfo is NobleMetalTCInfo)
            {
                if (defaultData[23] != "") (this.migrationDataResult.UUTInfo as NobleMetalTCInfo).TCDiameter = DataConverter.ICStringToDouble(defaultData[23]);
            }
            else
            {
                if (this.migrationDataResult.UUTInfo is CheapMetalTCInfo && defaultData[23] != "") (this.migrationDataResult.UUTInfo as CheapMetalTCInfo).TCDiameter = DataConverter.ICStringToDouble(defaultData[23]);
            }
        }

        /// <summary>
        /// 器具基本信息与旧数据赋值
        /// </summary>
        /// <param name="defaultData"></param>
        protected virtual void SetInfoMigrationDatas(SELVENO2000HashTable defaultData)
        {
            // The UUT gets a fresh GUID on every run, and UUTType is set here because the level
            // lookup, configuration choice and SubUUTType line all read it afterwards.
            this.migrationDataResult.UUTInfo.UUTID = Cal2Guid.NewGuid();
            this.migrationDataResult.UUTInfo.UUTName = defaultData[0];
            this.migrationDataResult.UUTInfo.UUTType = UUTTypeHelper.GetUUTType(this.migrationDataResult.GetUUTTypeID());
            this.migrationDataResult.UUTInfo.FactoryNo = defaultData[25];
            this.migrationDataResult.UUTInfo.Manufacturer = defaultData[8];
            this.migrationDataResult.UUTInfo.Customer = defaultData[4];
            this.migrationDataResult.UUTInfo.CustomerAddress = defaultData[56];
            this.migrationDataResult.UUTInfo.SampleNo = defaultData[7];
            this.migrationDataResult.UUTInfo.Model = defaultData[9];
            // The calibration interval is fixed at 6 months regardless of the legacy data,
            // matching the value later set on calibrationInfo.
            this.migrationDataResult.UUTInfo.CalInterval = 6;
            this.migrationDataResult.UUTInfo.CalIntervalDateType = CalibrationIntervalDateType.Months;
            this.migrationDataResult.UUTInfo.CustomerObject = new Customer();
            this.migrationDataResult.UUTInfo.CustomerObject.Name = defaultData[4];
            this.migrationDataResult.UUTInfo.CustomerObject.Address = defaultData[56];
            this.migrationDataResult.UUTInfo.CustomerObject.Email = defaultData[55];
            this.migrationDataResult.UUTInfo.CustomerObject.Fax = defaultData[46];
            // Customer object fields reuse the same indexes (4, 56, 55, 46, 45) that
            // SetCalibrationInfoMigrationDatas later copies into LabInfo.
            this.migrationDataResult.UUTInfo.CustomerObject.Telephone = defaultData[45];
            // Matching is by exact description text. A missing or unmatched condition falls back
            // to first calibration.
            if (defaultData[29] != "") this.migrationDataResult.UUTInfo.ServiceCondition = ServiceConditionType.GetServiceConditionType().Where(t => t.Description == defaultData[29]).FirstOrDefault();
            if (this.migrationDataResult.UUTInfo.ServiceCondition.Description == "") this.migrationDataResult.UUTInfo.ServiceCondition = ServiceConditionType.FirstCalibration;
            // Dates are parsed with DateTime.Parse under the current culture, so a non-empty but
            // unparsable value throws a FormatException; empty fields keep the existing value.
            if (defaultData[17] != "") this.migrationDataResult.UUTInfo.CalDate = DateTime.Parse(defaultData[17]);
            if (defaultData[74] != "") this.migrationDataResult.UUTInfo.DueDate = DateTime.Parse(defaultData[74]);
            // Picks the first sub-type whose default name contains index 5; if that field is
            // empty, Contains("") is true for every name, so the first sub-type in the list is
            // taken.
            this.migrationDataResult.UUTInfo.SubUUTType = this.migrationDataResult.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.DefaultName.Contains(defaultData[5])).FirstOrDefault();
            if (defaultData[26] != "") this.migrationDataResult.UUTInfo.Resolution = DataConverter.ICStringToDouble(defaultData[26]);
            // Both bounds must be present to build the range. For example, "0" with an empty
            // maximum falls back to the default span of -200 to 850 °C.
            if (defaultData[27] != "" && defaultData[28] != "")
            {
                double minValue = DataConverter.ICStringToDouble(defaultData[27]);
                double maxValue = DataConverter.ICStringToDouble(defaultData[28]);
                this.migrationDataResult.UUTInfo.MeasureRange = new TemperatureRange(minValue, maxValue, Selbera.Domain.Thermology.TemperatureUnit.C);
            }
            else
            {
                this.migrationDataResult.UUTInfo.MeasureRange = new TemperatureRange(-200, 850, Selbera.Domain.Thermology.TemperatureUnit.C);
            }
        }

        /// <summary>
        /// 送检基本信息与旧数据赋值
        /// </summary>
        /// <param name="defaultData"></param>
        protected virtual void SetCalibrationInfoMigrationDatas(SELVENO2000HashTable defaultData)
        {
            // Runs before the assignments below, so any of these properties it also fills are
            // overwritten by the legacy values.
            GlobalDAO.GetEnvironmentInfo(this.migrationDataResult.calibrationInfo);
            this.migrationDataResult.calibrationInfo.RecordNo = defaultData[1];
            this.migrationDataResult.calibrationInfo.Verifier = defaultData[16];
            this.migrationDataResult.calibrationInfo.Auditor = defaultData[18];
            this.migrationDataResult.calibrationInfo.Temperature = defaultData[14];
            this.migrationDataResult.calibrationInfo.Humidity = defaultData[15];
            this.migrationDataResult.calibrationInfo.CertificateNo = defaultData[2];
            // Matches index 3 against GetHasResultStatus descriptions, while
            // AsFoundData.TestResult matches the same text against GetCalibrationRecordStatus; the
            // result is null when no description is equal.
            this.migrationDataResult.calibrationInfo.CalibrationResult = CalibrationRecordTestItemStatus.GetHasResultStatus().Where(t => t.Description == defaultData[3]).FirstOrDefault();
            this.migrationDataResult.calibrationInfo.NoPassContent = defaultData[431];
            this.migrationDataResult.calibrationInfo.CalIntervalValue = 6;
            this.migrationDataResult.calibrationInfo.CalIntervalDateTypeObject = CalibrationIntervalDateType.Months;
            this.migrationDataResult.calibrationInfo.LabInfo = new CalibrationLabInfo();
            this.migrationDataResult.calibrationInfo.LabInfo.Name = defaultData[4];
            this.migrationDataResult.calibrationInfo.LabInfo.Address = defaultData[56];
            this.migrationDataResult.calibrationInfo.LabInfo.Email = defaultData[55];
            this.migrationDataResult.calibrationInfo.LabInfo.Fax = defaultData[46];
            this.migrationDataResult.calibrationInfo.LabInfo.Telephone = defaultData[45];
            this.migrationDataResult.calibrationInfo.LabInfo.GrantCertNo = defaultData[47];
            this.migrationDataResult.calibrationInfo.LabInfo.CalPlace = defaultData[77];
            // Requires UUTConfiguration to be set already, which SetMigrationOtherDatas does
            // before calling this method.
            this.migrationDataResult.calibrationInfo.ImportIndustryNorms(this.migrationDataResult.UUTConfiguration.IndustryNorms);
            if (defaultData[17] != "") this.migrationDataResult.calibrationInfo.CalibrationDate = DateTime.Parse(defaultData[17]);
            if (defaultData[19] != "") this.migrationDataResult.calibrationInfo.VerificationDate =  DateTime.Parse(defaultData[19]);
        }

        /// <summary>
        /// 标准设备基本信息与旧数据赋值
        /// </summary>
        /// <param name="defaultData"></param>
        protected void SetLabDeviceMigrationDatas(SELVENO2000HashTable defaultData)
        {
            //增加2个标准器
            for (int count=0;count<2;count++)
            {
                // Each of the two resistance references reads a block of ten indexes: count 0 uses
                // 362–369 and count 1 uses 372–379, with IDs from labDeviceIDs[0] and [1].
                LabDevice labdevice = new LabDevice();
                labdevice.DeviceName = defaultData[73];
                labdevice.CertNo = defaultData[72];
                labdevice.DeviceNo = defaultData[362 + count * 10];
                labdevice.DeviceID = this.migrationDataResult.labDeviceIDs[count];
                // The manager is seeded from the new device's specification, its indicator list is
                // then replaced by this single indicator, and BuildXml writes the result back into
                // TechnicalSpecification.
                ReferenceTechnicalIndicatorManager reference = new ReferenceTechnicalIndicatorManager(labdevice.TechnicalSpecification);
                SPRTTechnicalIndicator sprt = new SPRTTechnicalIndicator();
                sprt.InterfaceID = typeof(IPlatinumThermalResistance).Name;
                sprt.Grade = defaultData[363 + count * 10];
                sprt.GraduationTypeID = defaultData[364 + count * 10];
                // Empty coefficient fields are skipped, so those coefficients keep the indicator's
                // defaults instead of failing conversion.
                if (defaultData[365 + count * 10] != "") sprt.Rtp = DataConverter.ICStringToDouble(defaultData[365 + count * 10]);
                if (defaultData[366 + count * 10] != "") sprt.a = DataConverter.ICStringToDouble(defaultData[366 + count * 10]);
                if (defaultData[367 + count * 10] != "") sprt.b = DataConverter.ICStringToDouble(defaultData[367 + count * 10]);
                if (defaultData[368 + count * 10] != "") sprt.c = DataConverter.ICStringToDouble(defaultData[368 + count * 10]);
                if (defaultData[369 + count * 10] != "") sprt.W100 = DataConverter.ICStringToDouble(defaultData[369 + count * 10]);
                sprt.WireType = RTDWireType.GetRTDWireTypes().Where(t => t.RTDName == defaultData[369 + count * 10]).FirstOrDefault();
                reference.TechnicalIndicators = new List<TechnicalIndicatorBase>();
                reference.TechnicalIndicators.Add(sprt);
                labdevice.TechnicalSpecification = reference.BuildXml();
                // Devices are appended in a fixed order, two resistance references and then the
                // thermocouple at position 2; LabDevicePoint, GetOnePointLabDevice and the
                // profile's ReferenceID rely on those positions.
                this.migrationDataResult.labDevices.Add(labdevice);
            }
            //增加热电偶标准器
            LabDevice labdevice1 = new LabDevice();
            labdevice1.DeviceName = defaultData[73];
            labdevice1.CertNo = defaultData[72];
            // The thermocouple reference reads the block at 382–389 and takes its ID from
            // labDeviceIDs[2], so that list needs at least three entries.
            labdevice1.DeviceNo = defaultData[382];
            labdevice1.DeviceID = this.migrationDataResult.labDeviceIDs[2];
            TSensorTechnicalIndicator tc;
            // Only the exact text "B" selects the B-type indicator with five values from 385–389;
            // anything else, including an empty field, gives the S-type indicator with four values
            // from 385–388.
            if (defaultData[384] == "B")
            {
                tc = new BTCTechnicalIndicator() { InterfaceID = typeof(IBThermocouple).Name };
                if (defaultData[385] != "") (tc as BTCTechnicalIndicator).C1100 = DataConverter.ICStringToDouble(defaultData[385]);
                if (defaultData[386] != "") (tc as BTCTechnicalIndicator).C1200 = DataConverter.ICStringToDouble(defaultData[386]);
                if (defaultData[387] != "") (tc as BTCTechnicalIndicator).C1300 = DataConverter.ICStringToDouble(defaultData[387]);
                if (defaultData[388] != "") (tc as BTCTechnicalIndicator).C1400 = DataConverter.ICStringToDouble(defaultData[388]);
                if (defaultData[389] != "") (tc as BTCTechnicalIndicator).C1500 = DataConverter.ICStringToDouble(defaultData[389]);
            }
            else
            {
                tc = new STCTechnicalIndicator() { InterfaceID = typeof(ISThermocouple).Name };
                if (defaultData[385] != "") (tc as STCTechnicalIndicator).Zinc = DataConverter.ICStringToDouble(defaultData[385]);
                if (defaultData[386] != "") (tc as STCTechnicalIndicator).Aluminum = DataConverter.ICStringToDouble(defaultData[386]);
                if (defaultData[387] != "") (tc as STCTechnicalIndicator).Antimony = DataConverter.ICStringToDouble(defaultData[387]);
                if (defaultData[388] != "") (tc as STCTechnicalIndicator).Copper = DataConverter.ICStringToDouble(defaultData[388]);
            }
            // The grade is set after the branch so it applies to whichever indicator type was
            // built.
            tc.Grade = defaultData[383];
            ReferenceTechnicalIndicatorManager reference1 = new ReferenceTechnicalIndicatorManager(labdevice1.TechnicalSpecification);
            reference1.TechnicalIndicators = new List<TechnicalIndicatorBase>();
            reference1.TechnicalIndicators.Add(tc);
            labdevice1.TechnicalSpecification = reference1.BuildXml();
            this.migrationDataResult.labDevices.Add(labdevice1);
        }
        /// <summary>
        /// 档案基本信息与旧数据赋值
        /// </summary>
        /// <param name="defaultData"></param>
        protected virtual void SetProfileMigrationDatas(SELVENO2000HashTable defaultData)
        {
            // A new profile replaces any earlier one on each call, and the loop below gives every
            // point the first lab device's ID, so SetLabDeviceMigrationDatas must have run before
            // this.
            migrationDataResult.profile = new TemperatureCalibrationProfile();
            migrationDataResult.profile.Points = new ObservableCollection<CalibrationPointInfo>();
            // Index 21 holds the set points as a comma list. For example, "100,200,300" gives
            // three points whose InnerIDs come from setPointDataIDs[0..2], so that list needs at
            // least as many entries.
            List<double> Points1 = PointSplit(defaultData[21]);
            migrationDataResult.profile.SetPointNumber = Points1.Count;
            for (int count = 0; count < Points1.Count; count++)
            {
                migrationDataResult.profile.Points.Add(new GeneralTemperatureTaskCalPointInfo(Points1[count], Selbera.Domain.Thermology.TemperatureUnit.C.Display)
                {
                    SelectedTestSolution = new NewTestSolution(),
                    ReferenceID = this.migrationDataResult.labDevices.FirstOrDefault().DeviceID,
                    InnerID = this.migrationDataResult.setPointDataIDs[count]
                });
            }
            // TestProgramPoints refers to the same collection instance, so later changes to either
            // are seen through both.
            migrationDataResult.profile.TestProgramPoints = migrationDataResult.profile.Points;
            // The cycle count is parsed with int.Parse, so a non-integer value throws; an empty
            // field keeps the profile's default.
            if (defaultData[359] != "") migrationDataResult.profile.Cycles = int.Parse(defaultData[359]);
            // The method is looked up by ID and is null if absent; the same object is also stored
            // on PointDivisionMethod.
            migrationDataResult.profile.DivisionMethod = CalibrationPointDivisionMethod.GetData().Where(t => t.ID == 10).FirstOrDefault();
            (migrationDataResult.profile as TemperatureCalibrationProfile).PointDivisionMethod = migrationDataResult.profile.DivisionMethod;
            migrationDataResult.profile.Verifier = defaultData[16];
            migrationDataResult.profile.Temperature = defaultData[14];
            migrationDataResult.profile.Humidity = defaultData[15];
            migrationDataResult.profile.CalPlace = defaultData[20];
            // The indicator item shares the profile's point objects rather than copies, and it
            // takes Cycles after that value was parsed above.
            TemperatureIndicatorCalibrationItem temp = new TemperatureIndicatorCalibrationItem()
            {
                IsEnable = true,
                Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(),
                Cycles = migrationDataResult.profile.Cycles
            };
            foreach (CalibrationPointInfo t in migrationDataResult.profile.Points)
            {
                temp.Points.Add(t as GeneralTemperatureTaskCalPointInfo);
            }
            (migrationDataResult.profile as TemperatureCalibrationProfile).SetTestItem(temp);
            (migrationDataResult.profile as TemperatureCalibrationProfile).SetTestItem(new TemperatureSwitchCalibrationItem());
            (migrationDataResult.profile as TemperatureCalibrationProfile).ReferenceSensors = new List<Cal2.DomainModel.TestConfiguration.LabDevice>(); 
        }

        /// <summary>
        /// 增加所有数据显示
        /// </summary>
        /// <param name="defaultData"></param>
        protected void FindData(SELVENO2000HashTable defaultData)
        {
            // Dumps indexes 0–799 of the record to a text file, one "index、value" line each. The
            // file is named from index 1, and a header line comes first.
            List<string> Data = new List<string>();
            for (int count = 0; count < 800; count++)
            {
                Data.Add(defaultData[count]);
            }
            List<string> DataInfo1 = new List<string>();
            for (int count = 100; count < 700; count++)
            {
                DataInfo1.Add(defaultData[count]);
            }
            List<string> DataInfo2 = new List<string>();
            for (int count = 200; count < 700; count++)
            {
                DataInfo2.Add(defaultData[count]);
            }
            List<string> DataInfo3 = new List<string>();
            for (int count = 300; count < 700; count++)
            {
                DataInfo3.Add(defaultData[count]);
            }

            List<string> DataInfo4 = new List<string>();
            for (int count = 400; count < 700; count++)
            {
                DataInfo4.Add(defaultData[count]);
            }

            List<string> DataInfo5 = new List<string>();
            for (int count = 500; count < 700; count++)
            {
                DataInfo5.Add(defaultData[count]);
            }

            List<string> DataInfo6 = new List<string>();
            for (int count = 600; count < 800; count++)
            {
                DataInfo6.Add(defaultData[count]);
            }
            string Path = @"E:/path/DataBase" + Data[1] + ".txt";
            List<string> DataInfo = new List<string>();
            for (int count = 0; count < 800; count++)
            {
                DataInfo.Add(count+"、"+defaultData[count]);
            }
            // WriteAllText creates or overwrites the file with the header, and AppendAllLines then
            // adds the 800 lines after it.
            File.WriteAllText(Path,"数据");
            File.AppendAllLines(Path, DataInfo.ToArray());
        }

        /// <summary>
        /// Splits on commas and converts each part with DataConverter.ICStringToDouble. For
        /// example, "10,20" gives [10, 20], "15" gives [15], and an empty string gives an empty
        /// list.
        /// </summary>
        protected List<double> PointSplit(string Points)
        {
            List<double> newPoints = new List<double>();
            if (Points != "" && Points.Contains(','))
            {
                foreach (string t in Points.Split(','))
                {
                    newPoints.Add(DataConverter.ICStringToDouble(t));
                }
            }
            else if (Points != "")
            {
                newPoints.Add(DataConverter.ICStringToDouble(Points));
            }
            return newPoints;
        }

        /// <summary>
        /// 根据字符串点和标准器队列确定每一个点的标准器类型
        /// </summary>
        /// <param name="Points"></param>
        /// <param name="LabDevices"></param>
        /// <returns></returns>
        protected List<LabDevice> LabDevicePoint(string Points, List<LabDevice> LabDevices)
        {
            // Turns a comma list of reference codes into devices: 1, 2 and 3 select positions 0, 1
            // and 2, and any other code falls back to position 0. For example, "1,3,2" gives
            // [dev0, dev2, dev1]. A code of 3 needs at least three devices.
            List<LabDevice> labDevicePoint = new List<LabDevice>();
            foreach (double t in PointSplit(Points))
            {
                if (t == 1)
                {
                    labDevicePoint.Add(LabDevices[0]);
                }
                else if (t == 2)
                {
                    labDevicePoint.Add(LabDevices[1]);
                }
                else if (t == 3)
                {
                    labDevicePoint.Add(LabDevices[2]);
                }
                else
                {
                    //测试数据不正确
                    labDevicePoint.Add(LabDevices[0]);
                }
            }
            return labDevicePoint;
        }

        /// <summary>
        /// 根据旧标准的UUT等级给新版赋上UUT等级数据
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        protected string LevelNameTranslation(string Name)
        {
            // Converts the Roman-numeral level characters Ⅰ, Ⅱ and Ⅲ to "1", "2" and "3"; any
            // other text returns an empty string, which the level lookup then tries as an
            // alternative name.
            if (Name == "Ⅰ")
            {
                return "1";
            }
            else if (Name == "Ⅱ")
            {
                return "2";
            }
            else if (Name == "Ⅲ")
            {
                return "3";
            }
            else
            {
                //器具等级，读取出错
                return "";
            }
        }

        /// <summary>
        /// Chooses a reference by the value at the given index. An empty field or "---" returns the
        /// first device. A value strictly between 0 and 100 picks position 0, above 300 picks
        /// position 2, and anything else picks position 1. For example, 50 gives 0, 100 or 150
        /// gives 1, -20 gives 1, and 450 gives 2.
        /// </summary>
        protected LabDevice GetOnePointLabDevice(SELVENO2000HashTable defaultData, List<LabDevice> labDevices, int number)
        {
            LabDevice labDevice;
            string Number = defaultData[number];
            if (defaultData[number] != "" && defaultData[number] != "---")
            {
                if (0 < DataConverter.ICStringToDouble(defaultData[number]) && 100 > DataConverter.ICStringToDouble(defaultData[number]))
                {
                    // Selection reads migrationDataResult.labDevices, so it depends on the fixed
                    // device order set up in SetLabDeviceMigrationDatas.
                    labDevice = migrationDataResult.labDevices[0];
                }
                else if (300 < DataConverter.ICStringToDouble(defaultData[number]))
                {
                    labDevice = migrationDataResult.labDevices[2];
                }
                else
                {
                    labDevice = migrationDataResult.labDevices[1];
                }
            }
            else
            {
                labDevice = migrationDataResult.labDevices.FirstOrDefault();
            }
            return labDevice;
        }
    }
}
