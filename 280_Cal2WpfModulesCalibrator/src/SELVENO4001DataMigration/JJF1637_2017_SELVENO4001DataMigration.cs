/*
 * Turns an imported flat string table (defaultData, read by index) into JJF1637_2017_TestData on
 * migrationDataResult. After the base step, SetMigrationOtherDatas builds one set point for each
 * profile point from a block of 44 fields, and picks that point's reference device. It then fills
 * in the readings for each cycle and links the point into the indicator test item. Field 67 sets
 * the appearance check: "不检定" means it is not checked, "不合格" means it fails, and any other value
 * means it is checked and passes. Calculate then runs on the filled data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Cal2.Util;
using Cal2.Wpf.Helpers;
using Cal2.DataAccess;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Core;
using Cal2.DomainModel;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;

using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.Wpf.Modules.Calibrator.ViewModels;

using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using Selbera.Domain.DataProcessing;

namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    /// <summary>
    /// 贵金属及非金属热电偶检定 JJF1637-2017
    /// </summary>
    public class JJF1637_2017_SELVENO4001DataMigration : SELVENO4001DataMigrationBase
    {
        public JJF1637_2017_SELVENO4001DataMigration()
        {
            // Creates the result container whose AsFoundData, labDevices and setPointDataIDs the
            // override below reads.
            migrationDataResult = new JJF1637_2017_MigrationDataResult();
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        #region Abstract
        /// <summary>
        /// The casts to JJF1637_2017_TestData in SetMigrationOtherDatas rely on AsFoundData being
        /// this type.
        /// </summary>
        public override Type GetTypeTestData()
        {
            return typeof(JJF1637_2017_TestData);
        }

        protected override void SetMigrationOtherDatas(ViewModels.SoftWareTaskImportAssistant.SELVENO2000HashTable defaultData)
        {
            // The base call runs first, so anything it sets on migrationDataResult is in place
            // before AsFoundData is copied into calibrationRecord and the default set points are
            // cleared.
            base.SetMigrationOtherDatas(defaultData);
            migrationDataResult.calibrationRecord.AsFoundData = migrationDataResult.AsFoundData;
            //设置检定数据的LabDevice
            (migrationDataResult.calibrationRecord.AsFoundData as JJF1637_2017_TestData).TestItemOfIndicator.SetPointDatas.Clear();

            // Set point i reads a block that starts 44 fields after the one for i-1. For example,
            // the nominal temperature field is 81 for i=0 and 125 for i=1.
            for (int i = 0; i < migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber; i++)
            {
                // If the device list parsed from field 78 has at least SetPointNumber entries, its
                // i-th entry is used. Otherwise the device whose DeviceNo equals field 99+44i is
                // used, and labDevices[2] is used when no device matches.
                LabDevice LabDevice = LabDevicePoint(defaultData[78], migrationDataResult.labDevices).Count >= migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber ? LabDevicePoint(defaultData[78], migrationDataResult.labDevices)[i] : (migrationDataResult.labDevices.Where(t => t.DeviceNo == defaultData[99 + 44 * i]).FirstOrDefault() ?? migrationDataResult.labDevices[2]);
                // Adds each reference device to the profile only once, even when several points
                // share it.
                if (!(((TemperatureCalibrationProfile)migrationDataResult.calibrationRecord.AsFoundData.Profile).ReferenceSensors.Contains(LabDevice)))
                    ((TemperatureCalibrationProfile)migrationDataResult.calibrationRecord.AsFoundData.Profile).ReferenceSensors.Add(LabDevice);

                CheapMetalTCSetPointDataFinalResult TCSetPointDataFinalResult = new CheapMetalTCSetPointDataFinalResult(migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[i] as GeneralTemperatureTaskCalPointInfo, migrationDataResult.calibrationRecord.AsFoundData);
                TCSetPointDataFinalResult.RoundTripSetPointData = new ObservableCollection<TemperatureDUTRoundTripSetPointDataBase>();
                // Only an ascending trip is built, so each round trip holds just AscSetPointData.
                CheapMetalTCRoundTripSetPointData TCRoundTripSetPointData = new CheapMetalTCRoundTripSetPointData(migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[i] as GeneralTemperatureTaskCalPointInfo, migrationDataResult.calibrationRecord.AsFoundData, new List<SetPointDataTripType> { SetPointDataTripType.Asc });
                CheapMetalTCSetPointData TCSetPointData = new CheapMetalTCSetPointData(migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[i] as GeneralTemperatureTaskCalPointInfo, migrationDataResult.calibrationRecord.AsFoundData, SetPointDataTripType.Asc);

                #region 检定数据数据

                // The lists are cleared so that, after the loop, each one holds exactly Cycles
                // entries.
                TCSetPointData.UUTElectricityData.Clear();
                TCSetPointData.RefElectricityData.Clear();
                TCSetPointData.CoolEndRefTemperatureData.Clear();
                TCSetPointData.CoolEndUUTTemperatureData.Clear();

                // An empty field keeps the point the constructor gave. The InnerID comes from
                // setPointDataIDs at the same index i.
                if (defaultData[81 + 44 * i] != "")
                    TCSetPointData.CalibrationPoint = new CalibrationPointInfo(new Temperature(defaultData[81 + 44 * i].ICStringToDouble(), TemperatureUnit.C)) { InnerID = migrationDataResult.setPointDataIDs[i] };
                TCSetPointData.Reference = LabDevice;
                TCSetPointData.ReferenceID = TCSetPointData.Reference.DeviceID;
                // A graduation of S or B (in any case) gives U_UUT. Every other graduation gives
                // U_DUT.
                TCSetPointData.ReferenceType = (LabDevice.TempSensorGraduation.ToUpper() == "S" || LabDevice.TempSensorGraduation.ToUpper() == "B") ? TSetPointReferenceType.U_UUT : TSetPointReferenceType.U_DUT;

                // Nominal UUT value and its companion at fields 82 and 83. Empty fields leave the
                // constructed values unchanged.
                if (defaultData[82 + 44 * i] != "")
                    TCSetPointData.NominalUUTEValue = defaultData[82 + 44 * i].ICStringToDouble();
                if (defaultData[83 + 44 * i] != "")
                    TCSetPointData.NominalUUTDC = defaultData[83 + 44 * i].ICStringToDouble();

                #region 
                // Cycle j reads the UUT reading at 105+j+44i and the reference reading at
                // 85+j+44i. For i=0 and j=2 these are fields 107 and 87. An empty field becomes
                // NaN, so later readings keep their cycle position.
                for (int j = 0; j < migrationDataResult.calibrationRecord.AsFoundData.Profile.Cycles; j++)
                {
                    if (defaultData[105 + j + 44 * i] != "")
                        TCSetPointData.UUTElectricityData.Add(new SetPointDataValue(defaultData[105 + j + 44 * i].ICStringToDouble()));
                    else
                        TCSetPointData.UUTElectricityData.Add(new SetPointDataValue(double.NaN));

                    if (defaultData[85 + j + 44 * i] != "")
                        TCSetPointData.RefElectricityData.Add(new SetPointDataValue(defaultData[85 + j + 44 * i].ICStringToDouble()));
                    else
                        TCSetPointData.RefElectricityData.Add(new SetPointDataValue(double.NaN));

                    // Field 92+44i holds one cold-end temperature. It is repeated for every cycle
                    // into both the reference and UUT lists, or NaN is repeated when the field is
                    // empty.
                    if (defaultData[92+44*i] != "")
                    {
                        TCSetPointData.CoolEndRefTemperatureData.Add(new SetPointDataValue(defaultData[92 + 44 * i].ICStringToDouble()));
                        TCSetPointData.CoolEndUUTTemperatureData.Add(new SetPointDataValue(defaultData[92 + 44 * i].ICStringToDouble()));
                    }
                    else
                    {
                        TCSetPointData.CoolEndRefTemperatureData.Add(new SetPointDataValue(double.NaN));
                        TCSetPointData.CoolEndUUTTemperatureData.Add(new SetPointDataValue(double.NaN));
                    }
                }
                #endregion
                // The same cold-end value is also stored as the single UUT cold-end temperature.
                if (defaultData[92 + 44 * i] != "")
                    TCSetPointData.CoolEndUUTTemperature = defaultData[92 + 44 * i].ICStringToDouble();
                // The nominal reference value comes from field 84+44i.
                if (defaultData[84 + 44 * i] != "")
                    TCSetPointData.NominalRefEValue = defaultData[84 + 44 * i].ICStringToDouble();

                ((TemperatureTestData)migrationDataResult.calibrationRecord.AsFoundData).TemperatureReferences.Add(TCSetPointData.Reference);

                // Links set point, round trip and final result, in that order, before the final
                // result joins the indicator item's SetPointDatas.
                TCRoundTripSetPointData.AscSetPointData = TCSetPointData;
                TCSetPointDataFinalResult.RoundTripSetPointData.Add(TCRoundTripSetPointData);
                (migrationDataResult.calibrationRecord.AsFoundData as JJF1637_2017_TestData).TestItemOfIndicator.SetPointDatas.Add(TCSetPointDataFinalResult);


                #endregion
            }

            //外观检查
            (migrationDataResult.calibrationRecord.AsFoundData as JJF1637_2017_TestData).TestItemOfAppearanceCheck.IsCheck = defaultData[67] == "不检定" ? false : true;
            //外观检查
            (migrationDataResult.calibrationRecord.AsFoundData as JJF1637_2017_TestData).TestItemOfAppearanceCheck.IsPass = defaultData[67] == "不合格" ? false : true;

            //计算
            migrationDataResult.calibrationRecord.AsFoundData.Calculate();
        }
        #endregion

    }
}
