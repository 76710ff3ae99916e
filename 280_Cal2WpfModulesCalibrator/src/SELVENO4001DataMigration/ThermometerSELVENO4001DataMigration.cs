/*
 * Builds a thermometer calibration record from one row of imported data, read by field index from
 * a SELVENO2000HashTable. SetMigrationOtherDatas fixes the order of the steps. UUT info comes
 * first, because its UUT type selects the default UUT configuration. Lab devices come before the
 * profile, because every profile point takes the first lab device's ID. The as-found test data
 * comes last, because it is created from the UUT info, the profile and the configuration.
 * SetProfileMigrationDatas builds the profile's points and two test items: an indicator item over
 * the same points, and a switch item built by SwitchPoints.
 */
using Cal2.DataAccess.Config;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase;
using Cal2.Util;
using Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant;
using Cal2.Wpf.ModuleBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using UnitDefinition = Selbera.Domain.Thermology.TemperatureUnit;
using Selbera.Domain.DataProcessing;
namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class ThermometerSELVENO4001DataMigration : SELVENO4001DataMigrationBase
    {
        /// <summary>
        /// 公共数据迁移
        /// </summary>
        public ThermometerSELVENO4001DataMigration() : base()
        {
            migrationDataResult = new MigrationDataResultBase();
            Initialize();
        }
        protected override void SetMigrationOtherDatas(SELVENO2000HashTable defaultData)
        {
            SetInfoMigrationDatas(defaultData);
            // Needs UUTInfo.UUTType, which SetInfoMigrationDatas has just filled.
            migrationDataResult.UUTConfiguration = UUTProfileDAO.GetDefaultUUTProfile(migrationDataResult.UUTInfo.UUTType);
            SetCalibrationInfoMigrationDatas(defaultData);
            SetLabDeviceMigrationDatas(defaultData);
            SetProfileMigrationDatas(defaultData);
            migrationDataResult.UUTInfo.DUTProfile = migrationDataResult.profile;

            //默认未检定
            migrationDataResult.AsFoundData = Activator.CreateInstance(GetTypeTestData(), migrationDataResult.UUTInfo, migrationDataResult.profile, migrationDataResult.UUTConfiguration.CalibrationItemList) as TemperatureTestData;
            // Picks the status whose Description equals field 3; if none matches, TestResult
            // becomes null.
            migrationDataResult.AsFoundData.TestResult = CalibrationRecordTestItemStatus.GetCalibrationRecordStatus().Where(t => t.Description == defaultData[3]).FirstOrDefault();
            // One digit more than the resolution: if GetDataDigits returns 1 for the resolution,
            // both digit fields become 2.
            migrationDataResult.AsFoundData.UUTDecimalDigits_T = migrationDataResult.UUTInfo.Resolution.GetDataDigits() + 1;
            migrationDataResult.AsFoundData.UUTDecimalDigits = migrationDataResult.AsFoundData.UUTDecimalDigits_T;
            migrationDataResult.AsFoundData.TemperatureReferences = new List<LabDevice>();
            migrationDataResult.AsFoundData.Profile = migrationDataResult.profile;
            migrationDataResult.AsFoundData.UUTInfo = migrationDataResult.UUTInfo;
        }

        protected virtual ObservableCollection<GeneralTemperatureTaskCalPointInfo> SwitchPoints(SELVENO2000HashTable defaultData)
        {
            ObservableCollection<GeneralTemperatureTaskCalPointInfo> temp = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
            // Switch points exist only when field 31 holds the contact-type text; otherwise the
            // collection is returned empty.
            if (defaultData[31] == "电接点")
            {
                //动作值
                for (int i = 0; i < 3; i++)
                {
                    // Fields 281 to 283 hold up to three action values and fields 341 to 343 up to
                    // three return values; empty or "---" entries are skipped. Example: "50",
                    // "---" and "" followed by "45" give points 50 and 45 in °C, with action
                    // values listed before return values.
                    if (defaultData[281 + i] != "" && defaultData[281 + i] != "---")
                    {
                        temp.Add(new GeneralTemperatureTaskCalPointInfo(defaultData[281 + i].ICStringToDouble(), Selbera.Domain.Thermology.TemperatureUnit.C.Display) { SelectedTestSolution = new NewTestSolution() });
                    }
                }
                //返回值
                for (int i = 0; i < 3; i++)
                {
                    if (defaultData[341 + i] != "" && defaultData[341 + i] != "---")
                    {
                        temp.Add(new GeneralTemperatureTaskCalPointInfo(defaultData[341 + i].ICStringToDouble(), Selbera.Domain.Thermology.TemperatureUnit.C.Display) { SelectedTestSolution = new NewTestSolution() });
                    }
                }
            }
            return temp;
        }
        protected override void SetProfileMigrationDatas(SELVENO2000HashTable defaultData)
        {
            migrationDataResult.profile = new TemperatureCalibrationProfile();
            migrationDataResult.profile.Points = new ObservableCollection<CalibrationPointInfo>();
            // PointSplit turns field 21 into the point values, and their count sets
            // SetPointNumber.
            List<double> pointValues = PointSplit(defaultData[21]);
            migrationDataResult.profile.SetPointNumber = pointValues.Count;
            for (int i = 0; i < pointValues.Count; i++)
            {
                // Point i takes setPointDataIDs[i], so at most ten points fit the ten IDs.
                // FirstOrDefault's DeviceID is read directly, so labDevices must already be
                // filled.
                migrationDataResult.profile.Points.Add(new GeneralTemperatureTaskCalPointInfo(pointValues[i], Selbera.Domain.Thermology.TemperatureUnit.C.Display) { SelectedTestSolution = new NewTestSolution(), ReferenceID = migrationDataResult.labDevices.FirstOrDefault().DeviceID, InnerID = migrationDataResult.setPointDataIDs[i] });
            }
            migrationDataResult.profile.TestProgramPoints = migrationDataResult.profile.Points; //温度源都使用同一个，在检测要求修改过的值没有意义，连testprogram一样使用这个
            (migrationDataResult.profile as TemperatureCalibrationProfile).EnabledExcludeDownTripLowerPoint = true;
            (migrationDataResult.profile as TemperatureCalibrationProfile).EnabledExcludeDownTripUpperPoint = true;
            migrationDataResult.profile.Cycles = 1;
            migrationDataResult.profile.DivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
            (migrationDataResult.profile as TemperatureCalibrationProfile).PointDivisionMethod = migrationDataResult.profile.DivisionMethod;
            migrationDataResult.profile.Verifier = defaultData[16];
            migrationDataResult.profile.Temperature = defaultData[14];
            migrationDataResult.profile.Humidity = defaultData[15];
            migrationDataResult.profile.CalPlace = defaultData[20];

            // Indicator test item that lists the same point objects as the profile and uses the
            // profile's single cycle.
            TemperatureIndicatorCalibrationItem TITestItem = new TemperatureIndicatorCalibrationItem
            {
                IsEnable = true,
                Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>(),
                Cycles = migrationDataResult.profile.Cycles,
            };
            foreach (var item in migrationDataResult.profile.Points)
            {
                TITestItem.Points.Add(item as GeneralTemperatureTaskCalPointInfo);
            }

            // Three groups when field 30 holds the first-verification text, one otherwise; the
            // value is also kept on migrationDataResult.Groups.
            if (defaultData[30] == "首次检定")
            {
                TITestItem.Groups = 3;
            }
            else
            {
                TITestItem.Groups = 1;
            }
            migrationDataResult.Groups = TITestItem.Groups;

            TemperatureSwitchCalibrationItem TSTestItem = new TemperatureSwitchCalibrationItem
            {
                IsEnable = true,
                Cycles = 1
            };

            // Switch points do not depend on the profile points and may be empty.
            TSTestItem.Points = SwitchPoints(defaultData);

            (migrationDataResult.profile as TemperatureCalibrationProfile).SetTestItem(TITestItem);
            (migrationDataResult.profile as TemperatureCalibrationProfile).SetTestItem(TSTestItem);
            (migrationDataResult.profile as TemperatureCalibrationProfile).ReferenceSensors = new List<LabDevice>();
        }
    }
}
