/*
 * Turns one flat SELVENO2000HashTable record into JJG351_1996_TestData. After the base step,
 * SetMigrationOtherDatas builds a final-result, round-trip and ascending set-point chain for each
 * profile set point from a 44-field block. It then sets the appearance check and recalculates. The
 * result object created in the constructor is the state every step reads and writes, and the casts
 * assume AsFoundData is the type GetTypeTestData names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant;
using Cal2.Util;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class JJG351_1996_SELVENO4001DataMigration : SELVENO4001DataMigrationBase
    {
        public JJG351_1996_SELVENO4001DataMigration() : base()
        {
            // The JJF1637_2017 result holder starts UUTInfo as a CheapMetalTCInfo.
            this.migrationDataResult = new JJF1637_2017_MigrationDataResult(); ;
        }

        protected override void Initialize()
        {
            base.Initialize();


        }

        public override Type GetTypeTestData()
        {
            return typeof(JJG351_1996_TestData);
        }



        protected override void SetMigrationOtherDatas(SELVENO2000HashTable defaultData)
        {
            // This must run first, because the code below reads AsFoundData, its Profile,
            // labDevices and setPointDataIDs from migrationDataResult.
            base.SetMigrationOtherDatas(defaultData);

            // Routes everything below into the record's test data. The following as-casts give
            // null, and the member access throws, unless it is a JJG351_1996_TestData. Clearing
            // the indicator rows keeps only the points built here.
            this.migrationDataResult.calibrationRecord.AsFoundData = this.migrationDataResult.AsFoundData;


            (this.migrationDataResult.calibrationRecord.AsFoundData as JJG351_1996_TestData)
                .TestItemOfIndicator.SetPointDatas.Clear();


            //设定点
            for (int pointCounts = 0; pointCounts < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber; pointCounts++)
            {
                // Each point reads a 44-field block at offset 44 × index. For point 1, the
                // set-point temperature is field 125 and the device number is field 143; reference
                // readings start at 129 and UUT readings at 149.
                Cal2.DomainModel.TestConfiguration.LabDevice tempLabdevice;
                // When LabDevicePoint returns fewer entries than there are set points, the device
                // is matched by the number in field 99 of the block, falling back to
                // labDevices[2]. Otherwise the entry at this point's index is taken.
                if (this.LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices).Count < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber)
                    tempLabdevice = this.migrationDataResult.labDevices.Where(t => t.DeviceNo == defaultData[99 + 44 * pointCounts]).FirstOrDefault() ?? this.migrationDataResult.labDevices[2];
                else
                    tempLabdevice = this.LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices)[pointCounts];



                // Keeps each device once in the profile, even when several points share it.
                if (!(this.migrationDataResult.calibrationRecord.AsFoundData.Profile as TemperatureCalibrationProfile)
                    .ReferenceSensors.Contains(tempLabdevice))
                    (this.migrationDataResult.calibrationRecord.AsFoundData.Profile as TemperatureCalibrationProfile)
                        .ReferenceSensors.Add(tempLabdevice);


                var pointFianlResult = new CheapMetalTCSetPointDataFinalResult(
                    (this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts]
                        as Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo),
                        this.migrationDataResult.calibrationRecord.AsFoundData);
                // A fresh collection leaves the final result holding only the round trip added
                // below.
                pointFianlResult.RoundTripSetPointData = new System.Collections.ObjectModel.ObservableCollection<TemperatureDUTRoundTripSetPointDataBase>();

                var pointRoundTripData = new CheapMetalTCRoundTripSetPointData(
                    (this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts]
                        as Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo),
                        this.migrationDataResult.calibrationRecord.AsFoundData,
                        new List<SetPointDataTripType> { SetPointDataTripType.Asc });

                var pointAscData = new CheapMetalTCSetPointData(
                     (this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts]
                        as Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo),
                        this.migrationDataResult.calibrationRecord.AsFoundData, SetPointDataTripType.Asc);
                // Emptying these lists makes each one end with exactly Profile.Cycles entries.
                pointAscData.UUTElectricityData.Clear();
                pointAscData.RefElectricityData.Clear();
                pointAscData.CoolEndRefTemperatureData.Clear();
                pointAscData.CoolEndUUTTemperatureData.Clear();

                // Replaces the calibration point only when a temperature is present;
                // setPointDataIDs must hold an entry for each set point.
                if (defaultData[81 + 44 * pointCounts] != "")
                    pointAscData.CalibrationPoint = new CalibrationPointInfo(new Temperature(DataConverter.ICStringToDouble(defaultData[81 + 44 * pointCounts]), TemperatureUnit.C))
                        { InnerID = migrationDataResult.setPointDataIDs[pointCounts] };
                pointAscData.Reference = tempLabdevice;
                pointAscData.ReferenceID = pointAscData.Reference.DeviceID;
                // Graduation "S" or "B", in either case, gives StandardTC, and any other value
                // gives StandardPT. A null graduation makes ToUpper throw.
                pointAscData.ReferenceType = (tempLabdevice.TempSensorGraduation.ToUpper() == "S" || tempLabdevice.TempSensorGraduation.ToUpper() == "B")
                    ? TSetPointReferenceType.StandardTC
                    : TSetPointReferenceType.StandardPT;


                if (defaultData[82 + 44 * pointCounts] != "")
                    pointAscData.NominalUUTEValue = DataConverter.ICStringToDouble(defaultData[82 + 44 * pointCounts]);
                if (defaultData[83 + 44 * pointCounts] != "")
                    pointAscData.NominalUUTDC = DataConverter.ICStringToDouble(defaultData[83 + 44 * pointCounts]);



                // With Cycles = 3 at point 0, UUT readings come from fields 105–107 and reference
                // readings from 85–87. Empty fields become NaN so that list positions stay aligned
                // with the cycle index.
                for (int x = 0; x < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Cycles; x++)
                {
                    if (defaultData[105 + x + 44 * pointCounts] != "")
                        pointAscData.UUTElectricityData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[105 + x + 44 * pointCounts])));
                    else
                        pointAscData.UUTElectricityData.Add(new SetPointDataValue(Double.NaN));


                    if (defaultData[85+ x + 44 * pointCounts] != "")
                        pointAscData.RefElectricityData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[85 + x + 44 * pointCounts])));
                    else
                        pointAscData.RefElectricityData.Add(new SetPointDataValue(Double.NaN));

                    // The one cold-end value in field 92 of the block is added to both cold-end
                    // lists on every cycle.
                    if (defaultData[92 + 44 * pointCounts] != "")
                    {
                        pointAscData.CoolEndRefTemperatureData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[92 + 44 * pointCounts])));
                        pointAscData.CoolEndUUTTemperatureData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[92 + 44 * pointCounts])));
                    }
                    else
                    {
                        pointAscData.CoolEndRefTemperatureData.Add(new SetPointDataValue(Double.NaN));
                        pointAscData.CoolEndUUTTemperatureData.Add(new SetPointDataValue(Double.NaN));
                    }
                }


                // Empty fields leave the scalar cold-end and nominal reference values untouched.
                if (defaultData[92 + 44 * pointCounts] != "")
                    pointAscData.CoolEndUUTTemperature = DataConverter.ICStringToDouble(defaultData[92 + 44 * pointCounts]);
                if (defaultData[84 + 44 * pointCounts] != "")
                    pointAscData.NominalRefEValue = DataConverter.ICStringToDouble(defaultData[84 + 44 * pointCounts]);

                (migrationDataResult.calibrationRecord.AsFoundData as JJG351_1996_TestData)
                            .TemperatureReferences.Add(pointAscData.Reference);

                // TemperatureReferences is added to above without a duplicate check, so it gets
                // one entry per point. The chain is then linked and attached to the indicator test
                // item.
                pointRoundTripData.AscSetPointData = pointAscData;
                pointFianlResult.RoundTripSetPointData.Add(pointRoundTripData);

                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG351_1996_TestData)
                    .TestItemOfIndicator.SetPointDatas.Add(pointFianlResult);
            }


            //外观检查
            (this.migrationDataResult.calibrationRecord.AsFoundData as JJG351_1996_TestData).TestItemOfAppearanceCheck.IsCheck = (defaultData[67] == "不检定" ? false : true);
            (this.migrationDataResult.calibrationRecord.AsFoundData as JJG351_1996_TestData).TestItemOfAppearanceCheck.IsPass = (defaultData[67] == "不合格" ? false : true);

            // Field 67 above turns IsCheck off only for "不检定" and IsPass off only for "不合格", so an
            // empty field counts as checked and passed. Calculate runs last so that derived
            // results see all imported data.
            this.migrationDataResult.calibrationRecord.AsFoundData.Calculate();
        }
    }
}
