/*
 * Turns an imported PCB test result into a temperature calibration profile for a calibration
 * record. GetCalibrationProfile builds an indicator item from the process test setting's points
 * and, when contact settings exist, adds a switch item from the GetSwitchCalibrationItemProfile
 * overload. Each indicator point is linked to the one or two UUT GUIDs whose point list marks it
 * valid.
 */
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.CalibrationPoint;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.DomainModel.TestConfiguration;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.PCBTaskImportAssistant
{
    public partial class PCBTaskImportViewModel : TaskImportBaseViewModel
    {

        //计量设备
        Cal2.DomainModel.TestConfiguration.LabDevice labDevice;

        #region 获取校准参数记录

        /// <summary>
        /// Returns null when any required part of the record or result is missing. Otherwise it
        /// returns a profile whose item list may be empty.
        /// </summary>
        private TemperatureCalibrationProfile GetCalibrationProfile(Cal2.DomainModel.Calibration.CalibrationRecord calRecord, PCBTestResult result, Cal2.DomainModel.TestConfiguration.LabDevice labDevice)
        {
            if (calRecord == null || calRecord.UUTInfo == null || result == null || result.DIResult == null || result.DIResult.Task == null || result.DIResult.Task.TestInfo == null) return null;

            TemperatureCalibrationProfile tItem = new TemperatureCalibrationProfile();
            // The list is created before any branch, so callers always get a non-null TestItems on
            // a non-null profile.
            tItem.TestItems = new List<TemperatureCalibrationItem>();
            var processTestSetting = result.DIResult.Task.TestInfo.ProcessTestSetting;
            if (processTestSetting != null)
            {
                var temperatureUUTInfo = calRecord.UUTInfo as TemperatureUUTInfo;

                var uutGuidList = result.DIResult.Task.UutIDs.Split(',').ToList();
                // Both UUT IDs go through PCBDataBase.GetACalGUID, so they match the InnerID
                // format used for the points below.
                string uutFirstGuid = uutGuidList.Count > 0 ? PCBDataBase.GetACalGUID(uutGuidList[0]) : string.Empty;
                string uutSecondGuid = uutGuidList.Count > 1 ? PCBDataBase.GetACalGUID(uutGuidList[1]) : string.Empty;
                List<Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIPoint> points = new List<Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments.DIPoint>();
                // The first UUT's points are preferred as the master list. The second list is used
                // only when the first is null or empty.
                if (processTestSetting.FirstTestPoints != null && processTestSetting.FirstTestPoints.Count > 0)
                    points = processTestSetting.FirstTestPoints;
                else if (processTestSetting.SecondTestPoints != null && processTestSetting.SecondTestPoints.Count > 0)
                    points = processTestSetting.SecondTestPoints;

                if (points.Count > 0)
                {
                    // SingleTrip maps to OneWay. Every other process mode maps to Symmetric.
                    tItem.PointDivisionMethod = processTestSetting.ProcessMode == Selbera.Comm.Devices.ATC.Task.Types.ProcessMode.SingleTrip ? DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.OneWay : DomainModel.Calibration.CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;
                    // Groups and DownTripGroups both take Repeats, so up and down trips get the
                    // same number of groups.
                    TemperatureIndicatorCalibrationItem taskItem = new TemperatureIndicatorCalibrationItem()
                    {
                        Type = TemperatureCalibrationItemType.Indicator,
                        IsEnable = true,
                        Cycles = (int)processTestSetting.ReadingTimes,
                        Groups = (int)processTestSetting.Repeats,
                        DownTripGroups = (int)processTestSetting.Repeats,
                        Points = new System.Collections.ObjectModel.ObservableCollection<GeneralTemperatureTaskCalPointInfo>(),
                        SetPointConfigDicts = new Dictionary<string, List<string>>()
                    };

                    string temperatureUnit = temperatureUUTInfo.MeasureRange.Unit.ToString();
                    foreach (var point in points)
                    {
                        GeneralTemperatureTaskCalPointInfo taskCalPointInfo = taskItem.NewPoint(point.SetValue, temperatureUnit);
                        taskCalPointInfo.InnerID = PCBDataBase.GetACalGUID(point.Id);
                        // This is the labDevice parameter, which shadows the class field of the
                        // same name.
                        taskCalPointInfo.Reference = labDevice;
                        taskCalPointInfo.EReference = labDevice;
                        taskCalPointInfo.TestGroupProgress = new System.Collections.ObjectModel.ObservableCollection<TestGroupProgress>();
                        // One progress entry is made per group, numbered from 1. For example, with
                        // Repeats = 3 and a mode other than SingleTrip, the entries are 1, 2 and
                        // 3, each created with true.
                        for (int i = 0; i < taskItem.Groups; i++)
                            taskCalPointInfo.TestGroupProgress.Add(new TestGroupProgress((byte)(i + 1), processTestSetting.ProcessMode != Selbera.Comm.Devices.ATC.Task.Types.ProcessMode.SingleTrip));
                        taskItem.Points.Add(taskCalPointInfo);

                        // Collects the UUT GUIDs for which this set point applies.
                        List<string> calPointTaskUUTRelations = new List<string>();
                        if (processTestSetting.FirstTestPoints != null && !string.IsNullOrEmpty(uutFirstGuid))
                        {
                            // The point is matched by Id and not by position, so the two lists may
                            // differ in order or length.
                            var firstGroupPoint = processTestSetting.FirstTestPoints.FirstOrDefault(t => t.Id == point.Id);
                            // A point present in the list but not flagged IsValid does not link
                            // that UUT.
                            if (firstGroupPoint != null && firstGroupPoint.IsValid)
                            {
                                calPointTaskUUTRelations.Add(uutFirstGuid);
                            }
                        }
                        if (processTestSetting.SecondTestPoints != null && !string.IsNullOrEmpty(uutSecondGuid))
                        {
                            var secondGroupPoint = processTestSetting.SecondTestPoints.FirstOrDefault(t => t.Id == point.Id);
                            if (secondGroupPoint != null && secondGroupPoint.IsValid)
                            {
                                calPointTaskUUTRelations.Add(uutSecondGuid);
                            }
                        }
                        // Dictionary.Add throws on a duplicate key, so the converted point Ids
                        // must be distinct.
                        taskItem.SetPointConfigDicts.Add(taskCalPointInfo.InnerID, calPointTaskUUTRelations);
                    }
                    tItem.TestItems.Add(taskItem);
                }
            }
            // The switch item is independent of the process setting. It is checked even when no
            // indicator item was built.
            if (result.DIResult.Task.TestInfo.ContactTestSettingList != null && result.DIResult.Task.TestInfo.ContactTestSettingList.Count > 0)
            {
                // When there is no process test setting, a group count of 1 is passed instead of
                // Repeats.
                TemperatureSwitchCalibrationItem switchCalibrationItem = GetSwitchCalibrationItemProfile(result.DIResult.DUTInstrument, processTestSetting != null ? (int)processTestSetting.Repeats : 1);
                // A switch item with no points is dropped, so the profile carries no empty switch
                // entries.
                if (switchCalibrationItem.Points.Count > 0)
                    tItem.TestItems.Add(switchCalibrationItem);
            }
            return tItem;
        }

        /// <summary>
        /// 获取继电器校准项
        /// </summary>
        public TemperatureSwitchCalibrationItem GetSwitchCalibrationItemProfile(DIInstrument dIInstrument)
        {
            // Uses the same group count of 1 as GetCalibrationProfile does when no process setting
            // supplies Repeats.
            return GetSwitchCalibrationItemProfile(dIInstrument, 1);
        }
        #endregion

    }
}
