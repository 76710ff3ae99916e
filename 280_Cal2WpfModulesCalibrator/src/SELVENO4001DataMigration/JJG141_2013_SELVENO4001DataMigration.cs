/*
 * Migrates one row of legacy source data, held as a SELVENO2000HashTable indexed by column number,
 * into a JJG141_2013_TestData as-found record. The constructor creates the result object that
 * SetMigrationOtherDatas fills. That override first lets the base class prepare the record, then
 * links the record's AsFoundData and rebuilds the indicator set-point list. It reads one 44-column
 * block per set point, starting at column 81, and registers each point's reference device. Fixed
 * columns supply the appearance check and the electrode diameter, and Calculate runs last, once
 * everything has been filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant;
using Selbera.Domain.Thermology;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;
namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    /// <summary>
    /// SELVENO2000 JJG141.2013_TextData数据迁移类
    /// </summary>
    public class JJG141_2013_SELVENO4001DataMigration : SELVENO4001DataMigrationBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public JJG141_2013_SELVENO4001DataMigration()
        {
            // SetMigrationOtherDatas reads and writes through migrationDataResult throughout, so
            // it must be assigned before that method runs.
            this.migrationDataResult = new JJG141_2013_MigrationDataResult();
        }

        /// <summary>
        /// ICData.dbf初始化函数，在构造函数之后执行，其执行早于获取聚合标准器数据
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// 获取数据迁移的目标检定数据类型
        /// </summary>
        /// <returns>数据迁移的目标检定数据类型</returns>
        public override Type GetTypeTestData()
        {
            // Names the same type that SetMigrationOtherDatas casts AsFoundData to when it fills
            // the indicator, appearance and electrode-diameter items.
            return typeof(JJG141_2013_TestData);
        }

        /// <summary>
        /// 设置迁移的其他数据，主要对检定数据标准器，点信息，设定点数据进行迁移
        /// </summary>
        /// <param name="defaultData">源数据</param>
        protected override void SetMigrationOtherDatas(SELVENO2000HashTable defaultData)
        {
            //检定数据迁移之前的基本信息设置，包括目标检定数据的初始化
            base.SetMigrationOtherDatas(defaultData);

            // Linking the record to AsFoundData makes later writes through calibrationRecord reach
            // the same object. Clearing SetPointDatas drops any points already present, so the
            // loop below builds the list only from the source columns, one entry per set point.
            this.migrationDataResult.calibrationRecord.AsFoundData = this.migrationDataResult.AsFoundData;
            ((JJG141_2013_TestData)this.migrationDataResult.calibrationRecord.AsFoundData).TestItemOfIndicator.SetPointDatas.Clear();

            //固定值
            int columnNow = 78;

            //设置设定点数据
            //建模合成刻线热电偶中参考端电极直径的校准数据
            ((JJG141_2013_TestData)this.migrationDataResult.calibrationRecord.AsFoundData).TestItemOfElectrodeDiameter.Value = ((NobleMetalTCInfo)this.migrationDataResult.UUTInfo).TCDiameter;
            // The electrode diameter already holds the UUT TCDiameter here, and column 23 may
            // replace it after the loop. Each iteration reads a block shifted by 44 columns: set
            // point at 81, nominal values at 82 to 84, reference readings from 85, cold-end
            // temperature at 92, device number at 99 and UUT readings from 105. For pointCounts 2
            // the set point comes from column 81 + 88 = 169.
            for (int pointCounts = 0; pointCounts < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber; pointCounts++)
            {
                LabDevice tempLabDevice;
                // LabDevicePoint is given the value in column 78. If the list it returns is
                // shorter than the number of set points, the device is found by matching DeviceNo
                // against column 99 of this point's block. Otherwise the list's entry at this
                // point's index is used directly.
                if (this.LabDevicePoint(defaultData[columnNow], this.migrationDataResult.labDevices).Count < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber)
                {
                    tempLabDevice = this.migrationDataResult.labDevices.Where(t => t.DeviceNo == defaultData[99 + 44 * pointCounts]).FirstOrDefault();

                    if (tempLabDevice == null)
                    {
                        // When no device number matches, the third lab device is used, which
                        // requires labDevices to hold at least three entries or the index throws.
                        tempLabDevice = this.migrationDataResult.labDevices[2];
                    }
                }
                else
                {
                    tempLabDevice = this.LabDevicePoint(defaultData[columnNow], this.migrationDataResult.labDevices)[pointCounts];
                }

                // The Contains check keeps ReferenceSensors free of duplicates when several points
                // share one device.
                if (!((TemperatureCalibrationProfile)((JJG141_2013_TestData)this.migrationDataResult.calibrationRecord.AsFoundData).Profile).ReferenceSensors.Contains(tempLabDevice))
                {
                    ((TemperatureCalibrationProfile)((JJG141_2013_TestData)this.migrationDataResult.calibrationRecord.AsFoundData).Profile).ReferenceSensors.Add(tempLabDevice);
                }

                // Each point nests three objects: the final result holds a round-trip list, and
                // the round-trip object holds set-point data for the ascending trip only. They are
                // linked together after the readings are filled in.
                NobleMetalTCSetPointDataFinalResult tempData = new NobleMetalTCSetPointDataFinalResult(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts] as GeneralTemperatureTaskCalPointInfo, this.migrationDataResult.calibrationRecord.AsFoundData);
                tempData.RoundTripSetPointData = new System.Collections.ObjectModel.ObservableCollection<TemperatureDUTRoundTripSetPointDataBase>();
                NobleMetalTCRoundTripSetPointData tempData1 = new NobleMetalTCRoundTripSetPointData(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts] as GeneralTemperatureTaskCalPointInfo, this.migrationDataResult.calibrationRecord.AsFoundData, new List<SetPointDataTripType>() { SetPointDataTripType.Asc });
                NobleMetalTCSetPointData temp = new NobleMetalTCSetPointData(this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[pointCounts] as GeneralTemperatureTaskCalPointInfo, this.migrationDataResult.calibrationRecord.AsFoundData, SetPointDataTripType.Asc);

                // All four series are cleared so that after the cycle loop each holds exactly one
                // value per cycle.
                temp.UUTElectricityData.Clear();
                temp.RefElectricityData.Clear();
                temp.CoolEndRefTemperatureData.Clear();
                temp.CoolEndUUTTemperatureData.Clear();

                //设定点
                if (defaultData[81 + 44 * pointCounts] != "") temp.CalibrationPoint = new CalibrationPointInfo(new Temperature(DataConverter.ICStringToDouble(defaultData[81 + 44 * pointCounts]), TemperatureUnit.C)) { InnerID = this.migrationDataResult.setPointDataIDs[pointCounts] };

                //2013版检定规程
                temp.Reference = tempLabDevice;
                temp.ReferenceID = temp.Reference.DeviceID;
                // The graduation is compared after ToUpper, so "s" or "b" also gives 标准温度计. Any
                // other graduation gives 标准热电偶模拟微伏信号.
                temp.ReferenceType = (tempLabDevice.TempSensorGraduation.ToUpper() == "S" || tempLabDevice.TempSensorGraduation.ToUpper() == "B") ? TSetPointReferenceType.标准温度计 : TSetPointReferenceType.标准热电偶模拟微伏信号;

                //电偶理论电势
                if (defaultData[82 + 44 * pointCounts] != "") temp.NominalUUTEValue = DataConverter.ICStringToDouble(defaultData[82 + 44 * pointCounts]);
                //参考端冷端温度
                if (defaultData[83 + 44 * pointCounts] != "") temp.NominalUUTDC = DataConverter.ICStringToDouble(defaultData[83 + 44 * pointCounts]);

                // Blank cells become NaN rather than being skipped, so index i in every series
                // stays aligned with cycle i. With Cycles 3 at point 0, reference readings come
                // from columns 85, 86 and 87, and UUT readings from 105, 106 and 107.
                for (int i = 0; i < this.migrationDataResult.calibrationRecord.AsFoundData.Profile.Cycles; i++)
                {
                    //温度变送器数据
                    if (defaultData[105 + i + 44 * pointCounts] != "") temp.UUTElectricityData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[105 + i + 44 * pointCounts])));
                    else temp.UUTElectricityData.Add(new SetPointDataValue(double.NaN));

                    //标准仪器数据（模拟毫伏值）
                    if (defaultData[85 + i + 44 * pointCounts] != "") temp.RefElectricityData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[85 + i + 44 * pointCounts])));
                    else temp.RefElectricityData.Add(new SetPointDataValue(double.NaN));

                    //输出热电势的温度变送器的冷端温度
                    if (defaultData[92 + 44 * pointCounts] != "")
                    {
                        // The single cold-end temperature in column 92 is repeated for every
                        // cycle, in both the reference and UUT cold-end series. It is also stored
                        // once as CoolEndUUTTemperature after the loop.
                        temp.CoolEndRefTemperatureData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[92 + 44 * pointCounts])));
                        temp.CoolEndUUTTemperatureData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[92 + 44 * pointCounts])));
                    }
                    else
                    {
                        temp.CoolEndRefTemperatureData.Add(new SetPointDataValue(double.NaN));
                        temp.CoolEndUUTTemperatureData.Add(new SetPointDataValue(double.NaN));
                    }
                }

                //热电偶变送器冷端温度
                if (defaultData[92 + 44 * pointCounts] != "") temp.CoolEndUUTTemperature = DataConverter.ICStringToDouble(defaultData[92 + 44 * pointCounts]);

                //热电偶变送器理论电势
                if (defaultData[84 + 44 * pointCounts] != "") temp.NominalRefEValue = DataConverter.ICStringToDouble(defaultData[84 + 44 * pointCounts]);

                {
                    ((TemperatureTestData)this.migrationDataResult.calibrationRecord.AsFoundData).TemperatureReferences.Add(temp.Reference);
                }

                // The filled data becomes the ascending trip and is added to the indicator list in
                // point order, so SetPointDatas index n matches Profile.Points index n. Unlike
                // ReferenceSensors, TemperatureReferences above receives the device once per
                // point, including repeats.
                tempData1.AscSetPointData = temp;
                tempData.RoundTripSetPointData.Add(tempData1);
                ((JJG141_2013_TestData)this.migrationDataResult.calibrationRecord.AsFoundData).TestItemOfIndicator.SetPointDatas.Add(tempData);
            }

            ((JJG141_2013_TestData)this.migrationDataResult.calibrationRecord.AsFoundData).TestItemOfAppearanceCheck.IsCheck = defaultData[33] == "不检定" ? false : true;
            ((JJG141_2013_TestData)this.migrationDataResult.calibrationRecord.AsFoundData).TestItemOfAppearanceCheck.IsPass = defaultData[33] == "不合格" ? false : true;
            // Column 33 set to "不检定" clears IsCheck but leaves IsPass true, "不合格" clears IsPass,
            // and any other value sets both true. A blank column 23 marks the diameter unchecked
            // while Value keeps the TCDiameter set before the loop; a non-blank cell replaces it.
            if (defaultData[23] == "") ((JJG141_2013_TestData)this.migrationDataResult.calibrationRecord.AsFoundData).TestItemOfElectrodeDiameter.IsCheck = false;
            else
            {
                ((JJG141_2013_TestData)this.migrationDataResult.calibrationRecord.AsFoundData).TestItemOfElectrodeDiameter.IsCheck = true;
                ((JJG141_2013_TestData)this.migrationDataResult.calibrationRecord.AsFoundData).TestItemOfElectrodeDiameter.Value = DataConverter.ICStringToDouble(defaultData[23]);
            }

            // Called last so that it sees every set point and check item filled in above.
            this.migrationDataResult.calibrationRecord.AsFoundData.Calculate();
        }
    }
}
