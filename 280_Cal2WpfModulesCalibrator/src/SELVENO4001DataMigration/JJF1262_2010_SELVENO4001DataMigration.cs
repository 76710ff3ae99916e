/*
 * Converts one record of an index-addressed string table into a JJF1262_2010_TestData as-found
 * record of sheathed thermocouple set points. After the base step, SetMigrationOtherDatas visits
 * each set point of the profile in order. For each one it picks a reference device, fills one
 * ascending-trip SheathedTCSetPointData, wraps it in a round-trip holder and a final-result
 * object, and appends that to the indicator test item. Cells for set point n lie in blocks 44
 * apart, so each field is read at base + 44*n. Insulation resistance then comes from one fixed
 * cell, and Calculate runs last on the finished record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant;
using Selbera.Comm.Common;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.MetrologyBase.Temperatures;
using Selbera.Domain.Thermology;
using Cal2.DomainModel.TestConfiguration;
using Cal2.Util;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.TestData;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using Selbera.Domain.DataProcessing;

namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class JJF1262_2010_SELVENO4001DataMigration : SELVENO4001DataMigrationBase
    {
        public JJF1262_2010_SELVENO4001DataMigration()
        {
            // migrationDataResult must exist before SetMigrationOtherDatas runs, because that
            // method reads and writes through it on nearly every line.
            this.migrationDataResult = new JJF1637_2017_MigrationDataResult();
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        public override Type GetTypeTestData()
        {
            return typeof(JJF1262_2010_TestData);
        }

        /// <summary>
        /// The base step runs first. The result's as-found data is then attached to
        /// calibrationRecord, so every later access through calibrationRecord.AsFoundData reaches
        /// that same object. The indicator's set-point list is emptied so that only the points
        /// built below remain in it.
        /// </summary>
        protected override void SetMigrationOtherDatas(SELVENO2000HashTable defaultData)
        {
            base.SetMigrationOtherDatas(defaultData);
            //设定各校准点数据
            this.migrationDataResult.calibrationRecord.AsFoundData = this.migrationDataResult.AsFoundData;

            (this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).TestItemOfIndicator.SetPointDatas.Clear();

            // Profile.Points is indexed by the same counter, so the profile needs at least
            // SetPointNumber points.
            for (int pointCounts = 0; pointCounts < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber; pointCounts++)
            {
                LabDevice refrenceDevice = null;
                // If LabDevicePoint returns fewer devices than there are set points, the device is
                // matched by the number in the point's own cell (99 + 44*n, e.g. 143 for n = 1),
                // with labDevices[2] used when nothing matches. Otherwise the n-th device from
                // LabDevicePoint is taken.
                if (this.LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices).Count < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber)
                    refrenceDevice = this.migrationDataResult.labDevices.Where(t=>t.DeviceNo == defaultData[99 + 44 * pointCounts]).FirstOrDefault() ?? this.migrationDataResult.labDevices[2];
                else
                    refrenceDevice = this.LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices)[pointCounts];

                // A device shared by several points is added to ReferenceSensors only once.
                if (!((this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).Profile as TemperatureCalibrationProfile).ReferenceSensors.Contains(refrenceDevice))
                    ((this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).Profile as TemperatureCalibrationProfile).ReferenceSensors.Add(refrenceDevice);

                //设定TestItem的数据
                SheathedTCSetPointDataFinalResult suvey = new SheathedTCSetPointDataFinalResult(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts] as GeneralTemperatureTaskCalPointInfo, this.migrationDataResult.calibrationRecord.AsFoundData);
                // This replaces the collection set by the constructor, so the final result holds
                // only the single round trip added further down.
                suvey.RoundTripSetPointData = new System.Collections.ObjectModel.ObservableCollection<TemperatureDUTRoundTripSetPointDataBase>();
                // Only the ascending trip is listed, which matches the one SheathedTCSetPointData
                // later assigned to AscSetPointData.
                SheathedTCRoundTripSetPointData roundTripSetPoint = new SheathedTCRoundTripSetPointData(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts] as GeneralTemperatureTaskCalPointInfo, 
                    this.migrationDataResult.calibrationRecord.AsFoundData, new List<SetPointDataTripType> { SetPointDataTripType.Asc });

                SheathedTCSetPointData myCurrent = new SheathedTCSetPointData(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts] as GeneralTemperatureTaskCalPointInfo,
                    this.migrationDataResult.calibrationRecord.AsFoundData, SetPointDataTripType.Asc);

                // Any entries the constructor put in these four lists are removed, so after the
                // cycle loop each list holds exactly Cycles values.
                myCurrent.UUTElectricityData.Clear();
                myCurrent.RefElectricityData.Clear();
                myCurrent.CoolEndRefTemperatureData.Clear();
                myCurrent.CoolEndUUTTemperatureData.Clear();
                
                // If the cell is empty, the constructor's CalibrationPoint is kept. Otherwise a
                // Celsius point is built and given the ID at position n of setPointDataIDs.
                if (defaultData[81 + 44 * pointCounts] != "")
                    myCurrent.CalibrationPoint = new CalibrationPointInfo(new Temperature(defaultData[81 + 44 * pointCounts].ICStringToDouble(), TemperatureUnit.C))
                    {
                        InnerID = this.migrationDataResult.setPointDataIDs[pointCounts]
                    };
                myCurrent.Reference = refrenceDevice;
                myCurrent.ReferenceID = myCurrent.Reference.DeviceID;
                // ToUpper makes the check case-insensitive. Graduation S or B gives Reference, and
                // any other graduation gives UUT.
                myCurrent.ReferenceType = ((refrenceDevice.TempSensorGraduation.ToUpper() == "S") || (refrenceDevice.TempSensorGraduation.ToUpper() == "B")) ? TSetPointReferenceType.Reference : TSetPointReferenceType.UUT;

                // Each optional scalar below is set only when its cell has text. An empty cell
                // leaves the constructor's value in place.
                if (defaultData[82 + 44 * pointCounts] != "")
                    myCurrent.NominalUUTEValue = defaultData[82 + 44 * pointCounts].ICStringToDouble();

                if (defaultData[83 + 44 * pointCounts] != "")
                    myCurrent.NominalUUTDC = defaultData[83 + 44 * pointCounts].ICStringToDouble();
                
                // For each cycle x, the UUT reading comes from 105 + x + 44n and the reference
                // reading from 85 + x + 44n. With n = 0 and 3 cycles, that is cells 105–107 and
                // 85–87. An empty cell becomes NaN, so list positions still line up with cycle
                // numbers.
                for (int x = 0; x < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Cycles; x++)
                {
                    if (defaultData[105 + x + 44 * pointCounts] != "")
                        myCurrent.UUTElectricityData.Add(new SetPointDataValue(defaultData[105 + x + 44 * pointCounts].ICStringToDouble()));
                    else
                        myCurrent.UUTElectricityData.Add(new SetPointDataValue(Double.NaN));

                    if (defaultData[85 + x + 44 * pointCounts] != "")
                        myCurrent.RefElectricityData.Add(new SetPointDataValue(defaultData[85 + x + 44 * pointCounts].ICStringToDouble()));
                    else
                        myCurrent.RefElectricityData.Add(new SetPointDataValue(Double.NaN));

                    // Cell 92 + 44n holds one cold-end value. It is added to both cold-end lists
                    // on every cycle, so both end with Cycles identical entries, or Cycles NaNs
                    // when the cell is empty.
                    if (defaultData[92 + 44 * pointCounts] != "")
                    {
                        myCurrent.CoolEndRefTemperatureData.Add(new SetPointDataValue(defaultData[92 + 44 * pointCounts].ICStringToDouble()));
                        myCurrent.CoolEndUUTTemperatureData.Add(new SetPointDataValue(defaultData[92 + 44 * pointCounts].ICStringToDouble()));
                    }
                    else
                    {
                        myCurrent.CoolEndRefTemperatureData.Add(new SetPointDataValue(Double.NaN));
                        myCurrent.CoolEndUUTTemperatureData.Add(new SetPointDataValue(Double.NaN));
                    }
                }

                // The same cold-end cell also sets the single CoolEndUUTTemperature value.
                if (defaultData[92 + 44 * pointCounts] != "")
                    myCurrent.CoolEndUUTTemperature = defaultData[92 + 44 * pointCounts].ICStringToDouble();

                if (defaultData[84 + 44 * pointCounts] != "")
                    myCurrent.NominalRefEValue = defaultData[84 + 44 * pointCounts].ICStringToDouble();

                (this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).TemperatureReferences.Add(myCurrent.Reference);
                // Nesting runs set point, then round trip, then final result, then the indicator
                // list, with one final result per set point in profile order.
                // TemperatureReferences gets the device once per point, so repeats are possible
                // there, unlike in ReferenceSensors.
                roundTripSetPoint.AscSetPointData = myCurrent;
                suvey.RoundTripSetPointData.Add(roundTripSetPoint);

                (this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).TestItemOfIndicator.SetPointDatas.Add(suvey);
            }

            // The insulation-resistance item is checked only when cell 353 has text, and its value
            // is parsed from that same cell.
            if (defaultData[353] == "")
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).TestItemOfInsulationResistance.IsCheck = false;
            else
            {
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).TestItemOfInsulationResistance.IsCheck = true;
                (this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).TestItemOfInsulationResistance.Value = defaultData[353].ICStringToDouble();
            }

            // Calculate runs only after every point and the insulation item are filled in, so
            // derived results see the complete data.
            this.migrationDataResult.calibrationRecord.AsFoundData.Calculate();
        }
    }
}
