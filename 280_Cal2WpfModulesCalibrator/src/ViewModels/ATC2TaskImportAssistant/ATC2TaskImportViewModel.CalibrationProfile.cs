/*
 * Builds a temperature calibration profile from an imported ATC2 test result. It creates an
 * indicator item from the process test points and, when contact settings exist, a switch item.
 * Indicator points come from the first test point list, or from the second when the first is
 * empty. Each point is linked to the ACal GUIDs of up to two UUTs whose matching point is valid.
 * The switch item comes from GetSwitchCalibrationItemProfile, and its single-argument overload
 * uses one group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cal2.DomainModel;
using Cal2.Wpf.CommonResx;
using Cal2.Wpf.Helpers;
using Cal2.DomainModel.Calibration;
using Cal2.DomainModel.Calibration.UUTInfo;
using Cal2.Device.Base;
using Cal2.DomainModel.Calibration.Profiles.Temperature;
using Cal2.DomainModel.TestConfiguration;
using Cal2.DomainModel.Calibration.Profiles;
using Selbera.Comm.Devices.ATC.Task.Serialization;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Types;

namespace Cal2.Wpf.Modules.Calibrator.ViewModels.ATC2TaskImportAssistant
{
    using CalibrationPoint = Cal2.DomainModel.Calibration.CalibrationPoint;
    public partial class ATC2TaskImportViewModel : TaskImportBaseViewModel
    {
        /// <summary>
        /// Returns null when the record, UUT info, result, task or test info is missing; otherwise
        /// it returns a profile, which may hold no test items.
        /// </summary>
        TemperatureCalibrationProfile GetCalibrationProfile(CalibrationRecord calRecord, ATC2TestResult result, LabDevice labDevice)
        {
            if (calRecord == null || calRecord.UUTInfo == null || result == null || result.DIResult == null || result.DIResult.Task == null || result.DIResult.Task.TestInfo == null)
                return null;

            TemperatureCalibrationProfile profile = new TemperatureCalibrationProfile();
            profile.TestItems = new List<TemperatureCalibrationItem>();

            DIProcessTestSettings thermaSetting = result.DIResult.Task.TestInfo.ProcessTestSetting;
            if (thermaSetting != null)
            {
                // UutIDs is split on commas. The first entry is the first UUT and the second entry
                // the second UUT; further entries are ignored. For "7" alone the second GUID stays
                // empty, so no point is ever mapped to a second UUT.
                List<string> uutIDs = result.DIResult.Task.UutIDs.Split(new char[] { ',' }).ToList();
                string firstUutACalGuid = (uutIDs.Count > 0) ? ATC2DataBase.GetACalGUID(uutIDs[0]) : string.Empty;
                string secondUutACalGuid = (uutIDs.Count > 1) ? ATC2DataBase.GetACalGUID(uutIDs[1]) : string.Empty;

                //Indicator
                List<DIPoint> setValues = new List<DIPoint>();
                // The second list is used only when the first is null or empty. The chosen list
                // defines the set points for both UUTs, which are matched later by Id.
                if (thermaSetting.FirstTestPoints != null && thermaSetting.FirstTestPoints.Count > 0)
                    setValues = thermaSetting.FirstTestPoints;
                else if (thermaSetting.SecondTestPoints != null && thermaSetting.SecondTestPoints.Count > 0)
                    setValues = thermaSetting.SecondTestPoints;

                if (setValues.Count > 0)
                {
                    // PositiveAndNegative maps to OneWay; every other process mode maps to
                    // Symmetric.
                    profile.PointDivisionMethod = thermaSetting.ProcessMode == ProcessMode.PositiveAndNegative ? CalibrationPoint.CalibrationPointDivisionMethod.OneWay : CalibrationPoint.CalibrationPointDivisionMethod.Symmetric;

                    TemperatureIndicatorCalibrationItem taskCalibrationItem = new TemperatureIndicatorCalibrationItem();
                    taskCalibrationItem.Type = TemperatureCalibrationItemType.Indicator;
                    taskCalibrationItem.IsEnable = true;
                    // Repeats sets both the group count and the down-trip group count.
                    taskCalibrationItem.Cycles = (int)thermaSetting.ReadingTimes;
                    taskCalibrationItem.Groups = (int)thermaSetting.Repeats;
                    taskCalibrationItem.DownTripGroups = (int)thermaSetting.Repeats;

                    taskCalibrationItem.Points = new System.Collections.ObjectModel.ObservableCollection<CalibrationPoint.GeneralTemperatureTaskCalPointInfo>();
                    taskCalibrationItem.SetPointConfigDicts = new Dictionary<string, List<string>>();
                    // The UUT info is cast to TemperatureUUTInfo, and its measure range unit
                    // becomes the unit of every new point.
                    string tempUnitString = (calRecord.UUTInfo as TemperatureUUTInfo).MeasureRange.Unit.ToString();
                    foreach (DIPoint point in setValues)
                    {
                        CalibrationPoint.GeneralTemperatureTaskCalPointInfo taskCalPoint = taskCalibrationItem.NewPoint(point.SetValue, tempUnitString);
                        taskCalPoint.InnerID = ATC2DataBase.GetACalGUID(point.Id);
                        taskCalPoint.Reference = labDevice;
                        taskCalPoint.EReference = labDevice;
                        taskCalPoint.TestGroupProgress = new System.Collections.ObjectModel.ObservableCollection<CalibrationPoint.TestGroupProgress>();
                        // Adds one progress entry per group, numbered from 1. For example, Repeats
                        // 3 gives groups 1, 2 and 3. The flag is false for PositiveAndNegative and
                        // true otherwise.
                        for (int j = 0; j < taskCalibrationItem.Groups; j++)
                            taskCalPoint.TestGroupProgress.Add(new CalibrationPoint.TestGroupProgress((byte)(j + 1), thermaSetting.ProcessMode == ProcessMode.PositiveAndNegative ? false : true));

                        taskCalibrationItem.Points.Add(taskCalPoint);

                        List<string> uutACalGuids = new List<string>();

                        // A UUT is added only when its GUID is known and its own list has a valid
                        // point with the same Id. A set point can therefore map to zero, one or
                        // two UUTs.
                        if (thermaSetting.FirstTestPoints != null && !string.IsNullOrEmpty(firstUutACalGuid))
                        {
                            DIPoint firstPoint = thermaSetting.FirstTestPoints.FirstOrDefault(t => t.Id == point.Id);
                            if (firstPoint != null && firstPoint.IsValid)
                                uutACalGuids.Add(firstUutACalGuid);
                        }

                        if (thermaSetting.SecondTestPoints != null && !string.IsNullOrEmpty(secondUutACalGuid))
                        {
                            DIPoint secondPoint = thermaSetting.SecondTestPoints.FirstOrDefault(t => t.Id == point.Id);
                            if (secondPoint != null && secondPoint.IsValid)
                                uutACalGuids.Add(secondUutACalGuid);
                        }

                        // Keyed by the point's InnerID, so two set points whose Ids yield the same
                        // GUID would make Add throw.
                        taskCalibrationItem.SetPointConfigDicts.Add(taskCalPoint.InnerID, uutACalGuids);
                    }

                    profile.TestItems.Add(taskCalibrationItem);
                }
            }

            //Contact
            if (result.DIResult.Task.TestInfo.ContactTestSettingList != null && result.DIResult.Task.TestInfo.ContactTestSettingList.Count > 0)
            {
                // The process settings' Repeats becomes the switch group count, or 1 when there
                // are no process settings.
                TemperatureSwitchCalibrationItem taskSwitchItem = GetSwitchCalibrationItemProfile(result.DIResult.DUTInstrument, thermaSetting != null ? (int)thermaSetting.Repeats : 1);
                // A switch item without points is dropped, so the profile never holds an empty
                // switch item.
                if (taskSwitchItem.Points.Count > 0)
                    profile.TestItems.Add(taskSwitchItem);
            }

            return profile;
        }
        /// <summary>
        /// Builds the switch item with a single group.
        /// </summary>
        public TemperatureSwitchCalibrationItem GetSwitchCalibrationItemProfile(DIInstrument dIInstrument)
        {
            return GetSwitchCalibrationItemProfile(dIInstrument, 1);
        }
    }
}
