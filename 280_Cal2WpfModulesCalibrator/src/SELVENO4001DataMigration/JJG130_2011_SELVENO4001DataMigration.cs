/*
 * Converts one record from an integer-indexed SELVENO2000HashTable into calibration data for a
 * JJG130-2011 glass liquid thermometer, writing everything into the shared migrationDataResult.
 * SetInfoMigrationDatas fills the device info: service condition, sub-type, grade, maximum
 * permitted error, immersion mode and working medium. SetProfileMigrationDatas builds a one-way
 * TemperatureCalibrationProfile from the points parsed out of entry 21, along with the cycle
 * count, environment fields, an indicator test item and a switch test item. SetMigrationOtherDatas
 * walks the as-found profile's set points, picks a reference device for each, and fills
 * ascending-trip readings. It then sets the appearance, stability and linearity flags and runs
 * Calculate. An empty string or "---" counts as a missing value.
 */
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant;
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Temperatures;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    /// <summary>
    /// 玻璃棒式 JJG130-2011 温度计（依据 JJG130-2011《工作用玻璃液体温度计》）
    /// </summary>
    public class JJG130_2011_SELVENO4001DataMigration : ThermometerSELVENO4001DataMigration
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public JJG130_2011_SELVENO4001DataMigration()
            : base()
        {
            // Sets migrationDataResult to the JJG130-specific result type once the base
            // constructor has run; every override below reads and writes this object.
            this.migrationDataResult = new JJG130_2011_MigrationDataResult();
        }

        /// <summary>
        /// Adds no JJG130-specific setup; only the base initialization runs.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// 获取检定项目的Type
        /// </summary>
        /// <returns></returns>
        public override Type GetTypeTestData()
        {
            // SetMigrationOtherDatas casts AsFoundData to this same type, so the two must stay in
            // step.
            return typeof(JJG130_2011_TestData);
        }

        /// <summary>
        /// 设置读取 SELVENO2000 数据库数据后的特殊数据
        /// </summary>
        protected override void SetMigrationOtherDatas(SELVENO2000HashTable defaultData)
        {
            // The base values are filled in first, so the JJG130 steps below can build on them.
            base.SetMigrationOtherDatas(defaultData);

            // Links the device info into the as-found data and attaches that data to the
            // calibration record; all later steps reach it through calibrationRecord.AsFoundData.
            this.migrationDataResult.AsFoundData.UUTInfo = migrationDataResult.UUTInfo;
            this.migrationDataResult.calibrationRecord.AsFoundData = migrationDataResult.AsFoundData;
            (this.migrationDataResult.calibrationRecord.AsFoundData as JJG130_2011_TestData).TestItemOfIndicator.SetPointDatas.Clear();
            // If AsFoundData is not a JJG130_2011_TestData, the cast yields null and the first
            // member access in the loop throws.
            JJG130_2011_TestData jJG130_2011_TestData = this.migrationDataResult.calibrationRecord.AsFoundData as JJG130_2011_TestData;
            // Extra offset added to every reading index; it stays 0 for the first eight points.
            int IIndicator = 0;
            for (int i = 0; i < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber; i++)
            {
                // From the ninth point (i == 8) onward, each point's block is shifted by 70 more
                // entries. For example, the first reference reading is at 101 + 7*30 = 311 for i =
                // 7, but at 101 + 8*30 + 70 = 411 for i = 8.
                if (i == 8)
                {
                    IIndicator = 70;
                }
                Cal2.DomainModel.TestConfiguration.LabDevice labDevice;
                // If the devices matched from entry 78 are fewer than the set points, each point's
                // device is looked up from its own entry 81 + i; otherwise the i-th matched device
                // is used in point order.
                if (this.LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices).Count < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber)
                {
                    labDevice = this.GetOnePointLabDevice(defaultData, this.migrationDataResult.labDevices, 81 + i);
                }
                else
                    labDevice = this.LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices)[i];
                // Each device is added to ReferenceSensors only once, even when several points
                // share it.
                if (!(jJG130_2011_TestData.Profile as TemperatureCalibrationProfile).ReferenceSensors.Contains(labDevice))
                    (jJG130_2011_TestData.Profile as TemperatureCalibrationProfile).ReferenceSensors.Add(labDevice);
                //只用 往返下的升温的档数据
                // 设置示值点数据
                GlassLiquidThermometerSetPointDataFinalResult GlassLiquidThermometerSetPointDataFinalResult = new GlassLiquidThermometerSetPointDataFinalResult(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[i] as GeneralTemperatureTaskCalPointInfo, this.migrationDataResult.calibrationRecord.AsFoundData)
                {
                    RoundTripSetPointData = new System.Collections.ObjectModel.ObservableCollection<TemperatureDUTRoundTripSetPointDataBase>()
                };

                // Only an ascending trip is created, so each point carries a single SetPointData
                // and no descending data.
                GlassLiquidThermometerRoundTripSetPointData GlassLiquidThermometerRoundTripSetPointData = new GlassLiquidThermometerRoundTripSetPointData(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[i] as GeneralTemperatureTaskCalPointInfo, this.migrationDataResult.calibrationRecord.AsFoundData, new List<SetPointDataTripType>() { SetPointDataTripType.Asc });
                GlassLiquidThermometerSetPointData GlassLiquidThermometerSetPointData = new GlassLiquidThermometerSetPointData(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[i] as GeneralTemperatureTaskCalPointInfo, this.migrationDataResult.calibrationRecord.AsFoundData, SetPointDataTripType.Asc);

                // These lists are emptied so that each one holds exactly the Cycles values added
                // in the loop below.
                GlassLiquidThermometerSetPointData.UUTData.Clear();
                GlassLiquidThermometerSetPointData.RefTemperatureData.Clear();
                GlassLiquidThermometerSetPointData.RefElectricityData.Clear();
                GlassLiquidThermometerSetPointData.CoolEndRefTemperatureData.Clear();
                // An empty entry leaves CalibrationPoint as built from the profile point.
                // Otherwise the entry is parsed as °C and tagged with the same setPointDataIDs[i]
                // that the profile point got as its InnerID.
                if (defaultData[81 + i] != "")
                    GlassLiquidThermometerSetPointData.CalibrationPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointInfo(new Temperature(DataConverter.ICStringToDouble(defaultData[81 + i]), TemperatureUnit.C))
                    {
                        InnerID = this.migrationDataResult.setPointDataIDs[i]
                    };
                // Each point owns a block of 30 entries. Reference readings start at 101 and
                // device readings at 116, one per cycle. For example, with i = 0 and three cycles,
                // reference readings come from 101–103 and device readings from 116–118. A missing
                // value is stored as NaN, so both lists keep one slot per cycle.
                for (int j = 0; j < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Cycles; j++)
                {
                    //读数
                    if (defaultData[101 + j + i * 30 + IIndicator] != "" && defaultData[101 + j + i * 30 + IIndicator] != "---")
                        GlassLiquidThermometerSetPointData.RefTemperatureData.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue(DataConverter.ICStringToDouble(defaultData[101 + j + i * 30 + IIndicator])));
                    else
                        GlassLiquidThermometerSetPointData.RefTemperatureData.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue(double.NaN));
                    //被测温度计的读数
                    if (defaultData[116 + j + i * 30 + IIndicator] != "" && defaultData[116 + j + i * 30 + IIndicator] != "---")
                        GlassLiquidThermometerSetPointData.UUTData.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue(DataConverter.ICStringToDouble(defaultData[116 + j + i * 30 + IIndicator])));
                    else
                        GlassLiquidThermometerSetPointData.UUTData.Add(new Cal2.DomainModel.Calibration.SetPointData.Temperatures.SetPointDataValue(double.NaN));
                }
                // The entries at 109 and 123 within the block are read only when present;
                // otherwise the properties keep the values they had after construction.
                if (defaultData[109 + i * 30 + IIndicator] != "" && defaultData[109 + i * 30 + IIndicator] != "---")
                    GlassLiquidThermometerSetPointData.RevealedColumnTemperature = DataConverter.ICStringToDouble(defaultData[109 + i * 30 + IIndicator]);
                if (defaultData[123 + i * 30 + IIndicator] != "" && defaultData[123 + i * 30 + IIndicator] != "---")
                    GlassLiquidThermometerSetPointData.Corrected_t = DataConverter.ICStringToDouble(defaultData[123 + i * 30 + IIndicator]);
                // Entry 31 is not offset by the point index, so every point receives the same
                // value.
                if (defaultData[31] != "" && defaultData[31] != "---")
                    GlassLiquidThermometerSetPointData.RevealedColumnMapTemperature = DataConverter.ICStringToDouble(defaultData[31]);
                GlassLiquidThermometerSetPointData.Reference = labDevice;
                GlassLiquidThermometerSetPointData.ReferenceID = GlassLiquidThermometerSetPointData.Reference.DeviceID;
                // A graduation of "S" or "B", in any letter case, selects IPV90; every other
                // graduation selects PtRn.
                GlassLiquidThermometerSetPointData.ReferenceType = labDevice.TempSensorGraduation.ToUpper() == "S" || labDevice.TempSensorGraduation.ToUpper() == "B" ? TSetPointReferenceType.IPV90 : TSetPointReferenceType.PtRn;
                // Unlike ReferenceSensors, this list gets one entry per point, so repeated devices
                // appear more than once.
                jJG130_2011_TestData.TemperatureReferences.Add(GlassLiquidThermometerSetPointData.Reference);

                // The objects nest as set point data, then ascending round-trip data, then the
                // final result, which is added to the indicator test item.
                GlassLiquidThermometerRoundTripSetPointData.AscSetPointData = GlassLiquidThermometerSetPointData;

                GlassLiquidThermometerSetPointDataFinalResult.RoundTripSetPointData.Add(GlassLiquidThermometerRoundTripSetPointData);
                jJG130_2011_TestData.TestItemOfIndicator.SetPointDatas.Add(GlassLiquidThermometerSetPointDataFinalResult);
            }
            //外观检查
            jJG130_2011_TestData.TestItemOfAppearanceCheck.IsCheck = defaultData[350] == "不检定" ? false : true;
            // IsCheck turns false only on the exact "不检定" value and IsPass only on "不合格", so an
            // empty entry counts as checked and passed.
            jJG130_2011_TestData.TestItemOfAppearanceCheck.IsPass = defaultData[350] == "不合格" ? false : true;

            //测量稳定性
            jJG130_2011_TestData.TestItemOfStability.IsCheck = defaultData[351] == "不检定" ? false : true;
            // The stability flags follow the same rule, read from entry 351.
            jJG130_2011_TestData.TestItemOfStability.IsPass = defaultData[351] == "不合格" ? false : true;

            //线性
            jJG130_2011_TestData.TestItemOfLinearity.IsCheck = defaultData[621] == "不检定" ? false : true;
            // The linearity flags follow the same rule, read from entry 621.
            jJG130_2011_TestData.TestItemOfLinearity.IsPass = defaultData[621] == "不合格" ? false : true;

            //计算结果
            this.migrationDataResult.calibrationRecord.AsFoundData.Calculate();
        }

        /// <summary>
        /// 设置读取 SELVENO2000 数据库信息
        /// </summary>
        protected override void SetInfoMigrationDatas(SELVENO2000HashTable defaultData)
        {
            // After the base fields, any non-empty entry 30 sets ServiceCondition to the first
            // listed type; entry 30 is also stored as the working medium at the end. The sub-type
            // is the first whose DefaultName occurs in entry 33, or null.
            base.SetInfoMigrationDatas(defaultData);

            //服务状态
            if (defaultData[30] != "")
                migrationDataResult.UUTInfo.ServiceCondition = ServiceConditionType.GetServiceConditionType().FirstOrDefault();
            //被测类型
            migrationDataResult.UUTInfo.SubUUTType = migrationDataResult.UUTInfo.UUTType.SubUUTTypeList.Where(t => defaultData[33].Contains(t.DefaultName)).FirstOrDefault();
            //准确度等级
            (this.migrationDataResult.UUTInfo as GlassLiquidThermometerInfo).Grade = GlassLiquidThermometerCalibrationLevel.GetAllTypes().Where(t => t.TypeName == defaultData[6]).FirstOrDefault();
            // Grade is matched by exact TypeName against entry 6; with no match it falls back to
            // General.
            if ((this.migrationDataResult.UUTInfo as GlassLiquidThermometerInfo).Grade == null)
                (this.migrationDataResult.UUTInfo as GlassLiquidThermometerInfo).Grade = GlassLiquidThermometerCalibrationLevel.General;

            //最大允许误差
            if (defaultData[110] != "")
                this.migrationDataResult.UUTInfo.Accuracy = new TemperatureAccuracy()
                {
                    Type = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FixedValue,
                    Value = DataConverter.ICStringToDouble(defaultData[110]),
                    RangeUnit = TemperatureUnit.C.Display,
                };
            else
            {
                // When entry 110 is empty, the error limit comes from the grade: 0.6 °C for
                // General, 0.05 °C for Precision. Any other grade leaves Accuracy as it was.
                if ((this.migrationDataResult.UUTInfo as GlassLiquidThermometerInfo).Grade == GlassLiquidThermometerCalibrationLevel.General)
                {
                    this.migrationDataResult.UUTInfo.Accuracy = new TemperatureAccuracy()
                    {
                        Type = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FixedValue,
                        Value = 0.6,
                        RangeUnit = TemperatureUnit.C.Display,
                    };
                }
                else if ((this.migrationDataResult.UUTInfo as GlassLiquidThermometerInfo).Grade == GlassLiquidThermometerCalibrationLevel.Precision)
                {
                    this.migrationDataResult.UUTInfo.Accuracy = new TemperatureAccuracy()
                    {
                        Type = Cal2.DomainModel.Temperatures.TemperatureAccuracyType.FixedValue,
                        Value = 0.05,
                        RangeUnit = TemperatureUnit.C.Display,
                    };
                }
            }
            //浸没方式
            (this.migrationDataResult.UUTInfo as GlassLiquidThermometerInfo).ImmersionModel = ThermometerImmersionMode.GetAllModes().Where(t => t.TypeName.Contains(defaultData[623])).FirstOrDefault();
            // The mode is the first whose TypeName contains entry 623; an empty entry matches the
            // first mode, because every string contains "". With no match it falls back to
            // FullThermometerAndPartialCal.
            if ((this.migrationDataResult.UUTInfo as GlassLiquidThermometerInfo).ImmersionModel == null)
                (this.migrationDataResult.UUTInfo as GlassLiquidThermometerInfo).ImmersionModel = ThermometerImmersionMode.FullThermometerAndPartialCal;

            //工作介质
            (this.migrationDataResult.UUTInfo as GlassLiquidThermometerInfo).WorkMeidum = defaultData[30];
        }

        /// <summary>
        /// Replaces any existing profile with a new one built only from this record.
        /// </summary>
        protected override void SetProfileMigrationDatas(SELVENO2000HashTable defaultData)
        {
            this.migrationDataResult.profile = new TemperatureCalibrationProfile();
            this.migrationDataResult.profile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
            // The set point count comes from entry 21. setPointDataIDs needs at least that many
            // entries, and labDevices must be non-empty, or the point initializer below throws.
            List<double> JJG130Points = this.PointSplit(defaultData[21]);
            this.migrationDataResult.profile.SetPointNumber = JJG130Points.Count;
            for (int j = 0; j < JJG130Points.Count; j++)
            {
                // Each point gets a new test solution, the first lab device's ID as its reference,
                // and the inner ID at the same index that SetMigrationOtherDatas uses.
                this.migrationDataResult.profile.Points.Add(new GeneralTemperatureTaskCalPointInfo(JJG130Points[j], TemperatureUnit.C.Display)
                {
                    SelectedTestSolution = new NewTestSolution(),
                    ReferenceID = this.migrationDataResult.labDevices.FirstOrDefault().DeviceID,
                    InnerID = this.migrationDataResult.setPointDataIDs[j],
                });

            }
            // TestProgramPoints is assigned the same collection instance, so a change to either
            // list shows in both.
            this.migrationDataResult.profile.TestProgramPoints = this.migrationDataResult.profile.Points;
            // Cycles defaults to 1. A non-empty entry 359 goes through int.Parse, which throws on
            // non-numeric text. The reading loop in SetMigrationOtherDatas runs once per cycle.
            this.migrationDataResult.profile.Cycles = 1;
            if (defaultData[359] != "")
                this.migrationDataResult.profile.Cycles = int.Parse(defaultData[359]);
            // One-way division matches the ascending-only data built in SetMigrationOtherDatas,
            // and the value is copied into PointDivisionMethod.
            this.migrationDataResult.profile.DivisionMethod = CalibrationPointDivisionMethod.OneWay;
            (this.migrationDataResult.profile as TemperatureCalibrationProfile).PointDivisionMethod = this.migrationDataResult.profile.DivisionMethod;
            // The verifier and environment fields are copied as raw strings, with no parsing or
            // unit handling.
            this.migrationDataResult.profile.Verifier = defaultData[16];
            this.migrationDataResult.profile.Temperature = defaultData[14];
            this.migrationDataResult.profile.Humidity = defaultData[15];
            this.migrationDataResult.profile.CalPlace = defaultData[20];

            // The indicator item shares the point objects and the cycle count with the profile.
            var IndicatorItem = new TemperatureIndicatorCalibrationItem
            {
                IsEnable = true,
                Points = new System.Collections.ObjectModel.ObservableCollection<GeneralTemperatureTaskCalPointInfo>(),
                Cycles = this.migrationDataResult.profile.Cycles,
            };
            // Every point added above is a GeneralTemperatureTaskCalPointInfo, so none of the
            // casts yields null.
            foreach (var point in this.migrationDataResult.profile.Points)
            {
                IndicatorItem.Points.Add(point as GeneralTemperatureTaskCalPointInfo);
            }
            // A single group is used, and it is also recorded on the result.
            IndicatorItem.Groups = 1;
            this.migrationDataResult.Groups = IndicatorItem.Groups;
            // The switch item always runs one cycle, on points built from the record. After both
            // items are set, ReferenceSensors starts as an empty list that SetMigrationOtherDatas
            // fills.
            var switchItem = new TemperatureSwitchCalibrationItem
            {
                IsEnable = true,
                Cycles = 1,
                Points = this.SwitchPoints(defaultData),
            };

            (this.migrationDataResult.profile as TemperatureCalibrationProfile).SetTestItem(IndicatorItem);
            (this.migrationDataResult.profile as TemperatureCalibrationProfile).SetTestItem(switchItem);

            (this.migrationDataResult.profile as TemperatureCalibrationProfile).ReferenceSensors = new List<Cal2.DomainModel.TestConfiguration.LabDevice>();
        }
    }
}
