/*
 * Turns one flat SELVENO2000HashTable record into JJG368_2000_TestData. SetMigrationOtherDatas
 * runs the base step, builds a final-result, round-trip and ascending TTC set-point chain for each
 * profile set point from a 40-field block, and then recalculates. SetInfoMigrationDatas picks the
 * sub UUT type once the base has filled UUTInfo. Both share the result object created in the
 * constructor, and the casts assume AsFoundData is the type GetTypeTestData names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Util;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.Calibration.TestItem;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;

namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class JJG368_2000_SELVENO4001DataMigration : SELVENO4001DataMigrationBase
    {
        public JJG368_2000_SELVENO4001DataMigration()
            : base()
        {
            // UUTInfo starts as the CheapMetalTCInfo set by the JJF1637_2017 holder;
            // SetInfoMigrationDatas later reads its UUTType.
            this.migrationDataResult = new JJF1637_2017_MigrationDataResult(); ;
        }

        protected override void Initialize()
        {
            base.Initialize();

        }

        public override Type GetTypeTestData()
        {
            return typeof(JJG368_2000_TestData);
        }



        protected override void SetMigrationOtherDatas(SELVENO2000HashTable defaultData)
        {

            // This must run first, because everything below reads AsFoundData, Profile, labDevices
            // and setPointDataIDs from migrationDataResult.
            base.SetMigrationOtherDatas(defaultData);

            // Routes all writes into the record's test data. The as-casts below give null, and the
            // member access throws, unless it is a JJG368_2000_TestData. The indicator rows are
            // then cleared so that only the points built here remain.
            this.migrationDataResult.calibrationRecord.AsFoundData = this.migrationDataResult.AsFoundData;


            (this.migrationDataResult.calibrationRecord.AsFoundData as JJG368_2000_TestData)
                .TestItemOfIndicator.SetPointDatas.Clear();


            // Each point reads a 40-field block at offset 40 × index. For point 1, the device
            // number is field 146, reference readings start at 149, the cold end is 156, UUT
            // readings start at 160 and Corrected_t is 169.
            for (int pointCounts = 0; pointCounts < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber; pointCounts++)
            {
                Cal2.DomainModel.TestConfiguration.LabDevice tempLabdevice;
                // When LabDevicePoint returns fewer entries than there are set points, the device
                // is matched by the number in field 106 of the block, falling back to
                // labDevices[2]. Otherwise the entry at this point's index is used.
                if (this.LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices).Count < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber)
                    tempLabdevice = this.migrationDataResult.labDevices.Where(t => t.DeviceNo == defaultData[106 + 40 * pointCounts]).FirstOrDefault() ?? this.migrationDataResult.labDevices[2];
                else
                    tempLabdevice = this.LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices)[pointCounts];


                // Adds each device to the profile once, even if several points share it.
                if (!(this.migrationDataResult.calibrationRecord.AsFoundData.Profile as TemperatureCalibrationProfile)
                    .ReferenceSensors.Contains(tempLabdevice))
                    (this.migrationDataResult.calibrationRecord.AsFoundData.Profile as TemperatureCalibrationProfile)
                        .ReferenceSensors.Add(tempLabdevice);




                // The TTC final result, round trip and ascending data are all bound to this
                // point's profile entry and to the same test data.
                var pointFianlResult = new TTCSetPointDataFinalResult(
                    (this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts]
                        as Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo),
                        this.migrationDataResult.calibrationRecord.AsFoundData);
                pointFianlResult.RoundTripSetPointData = new System.Collections.ObjectModel.ObservableCollection<TemperatureDUTRoundTripSetPointDataBase>();

                // Only the ascending trip is listed, so no descending data is built here.
                var pointRoundTripData = new TTCRoundTripSetPointData(
                    (this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts]
                        as Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo),
                        this.migrationDataResult.calibrationRecord.AsFoundData,
                        new List<SetPointDataTripType> { SetPointDataTripType.Asc });

                var pointAscData = new TTCSetPointData(
                     (this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts]
                        as Cal2.DomainModel.Calibration.CalibrationPoint.GeneralTemperatureTaskCalPointInfo),
                        this.migrationDataResult.calibrationRecord.AsFoundData, SetPointDataTripType.Asc);

                // Emptying these lists first makes each one end with exactly Profile.Cycles
                // entries.
                pointAscData.UUTElectricityData.Clear();
                pointAscData.RefElectricityData.Clear();
                pointAscData.CoolEndRefTemperatureData.Clear();
                pointAscData.CoolEndUUTTemperatureData.Clear();


                // The set-point temperature sits outside the block, at field 81 plus the point
                // index, so point 2 reads field 83. It replaces the calibration point only when
                // present.
                if (defaultData[81 + pointCounts] != "")
                    pointAscData.CalibrationPoint = new CalibrationPointInfo(new Temperature(DataConverter.ICStringToDouble(defaultData[81 + pointCounts]), TemperatureUnit.C))
                        { InnerID = migrationDataResult.setPointDataIDs[pointCounts] };
                pointAscData.Reference = tempLabdevice;
                pointAscData.ReferenceID = pointAscData.Reference.DeviceID;
                // Graduation "S" or "B", in either case, gives StandardTC, and any other value
                // gives StandardPT. A null graduation makes ToUpper throw.
                pointAscData.ReferenceType = (tempLabdevice.TempSensorGraduation.ToUpper() == "S" || tempLabdevice.TempSensorGraduation.ToUpper() == "B")
                    ? TSetPointReferenceType.StandardTC
                    : TSetPointReferenceType.StandardPT;


                // Empty fields leave the nominal UUT values as they were.
                if (defaultData[101 + 40 * pointCounts] != "")
                    pointAscData.NominalUUTEValue = DataConverter.ICStringToDouble(defaultData[101 + 40 * pointCounts]);
                if (defaultData[102 + 40 * pointCounts] != "")
                    pointAscData.NominalUUTDC = DataConverter.ICStringToDouble(defaultData[102 + 40 * pointCounts]);



                // With Cycles = 3 at point 0, UUT readings come from fields 120–122 and reference
                // readings from 109–111. An empty field adds NaN so that positions match the cycle
                // index.
                for (int x = 0; x < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Cycles; x++)
                {

                    if (defaultData[120 + x + 40 * pointCounts] != "")
                        pointAscData.UUTElectricityData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[120 + x + 40 * pointCounts])));
                    else
                        pointAscData.UUTElectricityData.Add(new SetPointDataValue(Double.NaN));


                    if (defaultData[109 + x + 40 * pointCounts] != "")
                        pointAscData.RefElectricityData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[109 + x + 40 * pointCounts])));
                    else
                        pointAscData.RefElectricityData.Add(new SetPointDataValue(Double.NaN));

                    // The single cold-end value in field 116 of the block is added to both
                    // cold-end lists on every cycle.
                    if (defaultData[116 + 40 * pointCounts] != "")
                    {
                        pointAscData.CoolEndRefTemperatureData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[116 + 40 * pointCounts])));
                        pointAscData.CoolEndUUTTemperatureData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[116 + 40 * pointCounts])));
                    }
                    else
                    {
                        pointAscData.CoolEndRefTemperatureData.Add(new SetPointDataValue(Double.NaN));
                        pointAscData.CoolEndUUTTemperatureData.Add(new SetPointDataValue(Double.NaN));
                    }

                }


                if (defaultData[116 + 40 * pointCounts] != "")
                    pointAscData.CoolEndUUTTemperature = DataConverter.ICStringToDouble(defaultData[116 + 40 * pointCounts]);
                if (defaultData[103 + 40 * pointCounts] != "")
                    pointAscData.NominalRefEValue = DataConverter.ICStringToDouble(defaultData[103 + 40 * pointCounts]);
                // Corrected_t comes from field 129 of the block and stays unchanged when that
                // field is empty.
                if (defaultData[129 + 40 * pointCounts] != "")
                    pointAscData.Corrected_t = DataConverter.ICStringToDouble(defaultData[129 + 40 * pointCounts]);

                (migrationDataResult.calibrationRecord.AsFoundData as JJG368_2000_TestData)
                            .TemperatureReferences.Add(pointAscData.Reference);

                // TemperatureReferences gets one entry per point, with no duplicate check. The
                // chain is then linked and added to the indicator test item.
                pointRoundTripData.AscSetPointData = pointAscData;
                pointFianlResult.RoundTripSetPointData.Add(pointRoundTripData);

                (this.migrationDataResult.calibrationRecord.AsFoundData as JJG368_2000_TestData)
                    .TestItemOfIndicator.SetPointDatas.Add(pointFianlResult);
            }

            // Runs after every point is attached, so derived results cover all imported readings.
            this.migrationDataResult.calibrationRecord.AsFoundData.Calculate();

        }

        protected override void SetInfoMigrationDatas(SELVENO2000HashTable defaultData)
        {
            base.SetInfoMigrationDatas(defaultData);
            // Picks the first sub type whose DefaultName contains an upper-case "T" (an ordinal
            // match). With no match, SubUUTType becomes null.
            migrationDataResult.UUTInfo.SubUUTType = migrationDataResult.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.DefaultName.Contains("T")).FirstOrDefault();
        }
    }
}
