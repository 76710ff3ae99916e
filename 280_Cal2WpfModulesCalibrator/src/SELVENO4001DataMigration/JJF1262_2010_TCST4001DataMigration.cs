/*
 * Converts one record of an index-addressed string table into a JJF1262_2010_TestData as-found
 * record for sheathed thermocouples, laid out differently from the SELVENO4001 variant.
 * SetMigrationOtherDatas runs the base step, then builds one final result per profile set point.
 * Each result holds one round trip with only an ascending SheathedTCSetPointData, and it is
 * appended to the indicator item. Most per-point cells repeat every 40 cells, but calibration
 * temperatures sit in one run of adjacent cells starting at 81. SetInfoMigrationDatas also picks a
 * sub UUT type after the base information step.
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
using Cal2.DomainModel.Calibration.UUTInfo;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
using Selbera.Domain.DataProcessing;

namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    public class JJF1262_2010_TCST4001DataMigration : SELVENO4001DataMigrationBase
    {
        public JJF1262_2010_TCST4001DataMigration()
        {
            // migrationDataResult is created here because both override methods read and write
            // through it right after calling the base.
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
        /// Attaching the result's as-found data to calibrationRecord makes both paths point at one
        /// object. Clearing the indicator list means only points built in this loop remain.
        /// </summary>
        protected override void SetMigrationOtherDatas(SELVENO2000HashTable defaultData)
        {
            base.SetMigrationOtherDatas(defaultData);
            //设定各校准点数据
            this.migrationDataResult.calibrationRecord.AsFoundData = this.migrationDataResult.AsFoundData;

            (this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).TestItemOfIndicator.SetPointDatas.Clear();

            for (int pointCounts = 0; pointCounts < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber; pointCounts++)
            {
                LabDevice refrenceDevice = null;
                // If LabDevicePoint gives fewer devices than set points, the device is found by
                // the number in cell 106 + 40n (146 for n = 1), with labDevices[2] as the
                // fallback. Otherwise device n from LabDevicePoint is used.
                if (this.LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices).Count < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber)
                    refrenceDevice = this.migrationDataResult.labDevices.Where(t=>t.DeviceNo == defaultData[106 + 40 * pointCounts]).FirstOrDefault() ?? this.migrationDataResult.labDevices[2];
                else
                    refrenceDevice = this.LabDevicePoint(defaultData[78], this.migrationDataResult.labDevices)[pointCounts];

                // ReferenceSensors gets each distinct device once.
                if (!((this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).Profile as TemperatureCalibrationProfile).ReferenceSensors.Contains(refrenceDevice))
                    ((this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).Profile as TemperatureCalibrationProfile).ReferenceSensors.Add(refrenceDevice);

                //设定TestItem的数据
                SheathedTCSetPointDataFinalResult suvey = new SheathedTCSetPointDataFinalResult(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts] as GeneralTemperatureTaskCalPointInfo, this.migrationDataResult.calibrationRecord.AsFoundData);
                // Replacing the collection leaves exactly the one round trip added at the end of
                // this pass.
                suvey.RoundTripSetPointData = new System.Collections.ObjectModel.ObservableCollection<TemperatureDUTRoundTripSetPointDataBase>();
                SheathedTCRoundTripSetPointData roundTripSetPoint = new SheathedTCRoundTripSetPointData(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts] as GeneralTemperatureTaskCalPointInfo, 
                    this.migrationDataResult.calibrationRecord.AsFoundData, new List<SetPointDataTripType> { SetPointDataTripType.Asc });

                SheathedTCSetPointData myCurrent = new SheathedTCSetPointData(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts] as GeneralTemperatureTaskCalPointInfo,
                    this.migrationDataResult.calibrationRecord.AsFoundData, SetPointDataTripType.Asc);

                // The lists are emptied so the cycle loop fills each one with exactly Cycles
                // entries.
                myCurrent.UUTElectricityData.Clear();
                myCurrent.RefElectricityData.Clear();
                myCurrent.CoolEndRefTemperatureData.Clear();
                myCurrent.CoolEndUUTTemperatureData.Clear();
                
                // Calibration temperatures use a stride of 1, not 40: point 0 reads cell 81 and
                // point 2 reads cell 83. An empty cell keeps the constructor's point. Otherwise a
                // Celsius point is built carrying ID n from setPointDataIDs.
                if (defaultData[81 + pointCounts] != "")
                    myCurrent.CalibrationPoint = new CalibrationPointInfo(new Temperature(defaultData[81 + pointCounts].ICStringToDouble(), TemperatureUnit.C))
                    {
                        InnerID = this.migrationDataResult.setPointDataIDs[pointCounts]
                    };
                myCurrent.Reference = refrenceDevice;
                myCurrent.ReferenceID = myCurrent.Reference.DeviceID;
                // After ToUpper, graduation S or B maps to Reference and any other graduation maps
                // to UUT.
                myCurrent.ReferenceType = ((refrenceDevice.TempSensorGraduation.ToUpper() == "S") || (refrenceDevice.TempSensorGraduation.ToUpper() == "B")) ? TSetPointReferenceType.Reference : TSetPointReferenceType.UUT;

                // Nominal values come from cells 101, 102 and 103 + 40n. An empty cell leaves the
                // existing value unchanged.
                if (defaultData[101 + 40 * pointCounts] != "")
                    myCurrent.NominalUUTEValue = defaultData[101 + 40 * pointCounts].ICStringToDouble();

                if (defaultData[102 + 40 * pointCounts] != "")
                    myCurrent.NominalUUTDC = defaultData[102 + 40 * pointCounts].ICStringToDouble();

                // For cycle x, the UUT reading is at 120 + x + 40n and the reference reading at
                // 109 + x + 40n. For n = 1 and x = 0 these are cells 160 and 149. Empty cells
                // store NaN so that list positions match cycles.
                for (int x = 0; x < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Cycles; x++)
                {
                    if (defaultData[120 + x + 40 * pointCounts] != "")
                        myCurrent.UUTElectricityData.Add(new SetPointDataValue(defaultData[120 + x + 40 * pointCounts].ICStringToDouble()));
                    else
                        myCurrent.UUTElectricityData.Add(new SetPointDataValue(Double.NaN));    //默认值为NaN

                    if (defaultData[109 + x + 40 * pointCounts] != "")
                        myCurrent.RefElectricityData.Add(new SetPointDataValue(defaultData[109 + x + 40 * pointCounts].ICStringToDouble()));
                    else
                        myCurrent.RefElectricityData.Add(new SetPointDataValue(Double.NaN));

                    // The single cold-end cell 116 + 40n is added to both cold-end lists on each
                    // cycle, giving Cycles copies of one value, or NaN when the cell is empty.
                    if (defaultData[116 + 40 * pointCounts] != "")
                    {
                        myCurrent.CoolEndRefTemperatureData.Add(new SetPointDataValue(defaultData[116 + 40 * pointCounts].ICStringToDouble()));
                        myCurrent.CoolEndUUTTemperatureData.Add(new SetPointDataValue(defaultData[116 + 40 * pointCounts].ICStringToDouble()));
                    }
                    else
                    {
                        myCurrent.CoolEndRefTemperatureData.Add(new SetPointDataValue(Double.NaN));
                        myCurrent.CoolEndUUTTemperatureData.Add(new SetPointDataValue(Double.NaN));
                    }
                }

                if (defaultData[116 + 40 * pointCounts] != "")
                    myCurrent.CoolEndUUTTemperature = defaultData[116 + 40 * pointCounts].ICStringToDouble();

                if (defaultData[103 + 40 * pointCounts] != "")
                    myCurrent.NominalRefEValue = defaultData[103 + 40 * pointCounts].ICStringToDouble();

                // Corrected_t is filled from cell 129 + 40n only when that cell has text.
                if (defaultData[129 + 40 * pointCounts] != "")
                    myCurrent.Corrected_t = defaultData[129 + 40 * pointCounts].ICStringToDouble();

                (this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).TemperatureReferences.Add(myCurrent.Reference);
                // TemperatureReferences gets the device once per point, so repeats are possible.
                // The set point is then nested into the round trip and the final result.
                roundTripSetPoint.AscSetPointData = myCurrent;
                suvey.RoundTripSetPointData.Add(roundTripSetPoint);

                (this.migrationDataResult.calibrationRecord.AsFoundData as JJF1262_2010_TestData).TestItemOfIndicator.SetPointDatas.Add(suvey);
            }

            // Calculate runs last, once every set point is in place.
            this.migrationDataResult.calibrationRecord.AsFoundData.Calculate();
        }

        /// <summary>
        /// The base information is migrated first. SubUUTType is then the first sub type whose
        /// DefaultName contains "T", or null if none does.
        /// </summary>
        protected override void SetInfoMigrationDatas(SELVENO2000HashTable defaultData)
        {
            base.SetInfoMigrationDatas(defaultData);

            this.migrationDataResult.UUTInfo.SubUUTType = this.migrationDataResult.UUTInfo.UUTType.SubUUTTypeList.Where(t => t.DefaultName.Contains("T")).FirstOrDefault();
        }
    }
}
