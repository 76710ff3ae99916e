using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DataAccess.DataClass;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.RatedDatas.Temperatures;
using Cal2.DomainModel.Calibration.SetPointData;
using Cal2.DomainModel.Calibration.SetPointData.Temperatures;
using Cal2.DomainModel.Calibration.TestData.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Wpf.Modules.Calibrator.ViewModels.SoftWareTaskImportAssistant;
using System.Collections.ObjectModel;
using Cal2.DomainModel.Calibration.TestData;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Domain.Thermology;
using Cal2.DomainModel;
using Temperature = Cal2.MetrologyBase.Temperatures.Temperature;


namespace Cal2.Wpf.Modules.Calibrator.SELVENO4001DataMigration
{
    /// <summary>
    /// Migrates JJG229-2010 industrial RTD records. The older program stores a record as a flat
    /// field table, and each value is addressed by its fixed index.
    /// </summary>
    public class JJG229_2010_SELVENO4001DataMigration : SELVENO4001DataMigrationBase
    {
        public JJG229_2010_SELVENO4001DataMigration()
        {
            // The result type is fixed here, so the base class fills a JJG229_2010 result.
            migrationDataResult = new JJG229_2010_MigrationDataResult();
        }

        /// <summary>
        /// This adds nothing beyond the base initialization.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// 获取正在要升级的数据的类型
        /// </summary>
        /// <returns></returns>
        public override Type GetTypeTestData()
        {
            // This is the test-data type that this migration produces.
            return typeof(JJG229_2010_TestData);
        }
        /// <summary>
        /// 检定工具信息及被检仪器信息设置
        /// </summary>
        /// <param name="defaultData"></param>
        protected override void SetMigrationOtherDatas(SELVENO2000HashTable defaultData)
        {
            // The base step fills the UUT info, lab devices and set-point IDs that are read below.
            base.SetMigrationOtherDatas(defaultData);
            double keyInput;
            ObservableCollection<TemperatureUUTCalibrationLevel> TUUTCalibrationLevel = TemperatureUUTCalibrationLevelDAO.GetData();
            if (migrationDataResult.UUTInfo.Graduation.ToUpper().Contains("CU"))
            {
                // For copper graduations, the level is looked up by a LevelName containing "Cu".
                // FirstOrDefault leaves Level null if no level matches. The accuracy level is kept
                // equal to the UUT level.
                migrationDataResult.UUTInfo.Level = DataAccess.DataClass.TemperatureUUTCalibrationLevelDAO.GetData().Where(t => t.LevelName.Contains("Cu")).FirstOrDefault();
                migrationDataResult.UUTInfo.Accuracy.Level = migrationDataResult.UUTInfo.Level;
            }

            (migrationDataResult.UUTInfo as RTDInfo).WireType = RTDWireType.GetRTDWireTypes().Where(t => t.RTDName == defaultData[24]).FirstOrDefault();

            // This overrides any level set by the copper check above, because it runs later.
            if (defaultData[6] == "B-31")
            {
                migrationDataResult.UUTInfo.Level = DataAccess.DataClass.TemperatureUUTCalibrationLevelDAO.GetData().Where(t => t.LevelName.Contains("B")).FirstOrDefault();
                migrationDataResult.UUTInfo.Accuracy.Level = migrationDataResult.UUTInfo.Level;

            }

            // An empty component type falls back to the first known component type.
            if (defaultData[37] != "")
                (migrationDataResult.UUTInfo as RTDInfo).ComponentType = RTDComponentType.GetComponentTypes().Where(t => t.TypeName == defaultData[37]).FirstOrDefault();
            else
                (migrationDataResult.UUTInfo as RTDInfo).ComponentType = RTDComponentType.GetComponentTypes().FirstOrDefault();
            // The UUT is converted to the domain model, given its default ΔTCR tolerance, and then
            // parsed back, so the info object picks up that tolerance.
            Cal2.DomainModel.UUT uut = migrationDataResult.UUTInfo.ConvertToUUT();
            RTDInfo.SetDefaultDeltaTCRTolerance(uut);
            migrationDataResult.UUTInfo.ParseUUT(uut);



            // The AsFound indicator set points are cleared before the loop, so each profile point
            // appears exactly once after the import.
            migrationDataResult.calibrationRecord.AsFoundData = migrationDataResult.AsFoundData;
            (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfIndicator.SetPointDatas.Clear();

            IndustrialRTDSetPointDataFinalResult setPointDataFinalResult;
            IndustrialRTDRoundTripSetPointData setPointDataRoundTrip;
            IndustrialRTDSetPointData setPointData;
            // These are per-point offsets into the flat record; entry p belongs to set point p.
            // There are only six entries, so a profile with more than six set points would index
            // past the end of both lists.
            List<int> profileuuttemperatureOfPointAscIndex = new List<int> { 0, 40, 99, 139, 169, 199 };
            // The nominal values for point p are read from fields 88, 89 and 90 plus this offset.
            // For point 2 that gives fields 205, 206 and 207.
            List<int> profileuuttemperatureOfPointDescIndex = new List<int> { 0, 40, 117, 157, 187, 217 };
            for (int ineedPoint = 0; ineedPoint < migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber; ineedPoint++)
            {
                LabDevice refSensor;
                // When the record lists fewer reference sensors than there are set points, each
                // point looks up its own sensor using the set-point temperature field at index 170
                // + p. Otherwise the p-th listed sensor is used directly.
                if (LabDevicePoint(defaultData[78], migrationDataResult.labDevices).Count < migrationDataResult.calibrationRecord.AsFoundData.Profile.SetPointNumber)
                {
                    refSensor = GetOnePointLabDevice(defaultData, migrationDataResult.labDevices, 170 + ineedPoint);
                }
                else
                    refSensor = LabDevicePoint(defaultData[78], migrationDataResult.labDevices)[ineedPoint];
                (refSensor.TechnicalIndicatorManager.GetTemperatureSensorTechnicalIndicator() as SPRTTechnicalIndicator).WireType = RTDWireType.Wire4;
                // One sensor can serve several points, so it is added to the profile's reference
                // list only once.
                if (!((migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).Profile as TemperatureCalibrationProfile).ReferenceSensors.Contains(refSensor))
                    ((migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).Profile as TemperatureCalibrationProfile).ReferenceSensors.Add(refSensor);

                setPointDataFinalResult = new IndustrialRTDSetPointDataFinalResult(migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[ineedPoint] as GeneralTemperatureTaskCalPointInfo, migrationDataResult.calibrationRecord.AsFoundData);
                setPointDataFinalResult.RoundTripSetPointData = new ObservableCollection<TemperatureDUTRoundTripSetPointDataBase>();
                setPointDataRoundTrip = new IndustrialRTDRoundTripSetPointData(migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[ineedPoint] as GeneralTemperatureTaskCalPointInfo, migrationDataResult.calibrationRecord.AsFoundData, new List<SetPointDataTripType>() { SetPointDataTripType.Asc });
                setPointData = new IndustrialRTDSetPointData(migrationDataResult.calibrationRecord.AsFoundData.Profile.Points[ineedPoint] as GeneralTemperatureTaskCalPointInfo, migrationDataResult.calibrationRecord.AsFoundData, SetPointDataTripType.Asc);
                // The constructed set-point data may already hold entries. These lists are cleared
                // so that each one holds exactly the values added in the cycle loop below.
                setPointData.RefElectricityData.Clear();
                setPointData.UUTData.Clear();
                setPointData.Ra.Clear();
                setPointData.Rb.Clear();
                //实验点
                if (defaultData[170 + ineedPoint] != "")
                    setPointData.CalibrationPoint = new CalibrationPointInfo(new Temperature(DataConverter.ICStringToDouble(defaultData[170 + ineedPoint]), TemperatureUnit.C))
                    {
                        InnerID = migrationDataResult.setPointDataIDs[ineedPoint]
                    };
                //参考项
                setPointData.Reference = refSensor;
                setPointData.ReferenceID = setPointData.Reference.DeviceID;
                // A reference graduated S or B is treated as PRT, and anything else as SPRT. The
                // comparison is case-insensitive.
                setPointData.ReferenceType =
                    refSensor.TempSensorGraduation.ToUpper() == "S" || refSensor.TempSensorGraduation.ToUpper() == "B"
                        ? TSetPointReferenceType.PRT
                        : TSetPointReferenceType.SPRT;


                if (defaultData[88 + profileuuttemperatureOfPointDescIndex[ineedPoint]] != "")
                    setPointData.NominalUUTEValue = DataConverter.ICStringToDouble(defaultData[88 + profileuuttemperatureOfPointDescIndex[ineedPoint]]);
                if (defaultData[89 + profileuuttemperatureOfPointDescIndex[ineedPoint]] != "")
                    setPointData.NominalUUTDC = DataConverter.ICStringToDouble(defaultData[89 + profileuuttemperatureOfPointDescIndex[ineedPoint]]);
                if (defaultData[90 + profileuuttemperatureOfPointDescIndex[ineedPoint]] != "")
                    setPointData.NominalRefEValue = DataConverter.ICStringToDouble(defaultData[90 + profileuuttemperatureOfPointDescIndex[ineedPoint]]);

                for (int ineedCycle = 0; ineedCycle < migrationDataResult.calibrationRecord.AsFoundData.Profile.Cycles; ineedCycle++)
                {
                    // Reference readings for point p, cycle c are read from field 81 + c +
                    // ascOffset[p]; with p = 2 and c = 1 that is 81 + 1 + 99 = field 181. A blank
                    // field becomes NaN, so the list always holds one entry per cycle.
                    if (defaultData[81 + ineedCycle + profileuuttemperatureOfPointAscIndex[ineedPoint]] != "")
                        setPointData.RefElectricityData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[81 + ineedCycle + profileuuttemperatureOfPointAscIndex[ineedPoint]])));
                    else
                        setPointData.RefElectricityData.Add(new SetPointDataValue(double.NaN));

                    if ((migrationDataResult.UUTInfo as RTDInfo).WireType == RTDWireType.Wire3)
                    {
                        // Ra and Rb are filled only when the field has a value. A blank field adds
                        // nothing, so on three-wire sensors these lists can end up shorter than
                        // the cycle count, unlike the other lists.
                        if (defaultData[96 + ineedCycle + profileuuttemperatureOfPointAscIndex[ineedPoint]] != "")
                        {
                            setPointData.Ra.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[96 + ineedCycle + profileuuttemperatureOfPointAscIndex[ineedPoint]])));
                            setPointData.Rb.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[96 + ineedCycle + profileuuttemperatureOfPointAscIndex[ineedPoint]])));
                        }
                    }
                    else
                    {
                        setPointData.Ra.Add(new SetPointDataValue(double.NaN));
                        setPointData.Rb.Add(new SetPointDataValue(double.NaN));
                    }

                    // The UUT reading comes from field 96 + c + ascOffset[p], which is the same
                    // field used for Ra and Rb on three-wire sensors. A blank field becomes NaN,
                    // so UUTData always holds one entry per cycle.
                    if (defaultData[96 + ineedCycle + profileuuttemperatureOfPointAscIndex[ineedPoint]] != "")
                        setPointData.UUTData.Add(new SetPointDataValue(DataConverter.ICStringToDouble(defaultData[96 + ineedCycle + profileuuttemperatureOfPointAscIndex[ineedPoint]])));
                    else
                        setPointData.UUTData.Add(new SetPointDataValue(double.NaN));



                }
                (migrationDataResult.calibrationRecord.AsFoundData as TemperatureTestData).TemperatureReferences.Add(setPointData.Reference);
                // Each point gets a single ascending trip, wrapped in a round trip and a final
                // result.
                setPointDataRoundTrip.AscSetPointData = setPointData;
                setPointDataFinalResult.RoundTripSetPointData.Add(setPointDataRoundTrip);
                (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfIndicator.SetPointDatas.Add(setPointDataFinalResult);

            }

            //添加TCR值
            if (defaultData[147] != "")
                (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfIndicator.TestItemOfDeltaTCR.TCR = DataConverter.ICStringToDouble(defaultData[147]);
            (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfIndicator.TestItemOfDeltaTCR.TCRStr = defaultData[147];

            //添加△TCR值
            if (defaultData[148] != "")
                (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfIndicator.TestItemOfDeltaTCR.DeltaTCR = DataConverter.ICStringToDouble(defaultData[148]);
            (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfIndicator.TestItemOfDeltaTCR.DeltaTCRStr = defaultData[148];

            //添加外观检查值
            (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfAppearanceCheck.IsCheck = defaultData[152] == "不检定" ? false : true;
            (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfAppearanceCheck.IsPass = defaultData[152] == "不合格" ? false : true;


            //添加绝缘电阻值
            if (!double.TryParse(defaultData[149], out keyInput))
                (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfInsulationResistance.IsCheck = false;
            else
            {
                (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfInsulationResistance.IsCheck = true;
                (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfInsulationResistance.Value = DataConverter.ICStringToDouble(defaultData[149]);
            }



            //添加稳定性值
            (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfStability.IsCheck = defaultData[150] == "不检定" ? false : true;
            (migrationDataResult.calibrationRecord.AsFoundData as JJG229_2010_TestData).TestItemOfStability.IsPass = defaultData[150] == "不合格" ? false : true;

            //重新计算
            migrationDataResult.calibrationRecord.AsFoundData.Calculate();

        }

    }
}
