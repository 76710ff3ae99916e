/*
 * Converts TAU save-models into calibration data on a CalibrationRecord. ETF records become a
 * temperature-field profile and JJF1101_2003 test data, and SE records become a temperature
 * profile and temperature test data. Each path builds a profile from the save-model and passes it
 * to a test-data type found through the record's data program. It then fills in the readings and
 * sets AsFoundData on the record last. A null result at any step stops the path with false and
 * leaves AsFoundData as it was. The profile must be built before the test data, because the
 * test-data constructor receives it and the factories fill in its UUTConfiguration when it is
 * unset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

using Selbera.Comm.Core;
using Selbera.Comm.Data.TAU;
using Selbera.Comm.Devices.APC2;
using Selbera.Comm.Devices.TAU;
using Selbera.Domain;
using Selbera.Domain.Thermology;

using Cal2.Core;
using Cal2.Core.Services;
using Cal2.Device.Base;
using Cal2.DomainModel;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles;
using Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField;
using Cal2.DomainModel.Calibration.TestItem.TestDataItem.Temperatures;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.Common;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.TestConfiguration.FieldModelConfig;
using Cal2.Wpf.Helpers;
using Cal2.Wpf.Modules.CalibratorBase;
using Cal2.Wpf.Modules.DataProgramBase.ViewModels;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.ViewModels;
using Cal2.Windows.Interfaces;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.TAUTaskImportAssistant
{
    using TemperatureSensorInfo = Cal2.Device.Base.TemperatureSensorInfo;
    public partial class TAUTaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// 导入ETF数据
        /// </summary>
        /// <param name="calRecord"></param>
        /// <param name="pbSaveData"></param>
        /// <returns></returns>
        private bool ImportData_ETF(Cal2.DomainModel.Calibration.CalibrationRecord calRecord, Selbera.Comm.Data.TAU.PBDataSaveModel_ETF pbSaveData)
        {
            // Builds the profile, then test data from it, then copies the sampled readings into
            // the first set point's data. The record is updated only after every step succeeds.
            if (null == calRecord || null == pbSaveData)
            {
                return false;
            }
            Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField.TempFieldCalibrationProfile profile = GetCalibrationProfile_ETF(calRecord, pbSaveData);
            if (null == profile)
            {
                return false;
            }
            Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField.JJF1101_2003_TestData testData = CreateTestData_ETF(calRecord, profile);
            if (null == testData)
            {
                return false;
            }

            // The profile declares one set point (SetPointNumber = 1), so index 0 holds all
            // readings. The code relies on the data program's test data exposing it as
            // JJF1101_2003SetPointFinalResult.
            var setPointData = testData.SetPointDatas[0] as Cal2.DomainModel.Calibration.SetPointData.SpaceTemperatureField.JJF1101_2003SetPointFinalResult;
            setPointData.CollectionTimes = new ObservableCollection<string>();

            // Adds one time label per reading, offset from StartTime by the reading interval. For
            // example, StartTime 10:00:00, ReadingIntervalSecond 30 and ReadCount 3 give 10:00:00,
            // 10:00:30 and 10:01:00. Every channel below reuses these labels, so they must be
            // built first.
            for (int i = 0; i < pbSaveData.ReadCount; i++)
            {
                setPointData.CollectionTimes.Add(pbSaveData.StartTime.AddSeconds(i * pbSaveData.ReadingIntervalSecond).ToString("HH:mm:ss"));
            }

            for (int i = 0; i < setPointData.TemperaturePositionPointDatas.Count; i++)
            {
                // CollectionIndex is 1-based and follows the position's order in the list.
                setPointData.TemperaturePositionPointDatas[i].CollectionIndex = i + 1;

                // Datas must hold at least ReadCount entries. The profile sets Cycles to ReadCount
                // for the test data it is given to.
                for (int j = 0; j < pbSaveData.ReadCount; j++)
                {
                    // Tag is used as the key into each reading's temperature dictionary. A reading
                    // that lacks the key leaves that slot's time and value untouched.
                    var index = setPointData.TemperaturePositionPointDatas[i].Tag;

                    if (pbSaveData.Data[j].TemperatureTestData.ContainsKey(index))
                    {
                        setPointData.TemperaturePositionPointDatas[i].Datas[j].CollectionTime = setPointData.CollectionTimes[j];
                        setPointData.TemperaturePositionPointDatas[i].Datas[j].Value = pbSaveData.Data[j].TemperatureTestData[index].PV;
                    }
                }

            }

            // Repeats the same pass for humidity positions, reading from HumiTestData instead of
            // TemperatureTestData. The times come from the shared CollectionTimes list.
            for (int i = 0; i < setPointData.HumidityPositionPointDatas.Count; i++)
            {
                setPointData.HumidityPositionPointDatas[i].CollectionIndex = i + 1;

                for (int j = 0; j < pbSaveData.ReadCount; j++)
                {
                    var index = setPointData.HumidityPositionPointDatas[i].Tag;

                    if (pbSaveData.Data[j].HumiTestData.ContainsKey(index))
                    {
                        setPointData.HumidityPositionPointDatas[i].Datas[j].CollectionTime = setPointData.CollectionTimes[j];
                        setPointData.HumidityPositionPointDatas[i].Datas[j].Value = pbSaveData.Data[j].HumiTestData[index].PV;
                    }
                }

            }

            // Assigned last, so the record is unchanged if any earlier step returned false.
            calRecord.AsFoundData = testData;

            return true;
        }

        /// <summary>
        /// 创建测试数据对象
        /// </summary>
        /// <param name="calRecord"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        private Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField.JJF1101_2003_TestData CreateTestData_ETF(Cal2.DomainModel.Calibration.CalibrationRecord calRecord, Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField.TempFieldCalibrationProfile profile)
        {
            // Stays null unless three things hold: the data program resolves to a
            // DataProgramViewModelBase, it has a TestDataReflectionType, and the created object is
            // a JJF1101_2003_TestData.
            Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField.JJF1101_2003_TestData testData = null;
            if (null != calRecord)
            {
                // DataProgram is the key passed to IViewModelLocator.TryLocate. An empty name
                // yields no test data.
                string DataProgram = calRecord.UUTConfiguration.DataProcessorDefinition.DataProgram;
                if (!string.IsNullOrEmpty(DataProgram))
                {
                    object obj = null;
                    if (ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(DataProgram, out obj))
                    {
                        var dataProgramVM = obj as Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase;
                        if (null != dataProgramVM && null != dataProgramVM.TestDataReflectionType)
                        {
                            // The profile is built without a UUT configuration, so it borrows the
                            // record's before the test data sees it. A configuration already set
                            // on the profile is kept.
                            if (profile != null && profile.UUTConfiguration == null)
                                profile.UUTConfiguration = calRecord.UUTConfiguration;

                            // The test-data type is chosen at run time and needs a constructor
                            // taking UUTInfo, the profile and a bool, here false. If no
                            // constructor matches, Activator throws rather than returning null.
                            testData = Activator.CreateInstance(dataProgramVM.TestDataReflectionType,
                                calRecord.UUTInfo, profile, false) as Cal2.DomainModel.Calibration.TestData.SpaceTemperatureField.JJF1101_2003_TestData; 
                        }
                    }
                }
            }

            return testData;
        }

        /// <summary>
        /// 创建类型对象实例
        /// </summary>
        /// <param name="calRecord"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField.TempFieldCalibrationProfile GetCalibrationProfile_ETF(Cal2.DomainModel.Calibration.CalibrationRecord calRecord, Selbera.Comm.Data.TAU.PBDataSaveModel_ETF result)
        {
            // A null record, UUTInfo, save-model or Data yields null, which ImportData_ETF turns
            // into false.
            if ((calRecord == null || calRecord.UUTInfo == null || result == null) || null == result || null == result.Data)
            {
                return null;
            }

            Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField.TempFieldCalibrationProfile profile = new Cal2.DomainModel.Calibration.Profiles.SpaceTemperatureField.TempFieldCalibrationProfile();
            // Cycles equals ReadCount so each position gets one data slot per reading.
            profile.Cycles = result.ReadCount;
            profile.IsAsFoundSaveOption = true;
            profile.SetPointNumber = 1;
            // Ambient conditions are not in the save-model, so the record defaults and a fixed
            // humidity of 50 are used.
            profile.Temperature = Cal2.DomainModel.Calibration.CalibrationInfo.AmbientTemperatureDefault.Value.ToString();
            profile.TemperatureUnit = Cal2.DomainModel.Calibration.CalibrationInfo.AmbientTemperatureDefault.Unit.Display;
            profile.Humidity = "50";

            // Creates the single set point from TEMPSetPoint, taken as Celsius, and the humidity
            // set point.
            var setPoint = new Cal2.DomainModel.Calibration.CalibrationPoint.SpaceTemperatureField.TempFieldCalibrationPointInfo(new Cal2.MetrologyBase.Temperatures.Temperature(result.TEMPSetPoint, Selbera.Domain.Thermology.TemperatureUnit.C),
                                                                                           result.HumiSetpoint);
            // A side is collected only when its channel-name dictionary has at least one entry.
            setPoint.IsCollectTemperatureData = result.TemperatureChannelName != null && result.TemperatureChannelName.Count > 0;
            setPoint.IsCollectHumidityData = result.HumidityChannelName != null && result.HumidityChannelName.Count > 0;

            //设定点
            profile.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPointInfo>();
            profile.Points.Add(setPoint);

            profile.Interval = result.ReadingIntervalSecond;
            profile.CalibrationDate = result.StartTime;

            //网格模型
            if (result.Data == null || result.Data.Count == 0)
                return profile;

            // Reached only when there is at least one reading; with none, the profile is returned
            // without a field model. The centre point O maps to 2Bb in GetPositionPoint, the
            // middle cell of the 3x3x3 cube.
            profile.TemperatureCenterPoint = "O";
            profile.TemperatureCenterPoint = "O";
            profile.TempFieldModel = new FieldModel();
            profile.TempFieldModel.FieldModelType = FieldModelType.ConceptualModel;
            ConceptualFieldModelConfig config = new ConceptualFieldModelConfig();
            config.ModelShapeType = Cal2.DomainModel.TestConfiguration.FieldModelConfig.ModelShapeType.Cube;
            config.ModelStyleType = Cal2.DomainModel.TestConfiguration.FieldModelConfig.ModelStyleType.Style1;
            // Three layers of a 3-by-3 section give the 27-cell cube that GetPositionPoint
            // addresses, with layer, row and column each from 1 to 3.
            config.LayerNumber = 3;
            config.ModelSectionConfig = new Cal2.DomainModel.TestConfiguration.FieldModelConfig.CubeSectionConfig()
            {
                ColumnNumber = 3,
                RowNumber = 3,
            };
            config.TemperaturePoints = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.TestConfiguration.FieldModelConfig.ConceptualFieldModelTestPointInfo>();
            config.HumidityPoints = new System.Collections.ObjectModel.ObservableCollection<Cal2.DomainModel.TestConfiguration.FieldModelConfig.ConceptualFieldModelTestPointInfo>();
            // Adds one field-model point per channel key, in the dictionary's enumeration order.
            // The dictionary values are not used here.
            if (result.TemperatureChannelName != null)
            {
                var keys = result.TemperatureChannelName.Keys;
                foreach (var item in keys)
                {
                    config.TemperaturePoints.Add(this.GetPositionPoint(item));
                }
            }

            // Humidity points are placed the same way, so a key present in both dictionaries
            // yields two separate points with distinct Ids.
            if (result.HumidityChannelName != null)
            {
                var keys = result.HumidityChannelName.Keys;
                foreach (var item in keys)
                {
                    config.HumidityPoints.Add(this.GetPositionPoint(item));
                }
            }

            profile.TempFieldModel.FieldModelConfig = config;
            return profile;
        }

        private ConceptualFieldModelTestPointInfo GetPositionPoint(string sign)
        {
            ConceptualFieldModelTestPointInfo position = new Cal2.DomainModel.TestConfiguration.FieldModelConfig.ConceptualFieldModelTestPointInfo()
            {
                Sign = sign,
                Id = Cal2Guid.NewGuid(),
            };

            switch (sign)
            {
                case "A":
                    position.Position = "3Ca";
                    position.Layer = 3;
                    position.Row = 3;
                    position.Column = 1;
                    break;
                case "B":
                    position.Position = "3Cc";
                    position.Layer = 3;
                    position.Row = 3;
                    position.Column = 3;
                    break;
                case "C":
                    position.Position = "3Ac";
                    position.Layer = 3;
                    position.Row = 1;
                    position.Column = 3;
                    break;
                case "D":
                    position.Position = "3Aa";
                    position.Layer = 3;
                    position.Row = 1;
                    position.Column = 1;
                    break;
                case "E":
                    position.Position = "3Bb";
                    position.Layer = 3;
                    position.Row = 2;
                    position.Column = 2;
                    break;
                case "F":
                    position.Position = "2Cb";
                    position.Layer = 2;
                    position.Row = 3;
                    position.Column = 2;
                    break;
                case "G":
                    position.Position = "2Bc";
                    position.Layer = 2;
                    position.Row = 2;
                    position.Column = 3;
                    break;
                case "H":
                    position.Position = "2Ab";
                    position.Layer = 2;
                    position.Row = 1;
                    position.Column = 2;
                    break;
                case "I":
                    position.Position = "2Ba";
                    position.Layer = 2;
                    position.Row = 2;
                    position.Column = 1;
                    break;
                case "J":
                    position.Position = "1Cc";
                    position.Layer = 1;
                    position.Row = 3;
                    position.Column = 3;
                    break;
                case "K":
                    position.Position = "1Ac";
                    position.Layer = 1;
                    position.Row = 1;
                    position.Column = 3;
                    break;
                case "L":
                    position.Position = "1Aa";
                    position.Layer = 1;
                    position.Row = 1;
                    position.Column = 1;
                    break;
                case "M":
                    position.Position = "1Ca";
                    position.Layer = 1;
                    position.Row = 3;
                    position.Column = 1;
                    break;
                case "N":
                    position.Position = "1Bb";
                    position.Layer = 1;
                    position.Row = 2;
                    position.Column = 2;
                    break;
                case "O":
                    position.Position = "2Bb";
                    position.Layer = 2;
                    position.Row = 2;
                    position.Column = 2;
                    break;
            }

            return position;
        }

        /// <summary>
        /// 导入SE数据
        /// </summary>
        /// <param name="calRecord"></param>
        /// <param name="pbSaveData"></param>
        /// <returns></returns>
        private bool ImportData_SE(Cal2.DomainModel.Calibration.CalibrationRecord calRecord, Selbera.Comm.Data.TAU.PBDataSaveModel_SE pbSaveData,List<string> innersIDs)
        {
            // Resolves the reference sensor and builds the profile with it. It then creates test
            // data, imports the readings, and sets AsFoundData only if every step succeeds.
            if (null == calRecord || null == pbSaveData)
            {
                return false;
            }
            // Holds at most one reference device. It stays empty when reference 1 is offline or no
            // sensor info is found, and an empty list later selects the TAU reference feature
            // instead of TAU_869.
            var refs = new List<Cal2.DomainModel.TestConfiguration.LabDevice>();
            if (pbSaveData != null && pbSaveData.IsRef1Online)
            {
                var sensor = pbSaveData;
                // A stored device is reused only if its DeviceName matches the reported sensor
                // name. Otherwise a device built from sensor info looked up by name and serial
                // number is saved and used.
                LabDevice lab = Cal2.DataAccess.Config.LabDeviceDAO.GetLabDeviceByDeviceNo(sensor.Ref1SensorSN);
                if (null == lab || lab.DeviceName != pbSaveData.Ref1SensorName)
                {
                    TemperatureSensorInfo sensorinfo = GeSensorInfoBySensorName(sensor.Ref1SensorName, sensor.Ref1SensorSN);
                    if (null != sensorinfo)
                    {
                        lab = LabDevice.CreateInstanceFromTemperatureSensorInfo(sensorinfo);
                        Cal2.DataAccess.Config.LabDeviceDAO.Save(lab);
                        refs.Add(lab);
                    }
                }
                else
                {
                    refs.Add(lab);
                }
            }

            // When innersIDs is given, it supplies each set point's InnerID by index.
            Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile profile = GetCalibrationProfile_SE(calRecord, pbSaveData, refs, innersIDs);
            if (null == profile)
            {
                return false;
            }
            // Built from the profile just created, so the data program's test-data type receives
            // its test items.
            Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData testData = CreateTestData_TMP(calRecord, profile);
            if (null == testData)
            {
                return false;
            }
            // A false return here leaves AsFoundData unchanged.
            if (!ImportDataToTestData_SE(testData, pbSaveData))
            {
                return false;
            }

            calRecord.AsFoundData = testData;
            return true;
        }

        /// <summary>
        /// 创建类型对象实例
        /// </summary>
        /// <param name="calRecord"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile GetCalibrationProfile_SE(Cal2.DomainModel.Calibration.CalibrationRecord calRecord, Selbera.Comm.Data.TAU.PBDataSaveModel_SE result, List<Cal2.DomainModel.TestConfiguration.LabDevice> refs, List<string> innersIDs)
        {
            // Both DataRef and DataTest must be present; otherwise the method returns null and the
            // SE import fails.
            if ((calRecord == null || calRecord.UUTInfo == null || result == null) || null == result || null == result.DataRef || null == result.DataTest)
            {
                return null;
            }

            Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile profile = new Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile();
            profile.TestItems = new List<TemperatureCalibrationItem>();

            // With no set points, the profile is returned with an empty TestItems list.
            bool flag = result.SetPointCount > 0;

            if (flag)
            {
                profile.PointDivisionMethod = Cal2.DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay;
                var item = new TemperatureIndicatorCalibrationItem();
                item.Type = TemperatureCalibrationItemType.FixedPointJunction;
                item.IsEnable = true;
                // Cycles is the number of readings in the first reference series when one exists,
                // otherwise ReadingCount.
                item.Cycles = (result.DataRef != null && result.DataRef.Count > 0) ? result.DataRef[0].Data.Count() : result.ReadingCount;
                // One group and no down-trip groups, so each point gets a single TestGroupProgress
                // entry below.
                item.Groups = 1;
                    item.DownTripGroups = 0;
                    item.SetPointConfigDicts = new Dictionary<string, List<string>>();
                    // SPRT UUTs get SPRTFixedCalPointInfo points marked as having no reference.
                    // Other UUTs get points from item.NewPoint with a reference feature.
                    if (calRecord.UUTInfo is SPRTInfo)
                    {
                        item.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                        string systemTemperatureUnit = result.SystemTEMPUnitName;
                        // Set points arrive in Celsius and are converted to SystemTEMPUnitName
                        // before each point is created.
                        for (int j = 0; j < result.SetPointsValue.Count; j++)
                        {
                            Cal2.MetrologyBase.Temperatures.Temperature p = new Cal2.MetrologyBase.Temperatures.Temperature(result.SetPointsValue[j], Selbera.Domain.Thermology.TemperatureUnit.C);
                            // A value of exactly 0.01 is kept at the first index and dropped
                            // anywhere else, so [0.01, 231.928, 0.01] yields two points. Since j
                            // still indexes innersIDs, a dropped set point's InnerID goes unused.
                            if (j == 0 || result.SetPointsValue[j] != 0.01)
                            {
                                SPRTFixedCalPointInfo tempPoint = new SPRTFixedCalPointInfo((p.ToOtherUnit(Unit.Parse(systemTemperatureUnit))).Value, systemTemperatureUnit);
                                // A non-null innersIDs needs at least SetPointsValue.Count
                                // entries, indexed in step with the set points.
                                tempPoint.InnerID = innersIDs == null ? Cal2Guid.NewGuid() : innersIDs[j];
                                tempPoint.EReference = labDevice;
                                tempPoint.ReferenceFeature = default(TemperatureReferenceFeature);
                                tempPoint.IsNoReference = true;
                                // Self-heating is marked only for the first set point when its
                                // value is exactly 1 and IsRoot2TestEnable[0] is set.
                                // IsRoot2TestEnable is read only when both earlier conditions
                                // hold.
                                tempPoint.IsCalSelfHeatingEffect = j == 0 && result.SetPointsValue[j] == 1d && result.IsRoot2TestEnable[j];
                                tempPoint.IsParticipateInIndexing = true;
                                tempPoint.TestGroupProgress = new ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.TestGroupProgress>();
                                // Group numbers start at 1 and are cast to byte; with Groups = 1
                                // this adds a single entry (1, false).
                                for (int l = 0; l < item.Groups; l++)
                                    tempPoint.TestGroupProgress.Add(new Cal2.DomainModel.Calibration.CalibrationPoint.TestGroupProgress((byte)(l + 1), false));
                                item.Points.Add(tempPoint);
                            }
                        }

                    }
                    else
                    {
                        item.Points = new ObservableCollection<GeneralTemperatureTaskCalPointInfo>();
                        string systemTemperatureUnit = result.SystemTEMPUnitName;
                        // Every set point becomes a point here, without the 0.01 filter used for
                        // SPRT UUTs.
                        for (int j = 0; j < result.SetPointsValue.Count; j++)
                        {
                            Cal2.MetrologyBase.Temperatures.Temperature p = new Cal2.MetrologyBase.Temperatures.Temperature(result.SetPointsValue[j], Selbera.Domain.Thermology.TemperatureUnit.C);
                            var point = item.NewPoint((p.ToOtherUnit(Unit.Parse(systemTemperatureUnit))).Value, systemTemperatureUnit);
                            point.InnerID = innersIDs == null ? Cal2Guid.NewGuid() : innersIDs[j];
                            point.EReference = labDevice;
                            // With a resolved reference device, the point uses TAU_869 and takes
                            // as Reference the first entry in refs whose DeviceNo differs from SN.
                            // If no entry differs, FirstOrDefault leaves Reference null.
                            if (refs.Count > 0 && refs.FirstOrDefault() != null)
                            {
                                point.Reference = refs.FirstOrDefault(_ => _.DeviceNo != SN);
                            point.EReference = labDevice;
                                point.ReferenceFeature = TemperatureReferenceFeature.TAU_869;
                            }
                            else
                            {
                                point.ReferenceFeature = TemperatureReferenceFeature.TAU;
                            }
                            point.EReference = labDevice;
                            point.TestGroupProgress = new ObservableCollection<Cal2.DomainModel.Calibration.CalibrationPoint.TestGroupProgress>();
                            for (int l = 0; l < item.Groups; l++)
                                point.TestGroupProgress.Add(new Cal2.DomainModel.Calibration.CalibrationPoint.TestGroupProgress((byte)(l + 1), false));
                            item.Points.Add(point);
                        }

                    }

                // The profile ends up with one test item when there are set points, or none.
                profile.TestItems.Add(item);
            }

            return profile;
        }

        /// <summary>
        /// 创建测试数据对象
        /// </summary>
        /// <param name="calRecord"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        private Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData CreateTestData_TMP(Cal2.DomainModel.Calibration.CalibrationRecord calRecord, Cal2.DomainModel.Calibration.Profiles.Temperature.TemperatureCalibrationProfile profile)
        {
            // Works like CreateTestData_ETF, but the test-data constructor receives the UUT
            // configuration's CalibrationItemList as its third argument. A failed lookup, or a
            // type that is not TemperatureTestData, gives null.
            if (null != calRecord)
            {
                string DataProgram = calRecord.UUTConfiguration.DataProcessorDefinition.DataProgram;
                if (!string.IsNullOrEmpty(DataProgram))
                {
                    object obj = null;
                    if (ServiceLocator.Instance.Resolve<IViewModelLocator>().TryLocate(DataProgram, out obj))
                    {
                        var dataProgramVM = obj as Cal2.Wpf.Modules.DataProgramBase.ViewModels.DataProgramViewModelBase;
                        if (null != dataProgramVM && null != dataProgramVM.TestDataReflectionType)
                        {
                            if (profile != null && profile.UUTConfiguration == null)
                                profile.UUTConfiguration = calRecord.UUTConfiguration;

                            return Activator.CreateInstance(dataProgramVM.TestDataReflectionType,
                                calRecord.UUTInfo, profile, calRecord.UUTConfiguration.CalibrationItemList) as Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 导入数据
        /// </summary>
        /// <param name="testData"></param>
        /// <param name="pbSaveData"></param>
        /// <returns></returns>
        private bool ImportDataToTestData_SE(Cal2.DomainModel.Calibration.TestData.Temperatures.TemperatureTestData testData, Selbera.Comm.Data.TAU.PBDataSaveModel_SE pbSaveData)
        {
            // Returns true whenever both inputs are non-null; the outcome of each item's import
            // does not affect the result.
            if (null == testData || null == pbSaveData)
            {
                return false;
            }
            foreach (var item in testData.TestItems)
            {
                // Unchecked items are left as they are.
                if (!item.IsCheck)
                    continue;

                // Only indicator items are handed to ImportDataToIndicatorItem_SE; other item
                // kinds are passed over.
                if (item is TemperatureIndicatorTestDataItemBase)
                {
                    ImportDataToIndicatorItem_SE(item as TemperatureIndicatorTestDataItemBase, pbSaveData);
                }
            }

            return true;
        }

    }
}
